/*
 * Builds, for one item type, a list of ITPropInfo entries that a data binding can display, then
 * annotates those entries from up to four companion item types. Setting ItemTypeValues creates one
 * entry per custom property, recording its read-only state and value kind. The default, calc, UDX
 * and overwrite setters then find entries by display label, taking their own label minus a suffix
 * from GlobalVariables and comparing case-insensitively, and mark the entries they find. Because
 * those setters only search the list that ItemTypeValues built, ItemTypeValues must be set first,
 * and setting it again discards every mark made so far. Each setter raises PropertyChanged for
 * itself, its has flag and ITPropsInfos.
 */
using System.Collections.Generic;
using System.ComponentModel;

using System.Linq;

using Bentley.DgnPlatformNET;

using GaldaTo.Globals;

#nullable disable

namespace GaldaTo.Models
{
	public class DUItemTypeInfo : INotifyPropertyChanged 
	{

		#region IneterfaceSetup

		//Common Bindg
		public event PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// Raises PropertyChanged for the given name; the null check skips the call when nothing
		/// has subscribed, which would otherwise throw.
		/// </summary>
		public void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}

		#endregion

		/// <summary>
		/// Copied into each entry when ItemTypeValues is set, so set this first; changing it later
		/// does not update entries already built.
		/// </summary>
		public string ItemTypeName { get; set; } = "";


		/// <summary>
		/// This holds the info for the Properties
		/// </summary>
		private ItemType _ItemTypeValues = null;
		/// <summary>
		/// The source item type whose custom properties define the entries in ITPropsInfos;
		/// assigning it, even to the same object, rebuilds the list from scratch.
		/// </summary>
		public ItemType ItemTypeValues
		{
			get { return _ItemTypeValues; }
			set
			{
				_ItemTypeValues = value;
				// The same list instance is emptied rather than replaced, so anything holding
				// ITPropsInfos sees the rebuild, and any Default, Calc, UDX or overwrite marks set
				// earlier are lost; assigning null leaves the list empty.
				_ITPropsInfos.Clear();

				if (value != null)
				{
					foreach (CustomProperty customProperty in _ItemTypeValues)
					{
						ITPropInfo itPropInfo = new ITPropInfo();
						itPropInfo.ItemTypeName = ItemTypeName;
						itPropInfo.calcAccessStringInfoList.Clear();
						itPropInfo.calcorDefaultValue = "";
						// Read-only properties start as Readonly. The default and calc setters
						// never replace that state, and the overwrite setter refuses to make such
						// an entry overwritable, while the UDX setter does not check it.
						if (customProperty.IsReadOnlyProperty)
						{
							itPropInfo.calcType = ITPropInfo.calcTypes.Readonly;
						}
						else
						{
							itPropInfo.calcType = ITPropInfo.calcTypes.None;
						}
						itPropInfo.displayName = customProperty.DisplayLabel;
						itPropInfo.ITValue = "";
						// Maps the property kind to a value kind, so an Integer property yields
						// integer and a Double yields number; any kind other than Boolean, Double,
						// Integer or String becomes unsupported.
						if (customProperty.Type == CustomProperty.TypeKind.Boolean)
						{
							itPropInfo.ITValueType = ITPropInfo.ITValueTypes.truefalse;
						}
						else if (customProperty.Type == CustomProperty.TypeKind.Double)
						{
							itPropInfo.ITValueType = ITPropInfo.ITValueTypes.number;
						}
						else if (customProperty.Type == CustomProperty.TypeKind.Integer)
						{
							itPropInfo.ITValueType = ITPropInfo.ITValueTypes.integer;
						}
						else if (customProperty.Type == CustomProperty.TypeKind.String)
						{
							itPropInfo.ITValueType = ITPropInfo.ITValueTypes.text;
						}
						else
						{
							itPropInfo.ITValueType = ITPropInfo.ITValueTypes.unsupported;
						}
						itPropInfo.overwrited = false;
						_ITPropsInfos.Add(itPropInfo);
					}
				}
				else
				{

				}

				// ITPropsInfos is raised as well because its contents changed while the list
				// reference stayed the same.
				OnPropertyChanged("ItemTypeValues");
				OnPropertyChanged("ITPropsInfos");
			}
		}

