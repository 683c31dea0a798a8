/*
 * Keeps item type data on design elements consistent with a list of feature definitions.
 * attachMissingITInstances attaches an item type to elements of the active file's loaded models
 * that lack one, choosing it by the element description. SetDefaultITValues copies default
 * property values from the matching feature definition onto geometry-model instances.
 * syncDesignITInstancesToOthers copies values from each geometry-model instance onto instances
 * elsewhere that share its description. The element description is the shared key throughout, and
 * when several entries share a description, the first in list order wins.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using Bentley.MstnPlatformNET;
using Bentley.DgnPlatformNET;

using System.Windows;

using Bentley.DgnPlatformNET.Elements;
using Bentley.DgnPlatformNET.DgnEC;
using System.Windows.Shell;
using System.Xml.Serialization;
using Bentley.ECObjects.Instance;
using GaldaTo.Models;

namespace GaldaTo
{
	public partial class Methods
	{
		/// <summary>
		/// Looks up the item type library in the active file first, then in each attached DgnLib.
		/// Elements whose ID is already in the feature list are skipped. Every other element whose
		/// description matches a feature gets that feature's item type, unless it already carries
		/// one.
		/// </summary>
		public static void attachMissingITInstances()
		{
			string itemTypeLibName = "SOLRIMEX_DU";

			DgnFile activedgn = Session.Instance.GetActiveDgnFile();

			ItemTypeLibrary itemTypeLibrary = ItemTypeLibrary.FindByName(itemTypeLibName, activedgn);

			// The attached DgnLibs are searched only when the active file has no library of that
			// name, and the loop stops at the first match.
			if (itemTypeLibrary == null)
			{
				var libIterator = new DgnLibIterator(DgnLibSelector.Attached);

				foreach (DgnFile lib in libIterator)
				{
					itemTypeLibrary = ItemTypeLibrary.FindByName(itemTypeLibName, lib);

					if (itemTypeLibrary != null)
					{
						break;
					}
				}
			}

			// If no library is found anywhere, the method returns without touching any element.
			if (itemTypeLibrary != null)
			{
				ItemType ItemTypeStormSanNode = null;

				ItemType ItemTypeStormSanConduit = null;

				ItemType ItemTypeUtilityConduit = null;

				// An exception anywhere inside this block ends the whole pass with nothing
				// reported, so elements after the failing one are not processed.
				try
				{
					ItemTypeStormSanNode = itemTypeLibrary.GetItemTypeByName("SOLRIMEX_StormSanNode");

					ItemTypeStormSanConduit = itemTypeLibrary.GetItemTypeByName("SOLRIMEX_StormSanConduit");

					ItemTypeUtilityConduit = itemTypeLibrary.GetItemTypeByName("SOLRIMEX_UtilityConduit");

					// Features are gathered once before the loops, so elements changed during this
					// pass are not added to the list.
					List<DUFeature> dUFeatures = GetDUFeatures();

					LoadedModelsCollection loadedModels = activedgn.GetLoadedModelsCollection();

					foreach (DgnModel dgnmodel in loadedModels)
					{
						ModelElementsCollection elements = dgnmodel.GetElements();

						foreach (Element curelem in elements)
						{
							// Check to see if element exists in the List of features that contain one of the 3 SOLRIMEX ItemTypes
							if (dUFeatures.Exists(x => x.ElemID == (long)curelem.ElementId))
							{
								// Do not process
							}
							else
							{
								// do process for LoadID Attachment for missing ones
								Debug.WriteLine(curelem.Description);
								// check front is Link: or Node:
                            	if (curelem.Description.ToUpper().StartsWith("LINK:") || curelem.Description.ToUpper().StartsWith("LINK"))
                            	{
									//make sure description found
									if( dUFeatures.Exists(x => x.ElemDesc == curelem.Description)) //names match
									{

										// Find returns the first feature with this description. If
										// two features share a description with different item
										// types, only the first one counts.
										if (dUFeatures.Find(x => x.ElemDesc == curelem.Description).ItemTypeName == "SOLRIMEX_StormSanConduit")
										{
											CustomItemHost h = new CustomItemHost(curelem, false);

											CustomItemPrimitive customItemProperties1 = h.GetCustomItem("SOLRIMEX_DU", "SOLRIMEX_StormSanConduit");
											// Applies the item type only when the element has no
											// instance of it yet, so running the method again adds
											// no duplicates.
											if (customItemProperties1 == null)
                                			{
												h.ApplyCustomItem(ItemTypeStormSanConduit, true);
                                				
                            				}
										}
										else if (dUFeatures.Find(x => x.ElemDesc == curelem.Description).ItemTypeName == "SOLRIMEX_UtilityConduit")
										{
											CustomItemHost h = new CustomItemHost(curelem , false);

											CustomItemPrimitive customItemProperties3 = h.GetCustomItem("SOLRIMEX_DU", "SOLRIMEX_UtilityConduit");
											if (customItemProperties3 == null)
											{
												h.ApplyCustomItem(ItemTypeUtilityConduit, true);
                                				
											}
										}
									}
                            	}
								else if( curelem.Description.ToUpper().StartsWith("NODE:") || curelem.Description.ToUpper().StartsWith("NODE"))
								{
									//make sure description found
									if( dUFeatures.Exists(x => x.ElemDesc == curelem.Description)) //names match
									{
										// Node elements are only ever given the node item type. A
										// matching feature with any other item type name leaves
										// the element unchanged.
										if( dUFeatures.Find(x => x.ElemDesc == curelem.Description).ItemTypeName == "SOLRIMEX_StormSanNode" )
										{
											CustomItemHost h = new CustomItemHost(curelem , false);

											CustomItemPrimitive customItemProperties2 = h.GetCustomItem("SOLRIMEX_DU", "SOLRIMEX_StormSanNode");
											if (customItemProperties2 == null)
											{
												h.ApplyCustomItem(ItemTypeStormSanNode, true);
											}
										}
									}
								}
							}
						}
					}
				}
				catch
				{
				}

			}
			else
			{
			}
		}

		/// <summary>
		/// Each instance outside the geometry model takes its values from the first geometry-model
		/// instance with the same description. Values are copied only when both instances have the
		/// same item type name.
		/// </summary>
		public static void syncDesignITInstancesToOthers()
		{
			List<DUItemTypeInstance> dUStormSewInstances = GetDUItemTypeInstances();

			foreach (DUItemTypeInstance curITInstance in dUStormSewInstances)
			{

				// Instances outside the geometry model take their values from the matching geometry model instance
				if (!curITInstance.isGeometryModelInstance)
				{
					// Check to see if referenced item exists
					if (dUStormSewInstances.Exists(x => x.ElemDesc == curITInstance.ElemDesc && x.isGeometryModelInstance == true ))
					{
						// perform the sync 
						DUItemTypeInstance referencedDUStormSewInstance = dUStormSewInstances.Find(x => x.ElemDesc == curITInstance.ElemDesc && x.isGeometryModelInstance == true );
						// With a differing item type name, no values are copied, but the instance
						// is still written below.
						if (curITInstance.ItemTypeName == referencedDUStormSewInstance.ItemTypeName)
						{
							if (curITInstance.ItemtypeValues != null)
							{
								// Only writable properties whose type label is Double, String or
								// Integer are copied. Properties with any other type label keep
								// their current values.
								foreach (IECPropertyValue propValue in curITInstance.ItemtypeValues)
								{
									// Check to see if value is read only
									if (propValue.IsReadOnly == false)
									{

										if (propValue.Type.DisplayLabel == "Double")
										{

											try
											{
                                                // Reads the source value by the same access string.
                                                // If the source lacks the property or the read
                                                // throws, the catch leaves this property unchanged
                                                // and the loop moves on.
                                                propValue.DoubleValue = referencedDUStormSewInstance.ItemtypeValues.GetPropertyValue(propValue.AccessString).DoubleValue;
											}
											catch
											{

											}
										}
										else if (propValue.Type.DisplayLabel == "String")
										{
											try
											{
												propValue.StringValue = referencedDUStormSewInstance.ItemtypeValues.GetPropertyValue(propValue.AccessString).StringValue;
											}
											catch
											{

											}
										}
										else if (propValue.Type.DisplayLabel == "Integer")
										{
											try
											{
												propValue.IntValue = referencedDUStormSewInstance.ItemtypeValues.GetPropertyValue(propValue.AccessString).IntValue;
											}
											catch
											{

											}
										}
										else
										{
											// Do nothing when no type match
										}

									}
								}
							}
						}
						else
						{
							// Do nothing when no match for Design Member
						}
					}

					// Changes are written back here even when no geometry model match was found or
					// the item type names differ, so every non-geometry instance with values gets a write.
					if (curITInstance.ItemtypeValues != null)
						curITInstance.ItemtypeValues.WriteChanges();
				}
				else
				{
					// Do Nothing
				}

			}

		}

		/// <summary>
		/// Gives each geometry-model instance the default values of the first feature whose
		/// description matches. Which properties are copied depends on the instance's class display
		/// label. Optionally, the CIVIL DGNLIB key-in is issued before the lists are read.
		/// </summary>
		public static void SetDefaultITValues(bool runDgnLibSync)
		{
			DgnFile activedgn = Session.Instance.GetActiveDgnFile();
			if (runDgnLibSync)
			{
				Session.Instance.Keyin("CIVIL DGNLIB");

			}

			//set link IT values defaults
			List<DUItemTypeInstance> dUStormSewInstances = GetDUItemTypeInstances();
			// Instances and features are both read after the optional key-in.
			List<DUFeature> dUFeature = GetDUFeatures();


			foreach (DUItemTypeInstance curITInstance in dUStormSewInstances)
			{

				// Only geometry model instances take their defaults from the feature definition
				if (curITInstance.isGeometryModelInstance)
				{
					// Check to see if referenced item exists
					if (dUFeature.Exists(x => x.ElemDesc == curITInstance.ElemDesc))
					{
                        // perform the sync 
                        DUFeature referencedDUFeature = dUFeature.Find(x => x.ElemDesc == curITInstance.ElemDesc );
                        // Instances are skipped when either side has no values, so no write
                        // happens for them.
                        if ( referencedDUFeature.FDItemtypeValues != null && curITInstance.ItemtypeValues != null)
						{
							IDgnECInstance FDValues = referencedDUFeature.FDItemtypeValues;	

							// The branch is chosen by the class display label of the instance's
							// own values, not by the feature's item type name.
							if (curITInstance.ItemtypeValues.ClassDefinition.DisplayLabel  == "SOLRIMEX_StormSanConduit")
							{
								try
								{
									// Each property is set in its own try, so a property missing
									// on either side skips only that property. For example, a
									// conduit whose feature lacks Category still gets Type,
									// isExisting and Prefix.
									curITInstance.ItemtypeValues.SetAsString("Type", FDValues.GetAsString("Type"));
								}
								catch
								{

								}

								try
								{
									curITInstance.ItemtypeValues.SetAsString("Category", FDValues.GetAsString("Category"));
								}
								catch
								{

								}

								try
								{
									// isExisting is copied as a boolean, while the other
									// properties are copied as strings.
									curITInstance.ItemtypeValues.SetBoolean("isExisting", FDValues.GetBoolean("isExisting"));
								}
								catch
								{

								}

								try
								{
									curITInstance.ItemtypeValues.SetAsString("Prefix", FDValues.GetAsString("Prefix"));
								}
								catch
								{

								}

							}
							else if (curITInstance.ItemtypeValues.ClassDefinition.DisplayLabel  == "SOLRIMEX_StormSanNode")
							{
								try
								{
									curITInstance.ItemtypeValues.SetAsString("Type", FDValues.GetAsString("Type"));
								}
								catch
								{

								}
								try
								{
									curITInstance.ItemtypeValues.SetAsString("TypeLabel", FDValues.GetAsString("TypeLabel"));
								}
								catch
								{

								}

								try
								{
									curITInstance.ItemtypeValues.SetAsString("Existing_Action_Label", FDValues.GetAsString("Existing_Action_Label"));
								}
								catch
								{

								}
								try
								{
									curITInstance.ItemtypeValues.SetBoolean("isExisting", FDValues.GetBoolean("isExisting"));
								}
								catch
								{

								}

								try
								{
									curITInstance.ItemtypeValues.SetAsString("Prefix", FDValues.GetAsString("Prefix"));
								}
								catch
								{

								}

							}
							else if (curITInstance.ItemtypeValues.ClassDefinition.DisplayLabel  == "SOLRIMEX_UtilityConduit")
							{
								// The utility conduit branch copies Suffix, which neither
								// storm-sanitary branch sets.
								try
								{
									curITInstance.ItemtypeValues.SetAsString("Type", FDValues.GetAsString("Type"));
								}
								catch
								{

								}

								try
								{
									curITInstance.ItemtypeValues.SetBoolean("isExisting", FDValues.GetBoolean("isExisting"));
								}
								catch
								{

								}

								try
								{
									curITInstance.ItemtypeValues.SetAsString("Prefix", FDValues.GetAsString("Prefix"));
								}
								catch
								{

								}

								try
								{
									curITInstance.ItemtypeValues.SetAsString("Suffix", FDValues.GetAsString("Suffix"));
								}
								catch
								{

								}
							}
							else
							{
							}
						
							// Called once per instance after all property sets. It is also reached
							// when the class label matches none of the three branches, in which
							// case nothing has been changed.
							curITInstance.ItemtypeValues.WriteChanges();
						}
					}
				}
				else
				{
					// Do Nothing
				}
			}
		}

	}
}