		//this is the combined ITPropos.  It is stored here.
		private List<ITPropInfo> _ITPropsInfos = new List<ITPropInfo>();
		/// <summary>
		/// Exposes the live list with no setter; the companion setters below change its entries in
		/// place, so callers see those marks without re-reading.
		/// </summary>
		public List<ITPropInfo> ITPropsInfos
		{
			get { return _ITPropsInfos; }
		}

		/// <summary>
		/// True whenever a default item type has been assigned, whether or not any of its
		/// properties matched an entry.
		/// </summary>
		public bool hasDefaultPropsSetup
		{
			get 
			{
				if (DefaultPropsItemtypeValues != null)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
		}

		/// <summary>
		/// This holds the info for the Default Properties
		/// </summary>
		private ItemType _DefaultPropsItemtypeValues = null;
		/// <summary>
		/// Companion item type whose Boolean properties, named as an entry's label plus
		/// DefaultITPropSuffix and defaulting to True, mark that entry as Default. ITPropsInfos
		/// must already be built.
		/// </summary>
		public ItemType DefaultPropsItemtypeValues
		{
			get { return _DefaultPropsItemtypeValues; }
			set
			{
				_DefaultPropsItemtypeValues = value;
				// Names are cleared on every assignment, including null, but entries already
				// marked Default keep that calcType until ItemTypeValues is set again.
				_DefaultedPropNames.Clear();

				if (value != null)
				{
					foreach (CustomProperty curProp in _DefaultPropsItemtypeValues)
					{
						// The suffix test ignores case: a label of "Size" followed by the suffix
						// in any casing matches, and stripping suffix-length characters leaves
						// "SIZE" to compare with each entry's upper-cased displayName.
						if (curProp.DisplayLabel.ToUpper().EndsWith(GlobalVariables.DefaultITPropSuffix.ToUpper()))
						{

							if (curProp.Type == CustomProperty.TypeKind.Boolean)
							{
								// Only a default value whose text is exactly "True" counts; False
								// or any other text leaves the entry untouched.
								if (curProp.DefaultValue.ToString() == "True")
								{
									// FirstOrDefault takes the first entry whose label matches
									// case-insensitively; a base label with no matching entry is
									// ignored.
									ITPropInfo itemTypeInfo = ITPropsInfos.FirstOrDefault(x => x.displayName.ToUpper() == curProp.DisplayLabel.ToUpper().Substring(0, curProp.DisplayLabel.Length - GlobalVariables.DefaultITPropSuffix.Length));
									if (itemTypeInfo != null)
									{
										// Read-only entries are never turned into Default entries
										// or listed.
										if (itemTypeInfo.calcType != ITPropInfo.calcTypes.Readonly)
										{
											itemTypeInfo.calcType = ITPropInfo.calcTypes.Default;
											DefaultedPropNames.Add(itemTypeInfo.displayName);
										}
										else
										{

										}
									}
									else
									{

									}
								}
								else
								{

								}
							}
							else
							{

							}
						}
						else
						{

						}
					}
				}
				else
				{

				}

				OnPropertyChanged("DefaultPropsItemtypeValues");
				OnPropertyChanged("DefaultedPropNames");
				OnPropertyChanged("hasDefaultPropsSetup");
				OnPropertyChanged("ITPropsInfos");
			}

		}

		/// <summary>
		/// These are the pruney down names of the default setup, so
		/// if I have
		/// LateralLine_DefaultSetup
		/// LateralLine_DefaultTrue
		/// 
		/// This would hold LateralLine
		/// </summary>
		private List<string> _DefaultedPropNames = new List<string>();
		/// <summary>
		/// Display names of entries marked Default by the latest DefaultPropsItemtypeValues
		/// assignment, in the order the companion properties were enumerated.
		/// </summary>
		public List<string> DefaultedPropNames
		{
			get { return _DefaultedPropNames; }
		}

		public bool hasCalcPropsSetup
		{
			get 
			{
				if (CalcPropsItemtypeValues != null)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
		}

		/// <summary>
		/// Hold the Calc Props
		/// </summary>
		private ItemType _CalcPropsItemtypeValues = null;
		/// <summary>
		/// Companion item type whose String properties, named as an entry's label plus
		/// CalcITPropSuffix, hold a calc recipe in their default value. The recipe is a
		/// '|'-separated list of steps. Each step is a '~'-separated list of fields whose first
		/// field names a calcInfo.CustomCalcOptions member, and each step becomes one calcInfo on
		/// the entry. A null value changes no entry.
		/// </summary>
		public ItemType CalcPropsItemtypeValues
		{
			get { return _CalcPropsItemtypeValues; }
			set
			{
				_CalcPropsItemtypeValues = value;
				if (value != null)
				{
				foreach (CustomProperty curProp in _CalcPropsItemtypeValues)
				{
					if (curProp.DisplayLabel.ToUpper().EndsWith(GlobalVariables.CalcITPropSuffix.ToUpper()))
					{

						if (curProp.Type == CustomProperty.TypeKind.String)
						{
							ITPropInfo itCalcPropInfo = ITPropsInfos.FirstOrDefault(x => x.displayName.ToUpper() == curProp.DisplayLabel.ToUpper().Substring(0, curProp.DisplayLabel.Length - GlobalVariables.CalcITPropSuffix.Length));
							if (itCalcPropInfo != null)
							{
								// Read-only entries keep their state and get no calc steps.
								if (itCalcPropInfo.calcType != ITPropInfo.calcTypes.Readonly)
								{
									// Steps are rebuilt on each assignment, so a matched entry
									// keeps only the steps in the current recipe.
									itCalcPropInfo.calcAccessStringInfoList.Clear();
									itCalcPropInfo.calcType = ITPropInfo.calcTypes.Calc;
									string defValue = curProp.DefaultValue.ToString();
									// Example: "PropertyPull~Pipe.Size.IN.2.in|NodeStation" gives
									// two steps. The first is a PropertyPull with ClassDefinition
									// Pipe, PropertyName Size, unit IN, unitRounding 2 and
									// unitSuffix in; the second is a NodeStation step that needs
									// no fields. An empty default value yields one step with an
									// empty option name, which falls to Unknown.
									string[] defValues = defValue.Split('|');
									foreach (string curDefValue in defValues)
									{
										calcInfo calcInfoToAdd = new calcInfo();
										string[] curDefValues = curDefValue.Split('~');
										// Option names are matched against the enum member names
										// ignoring case, so "propertypull" also selects
										// PropertyPull.
										if (curDefValues[0].ToUpper() == calcInfo.CustomCalcOptions.PropertyPull.ToString().ToUpper())
										{
											calcInfoToAdd.calcOption = calcInfo.CustomCalcOptions.PropertyPull;
											if (curDefValues.Length >= 2)
											{
												// The access string is '.'-separated: class and
												// property are required for validity, then an
												// optional unit, rounding and suffix follow by
												// position.
												string[] accessStrings = curDefValues[1].Split('.');
												if (accessStrings.Length >= 2)
												{
													calcInfoToAdd.ClassDefinition = accessStrings[0];
													calcInfoToAdd.PropertyName = accessStrings[1];
													calcInfoToAdd.isValid = true;
													if (accessStrings.Length >= 3)
													{
														calcInfoToAdd.unit = accessStrings[2];
													}
													if (accessStrings.Length >= 4)
													{
														string unitRounding = accessStrings[3];
														// A rounding that is not an integer is stored as -1
														// instead of invalidating the step.
														if (int.TryParse(unitRounding, out int unitRoundingValue))
														{
															calcInfoToAdd.unitRounding = unitRoundingValue;
														}
														else
														{
															calcInfoToAdd.unitRounding = -1;
														}
													}
													if (accessStrings.Length >= 5)
													{
														calcInfoToAdd.unitSuffix = accessStrings[4];
													}
												}
												else
												{
													calcInfoToAdd.isValid = false;
												}
											}
											else
											{
												calcInfoToAdd.isValid = false;
											}
										}
										else if (curDefValues[0].ToUpper() == calcInfo.CustomCalcOptions.FromLinkIT.ToString().ToUpper())
										{
											calcInfoToAdd.calcOption = calcInfo.CustomCalcOptions.FromLinkIT;
											// FromLinkIT needs three fields: a control
											// Class.Property in field 1 and the Class.Property to
											// read in field 2; fewer fields or fewer dotted parts
											// mark the step invalid.
											if (curDefValues.Length >= 3)
											{
												string[] controlclassProp = curDefValues[1].Split('.');
												if (controlclassProp.Length >= 2)
												{
													calcInfoToAdd.customCalcControlClassDefinition = controlclassProp[0];
													calcInfoToAdd.customCalcControlPropertyName = controlclassProp[1];
													string[] accessStrings = curDefValues[2].Split('.');
													if (accessStrings.Length >= 2)
													{
														calcInfoToAdd.ClassDefinition = accessStrings[0];
														calcInfoToAdd.PropertyName = accessStrings[1];
														calcInfoToAdd.isValid = true;
													}
													else
													{
														calcInfoToAdd.isValid = false;
													}
												}
												else
												{
													calcInfoToAdd.isValid = false;
												}
											}
											else
											{
												calcInfoToAdd.isValid = false;
											}
										}
										else if (curDefValues[0].ToUpper() == calcInfo.CustomCalcOptions.FromNodeIT.ToString().ToUpper())
										{
											// Same field layout and validity checks as FromLinkIT.
											calcInfoToAdd.calcOption = calcInfo.CustomCalcOptions.FromNodeIT;
											if (curDefValues.Length >= 3)
											{
												string[] controlclassProp = curDefValues[1].Split('.');
												if (controlclassProp.Length >= 2)
												{
													calcInfoToAdd.customCalcControlClassDefinition = controlclassProp[0];
													calcInfoToAdd.customCalcControlPropertyName = controlclassProp[1];
													string[] accessStrings = curDefValues[2].Split('.');
													if (accessStrings.Length >= 2)
													{
														calcInfoToAdd.ClassDefinition = accessStrings[0];
														calcInfoToAdd.PropertyName = accessStrings[1];
														calcInfoToAdd.isValid = true;
													}
													else
													{
														calcInfoToAdd.isValid = false;
													}
												}
												else
												{
													calcInfoToAdd.isValid = false;
												}
											}
											else
											{
												calcInfoToAdd.isValid = false;
											}
										}
										else if (curDefValues[0].ToUpper() == calcInfo.CustomCalcOptions.ConduitSize.ToString().ToUpper())
										{
											calcInfoToAdd.calcOption = calcInfo.CustomCalcOptions.ConduitSize;
											// ConduitSize needs four fields: a lookup
											// Class.Property, a free qualifier string, and a
											// '^'-separated list of format pieces.
											if (curDefValues.Length >= 4)
											{
												string[] controlclassProp = curDefValues[1].Split('.');
												if (controlclassProp.Length >= 2)
												{
													calcInfoToAdd.customCalcSizeLookupClassDefinition = controlclassProp[0];
													calcInfoToAdd.customCalcSizeLookupPropertyName = controlclassProp[1];
													calcInfoToAdd.customCalcSizeLookupQualifier = curDefValues[2];
													string[] formatValues = curDefValues[3].Split('^');
													foreach (string curFormatValue in formatValues)
													{
														// Blank pieces are skipped, so stray or trailing '^'
														// separators add nothing.
														if (curFormatValue.Trim() == "")
															continue;
														FormatStringPiece fsp = new FormatStringPiece();
														// A piece that starts with a double quote is literal
														// text with every double quote removed, so a piece
														// written as "mm" with its quotes becomes mm.
														if (curFormatValue.StartsWith("\""))
														{
															fsp.text = curFormatValue.Replace("\"", "");
															fsp.isplainText = true;
															calcInfoToAdd.customCalcFormatPieces.Add(fsp);
														}
														else if (curFormatValue.StartsWith("(IN/OUT)"))
														{
															fsp.isflowInOut = true;
															calcInfoToAdd.customCalcFormatPieces.Add(fsp);
														}
														else
														{
															// Any other piece uses the same dotted layout as
															// PropertyPull (class, property, then optional unit,
															// rounding and suffix); a piece with fewer than two
															// parts is dropped without notice.
															string[] formatStringValues = curFormatValue.Split('.');
															if (formatStringValues.Length >= 2)
															{
																fsp.ClassDefinition = formatStringValues[0];
																fsp.PropertyName = formatStringValues[1];
																if (formatStringValues.Length >= 3)
																{
																	fsp.unit = formatStringValues[2];
																}
																if (formatStringValues.Length >= 4)
																{
																	string unitRounding = formatStringValues[3];
																	if (int.TryParse(unitRounding, out int unitRoundingValue))
																	{
																		fsp.unitRounding = unitRoundingValue;
																	}
																	else
																	{
																		fsp.unitRounding = -1;
																	}
																}
																if (formatStringValues.Length >= 5)
																{
																	fsp.unitSuffix = formatStringValues[4];
																}
																calcInfoToAdd.customCalcFormatPieces.Add(fsp);
															}
															else
															{

															}
														}
													}
													// The step is valid only when at least one format
													// piece survived, even though a dropped piece does
													// not by itself invalidate it.
													if (calcInfoToAdd.customCalcFormatPieces.Count > 0)
													{
														calcInfoToAdd.isValid = true;
													}
													else
													{
														calcInfoToAdd.isValid = false;
													}
												}
												else
												{
													calcInfoToAdd.isValid = false;
												}
											}
											else
											{
												calcInfoToAdd.isValid = false;
											}
										}
										else if (curDefValues[0].ToUpper() == calcInfo.CustomCalcOptions.AlignmentITPropertyPull.ToString().ToUpper())
										{
											calcInfoToAdd.calcOption = calcInfo.CustomCalcOptions.AlignmentITPropertyPull;
											// AlignmentITPropertyPull reads only class and
											// property from field 1; any further dotted parts are
											// ignored.
											if (curDefValues.Length >= 2)
											{
												string[] accessStrings = curDefValues[1].Split('.');
												if (accessStrings.Length >= 2)
												{
													calcInfoToAdd.ClassDefinition = accessStrings[0];
													calcInfoToAdd.PropertyName = accessStrings[1];
													calcInfoToAdd.isValid = true;
												}
												else
												{
													calcInfoToAdd.isValid = false;
												}
											}
											else
											{
												calcInfoToAdd.isValid = false;
											}
										}
										else if (curDefValues[0].ToUpper() == calcInfo.CustomCalcOptions.NodeStation.ToString().ToUpper())
										{
											// The three NodeStation variants take no fields and
											// are always valid.
											calcInfoToAdd.calcOption = calcInfo.CustomCalcOptions.NodeStation;
											calcInfoToAdd.isValid = true;
										}
										else if (curDefValues[0].ToUpper() == calcInfo.CustomCalcOptions.NodeStationOffset.ToString().ToUpper())
										{
											calcInfoToAdd.calcOption = calcInfo.CustomCalcOptions.NodeStationOffset;
											calcInfoToAdd.isValid = true;
										}
										else if (curDefValues[0].ToUpper() == calcInfo.CustomCalcOptions.NodeStationAbsOffset.ToString().ToUpper())
										{
											calcInfoToAdd.calcOption = calcInfo.CustomCalcOptions.NodeStationAbsOffset;
											calcInfoToAdd.isValid = true;
										}
										else if (curDefValues[0].ToUpper() == calcInfo.CustomCalcOptions.NodeStationOffsetSide.ToString().ToUpper())
										{
											calcInfoToAdd.calcOption = calcInfo.CustomCalcOptions.NodeStationOffsetSide;
											// Left and right names are read only when both fields
											// are present; with fewer fields the names are not
											// set, but the step is still valid.
											if (curDefValues.Length >= 3)
											{
												calcInfoToAdd.offsetLeftName = curDefValues[1];
												calcInfoToAdd.offsetRightName = curDefValues[2];
                                            }
											calcInfoToAdd.isValid = true;
										}
										else if (curDefValues[0].ToUpper() == calcInfo.CustomCalcOptions.ConnectedPipeITCombine.ToString().ToUpper())
										{
											calcInfoToAdd.calcOption = calcInfo.CustomCalcOptions.ConnectedPipeITCombine;
											// ConnectedPipeITCombine needs four fields:
											// '^'-separated replace names, a control property
											// name, and a '^'-separated list of format pieces.
											if (curDefValues.Length >= 4)
											{
												// Replace names are kept as given, including empty
												// ones produced by doubled separators.
												string[] replaceValues = curDefValues[1].Split('^');
												foreach (string curRValue in replaceValues)
                                                {
													calcInfoToAdd.ConnectedPipeReplaceNames.Add(curRValue);
                                                }

												calcInfoToAdd.connectedPipeControlPropertyName = curDefValues[2];
												string[] formatValues = curDefValues[3].Split('^');
												foreach (string curFormatValue in formatValues)
												{
													if (curFormatValue.Trim() == "")
														continue;
													FormatStringPiece fsp = new FormatStringPiece();
													if (curFormatValue.StartsWith("\""))
													{
														fsp.text = curFormatValue.Replace("\"", "");
														fsp.isplainText = true;
														calcInfoToAdd.customCalcFormatPieces.Add(fsp);
													}
													else if (curFormatValue.StartsWith("(IN/OUT)"))
													{
														fsp.isflowInOut = true;
														calcInfoToAdd.customCalcFormatPieces.Add(fsp);
													}
													else
													{
														// Unlike ConduitSize, a non-literal piece here is a
														// bare property name, stored whole without splitting
														// on '.'.
														fsp.PropertyName = curFormatValue;
														calcInfoToAdd.customCalcFormatPieces.Add(fsp);
													}									
												}
												// isValid is set to true only when some piece was
												// added; with no pieces it is left as calcInfo sets
												// it.
												if (calcInfoToAdd.customCalcFormatPieces.Count > 0)
												{
													calcInfoToAdd.isValid = true;
												}												
											}
											else
											{
												calcInfoToAdd.isValid = false;
											}
										}
										else if (curDefValues[0].ToUpper() == calcInfo.CustomCalcOptions.AngleToCompassDirection.ToString().ToUpper())
										{
											calcInfoToAdd.calcOption = calcInfo.CustomCalcOptions.AngleToCompassDirection;
											if (curDefValues.Length >= 2)
											{
												string[] controlclassProp = curDefValues[1].Split('.');
												if (controlclassProp.Length >= 2)
												{
													calcInfoToAdd.customCalcControlClassDefinition = controlclassProp[0];
													calcInfoToAdd.customCalcControlPropertyName = controlclassProp[1];
													calcInfoToAdd.isValid = true;
												}
												else
												{
													calcInfoToAdd.isValid = false;
												}
											}
											else
											{
												calcInfoToAdd.isValid = false;
											}
										}
										else if (curDefValues[0].ToUpper() == calcInfo.CustomCalcOptions.CompassDirection.ToString().ToUpper())
										{
											calcInfoToAdd.calcOption = calcInfo.CustomCalcOptions.CompassDirection;
											if (curDefValues.Length >= 3)
											{
												string[] controlclassProp = curDefValues[1].Split('.');
												if (controlclassProp.Length >= 2)
												{
													calcInfoToAdd.customCalcControlClassDefinition = controlclassProp[0];
													calcInfoToAdd.customCalcControlPropertyName = controlclassProp[1];
													// bool.TryParse accepts true or false in any casing;
													// any other text marks the step invalid.
													if (bool.TryParse(curDefValues[2], out bool curBoolValue))
                                                    {																								
														calcInfoToAdd.customCalcboolValue = curBoolValue;
														calcInfoToAdd.isValid = true;
                                                    }
                                                    else
                                                    {
														calcInfoToAdd.isValid = false;
													}									
												}
												else
												{
													calcInfoToAdd.isValid = false;
												}
											}
											else
											{
												calcInfoToAdd.isValid = false;
											}
										}
										else
										{
											// An unrecognised option name still yields a step,
											// kept as Unknown and invalid.
											calcInfoToAdd.calcOption = calcInfo.CustomCalcOptions.Unknown;
											calcInfoToAdd.isValid = false;
										}
										// Every step, valid or not, is appended in recipe order,
										// so the list mirrors the recipe one to one and keeps
										// invalid steps.
										itCalcPropInfo.calcAccessStringInfoList.Add(calcInfoToAdd);
									}
								}
								else
								{

								}
							}
							else
							{

							}

						}
						else
						{

						}
					}
					else
					{

					}
				}
				}

				OnPropertyChanged("CalcPropsItemtypeValues");
				OnPropertyChanged("hasCalcPropsSetup");
				OnPropertyChanged("ITPropsInfos");
			}
		}

		public bool hasUDXPropsSetup
		{
			get
			{
				if (UDXPropsItemtypeValues != null)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
		}


		/// <summary>
		/// Hold the UDX Props
		/// </summary>
		private ItemType _UDXPropsItemtypeValues = null;
		/// <summary>
		/// Companion item type whose String properties, named as an entry's label plus
		/// UDXITPropSuffix, list '|'-separated Class.Property pairs for that entry. Unlike the
		/// default and calc setters, this setter also updates read-only entries.
		/// </summary>
		public ItemType UDXPropsItemtypeValues
		{
			get { return _UDXPropsItemtypeValues; }
			set
			{
				_UDXPropsItemtypeValues = value;
				if (value != null)
				{
				foreach (CustomProperty curProp in _UDXPropsItemtypeValues)
				{
					if (curProp.DisplayLabel.ToUpper().EndsWith(GlobalVariables.UDXITPropSuffix.ToUpper()))
					{
						if (curProp.Type == CustomProperty.TypeKind.String)
						{
							ITPropInfo itUDXPropInfo = ITPropsInfos.FirstOrDefault(x => x.displayName.ToUpper() == curProp.DisplayLabel.ToUpper().Substring(0, curProp.DisplayLabel.Length - GlobalVariables.UDXITPropSuffix.Length));
							if (itUDXPropInfo != null)
							{
								// Existing UDX entries are cleared so that repeated assignments do
								// not accumulate.
								itUDXPropInfo.UDXAccessStringInfoList.Clear();
								string defValue = curProp.DefaultValue.ToString();
								string[] defValues = defValue.Split('|');
								foreach (string curDefValue in defValues)
								{
									UDXInfo UDXInfoToAdd = new UDXInfo();
									// Each pair needs at least two dotted parts: "Pipe.Size" gives
									// ClassDefinition Pipe and PropertyName Size, while "Size" is
									// kept as an invalid entry.
									string[] curDefValues = curDefValue.Split('.');
									if (curDefValues.Length >= 2)
									{
										UDXInfoToAdd.ClassDefinition = curDefValues[0];
										UDXInfoToAdd.PropertyName = curDefValues[1];
										UDXInfoToAdd.isValid = true;										
									}
									else
									{
										UDXInfoToAdd.isValid = false;
									}
									itUDXPropInfo.UDXAccessStringInfoList.Add(UDXInfoToAdd);
								}
								itUDXPropInfo.UDXAccessStringInfoList = itUDXPropInfo.UDXAccessStringInfoList;
							}
							else
							{

							}
							
						}
						else
						{

						}
					}
					else
					{

					}
				}
				}
				OnPropertyChanged("UDXPropsItemtypeValues");
				OnPropertyChanged("hasUDXPropsSetup");
				OnPropertyChanged("ITPropsInfos");
			}
		}


		public bool hasOverwrite
		{
			get
			{
				if (overWriteItemtypeValues != null)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
		}

		/// <summary>
		/// Hold the Overwrite Props
		/// </summary>
		private ItemType _overWriteItemtypeValues = null;
		/// <summary>
		/// Companion item type whose Boolean properties, named as an entry's label plus
		/// overwriteITPropSuffix, make that entry overwritable. Only the property's presence
		/// counts, not its default value.
		/// </summary>
		public ItemType overWriteItemtypeValues
		{
			get { return _overWriteItemtypeValues; }
			set
			{
				_overWriteItemtypeValues = value;
				if (value != null)
				{
					foreach (CustomProperty curProp in _overWriteItemtypeValues)
					{
						if (curProp.DisplayLabel.ToUpper().EndsWith(GlobalVariables.overwriteITPropSuffix.ToUpper()))
						{

							if (curProp.Type == CustomProperty.TypeKind.Boolean)
							{
								ITPropInfo itOverWriteProp = ITPropsInfos.FirstOrDefault(x => x.displayName.ToUpper() == curProp.DisplayLabel.ToUpper().Substring(0, curProp.DisplayLabel.Length - GlobalVariables.overwriteITPropSuffix.Length));
								if (itOverWriteProp != null)
								{
									if (itOverWriteProp.calcType != ITPropInfo.calcTypes.Readonly)
									{
										itOverWriteProp.canBeOverwritten = true;
										// Stores the companion property's internal name, not the
										// suffixed display label it was matched by.
										itOverWriteProp.overwriteAccessString = curProp.InternalName;
									}
									else
									{
										// A read-only entry is explicitly marked as not
										// overwritable.
										itOverWriteProp.canBeOverwritten = false;
									}
								}
								else
								{

								}
							}
							else
							{

							}
						}
						else
						{

						}
					}
				}
				else
				{

				}

				OnPropertyChanged("overWriteItemtypeValues");
				OnPropertyChanged("hasOverwrite");
				OnPropertyChanged("ITPropsInfos");
			}
		}
	}
}
