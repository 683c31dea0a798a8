/*
 * Reads civil geometry from the active design file: alignments, node points, and storm, wastewater
 * and utility data tied to the SOLRIMEX_DU item-type library. It also formats stations, converts
 * units and reads model precision. Every model-walking method starts from getGeometryModelIDs,
 * which picks 2D normal models that expose an active geometric model, then opens a
 * ConsensusConnection on each one to read its contents. GetDUItemTypeInstances calls GetDUFeatures
 * first and uses its element IDs to drop duplicates, so GetDUFeatures deletes SOLRIMEX_DU items
 * from link and node elements before the instance query runs. Most failures are swallowed, so
 * callers get whatever was collected before an error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bentley.CifNET.GeometryModel.SDK;
using Bentley.CifNET.LinearGeometry;
using Bentley.CifNET.SDK;
using Bentley.Civil.Subsurface.SDKNet;
using Bentley.Collections;
using Bentley.DgnPlatformNET;
using Bentley.DgnPlatformNET.DgnEC;
using Bentley.EC.Persistence.Query;
using Bentley.ECObjects;
using Bentley.ECObjects.Instance;
using Bentley.ECObjects.Schema;
using Bentley.GeometryNET;
using Bentley.MstnPlatformNET;
using ModelIndex = Bentley.DgnPlatformNET.ModelIndex;

namespace GaldaTo
{
	public partial class Methods
	{
		/// <summary>
		/// Set only by CheckORDVersion in the shown code; it keeps the language default of false
		/// until that method runs.
		/// </summary>
		public static bool useSSOT;
		/// <summary>
		/// Derives useSSOT from the product generation number: a variable value of 24 gives true,
		/// and 22 gives false. An undefined variable leaves the generation at 0 and the flag false.
		/// A non-numeric value makes int.Parse throw, and the catch turns that into false as well.
		/// </summary>
		public static void CheckORDVersion()
		{
			int prodGeneration = 0;
			try
			{
				if (ConfigurationManager.IsVariableDefined("_USTN_PRODUCT_VERSION_GENERATION"))
				{
					string version = ConfigurationManager.GetVariable("_USTN_PRODUCT_VERSION_GENERATION");
					prodGeneration = int.Parse(version); // No need to check for format, already defined
				}
				useSSOT = false;
				if (prodGeneration >= 23) useSSOT = true;
				else useSSOT = false;
			}
			catch (Exception) { useSSOT = false; }
		}

		//Alignment Retrieval
		public static List<Alignment> GetAlignments()
		{
			List<Alignment> result = new List<Alignment>();

			// Collects final alignments from every geometry model of the active file and from
			// attachments nested up to three levels below each one. Each ReadAlignments call has
			// its own empty catch, so a model that cannot be read is skipped without stopping the
			// walk. Nothing is deduplicated, so a model reached through two attachment paths adds
			// its alignments twice.
			DgnFile activeDgnFile = Session.Instance.GetActiveDgnFile();

			List<int> gmModelsIDs = getGeometryModelIDs();
			if (gmModelsIDs.Count() > 0)
			{
				foreach (int id in gmModelsIDs)
				{
					try
					{
						result.AddRange(ReadAlignments(activeDgnFile.FindLoadedModelById((ModelId)id)));
					}
					catch { }

					DgnAttachmentCollection attachments = activeDgnFile.FindLoadedModelById((ModelId)id).GetDgnAttachments();
					foreach (DgnAttachment attachment in attachments)
					{
						try
						{
							result.AddRange(ReadAlignments(attachment.GetDgnModel()));
						}
						catch { }

						// Second ripple
						int attachmentCount = attachment.NestDepth;
						// NestDepth controls how deep the walk goes. At 0 only the direct
						// attachment is read, 1 adds its children, and 2 or more adds
						// grandchildren too. Deeper levels are never read.
						if (attachmentCount > 0)
						{
							DgnAttachmentCollection attachments2 = attachment.GetDgnAttachments();
							foreach (DgnAttachment attachment2 in attachments2)
							{
								try
								{
									result.AddRange(ReadAlignments(attachment2.GetDgnModel()));
								}
								catch { }

								// Third ripple 
								if (attachmentCount > 1)
								{
									DgnAttachmentCollection attachments3 = attachment2.GetDgnAttachments();
									foreach (DgnAttachment attachment3 in attachments3)
									{
										try
										{
											result.AddRange(ReadAlignments(attachment3.GetDgnModel()));
										}
										catch { }
									}
								}
							}
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Opens a connection on the given model and keeps only alignments that have a feature
		/// definition and are flagged as final elements. Alignments that fail either test are
		/// dropped silently. The connection is disposed when the using block ends, after the list
		/// has been filled.
		/// </summary>
		public static List<Alignment> ReadAlignments(DgnModel dgnModel)
		{
			List<Alignment> alignmentFeatures = new List<Alignment>();

			using (ConsensusConnection cnctn = new ConsensusConnection(dgnModel))
			{
				if (cnctn != null)
				{
					GeometricModel gm = cnctn.GetActiveGeometricModel();
					if (gm != null)
					{
						foreach (Alignment alignment in gm.Alignments)
						{
							if (alignment.FeatureDefinition != null)
							{
								if (alignment.IsFinalElement)
								{
									alignmentFeatures.Add(alignment);
								}
							}
						}
					}
				}
			}

			return alignmentFeatures;
		}

		//Node Points Retrieval
		public static List<PointEntity2d> GetNodePoints()
		{
			List<PointEntity2d> cogoPoints = new List<PointEntity2d>();


			// Returns 2D point entities whose feature definition name begins with NODE. The name
			// is compared after ToUpper, so node, Node and NODE all match. Unlike GetAlignments,
			// it reads only the geometry models of the active file and not their attachments. It
			// has no catch, so an error from a connection propagates to the caller.
			DgnFile activeDgnFile = Session.Instance.GetActiveDgnFile();
			List<int> gmModelsIDs = getGeometryModelIDs();
			if (gmModelsIDs.Count() > 0)
			{
				foreach (int id in gmModelsIDs)
				{
					using (ConsensusConnection cnctn = new ConsensusConnection(activeDgnFile.FindLoadedModelById((ModelId)id)))
					{
						if (cnctn != null)
						{
							GeometricModel gm = cnctn.GetActiveGeometricModel();
							if (gm != null)
							{
								foreach (PointEntity2d ptEntity in gm.PointEntities2d)
								{
									if (ptEntity.FeatureDefinition != null)
									{
										if (ptEntity.FeatureDefinition.Name.ToUpper().StartsWith("NODE"))
										{
											cogoPoints.Add(ptEntity);
										}
									}
								}
							}
						}
					}
				}
			}

			return cogoPoints;
		}



		//DU Features Retrieval
		public static List<Models.DUFeature> GetDUFeatures()
		{
			// Builds one DUFeature for each qualifying link and each storm or wastewater node in
			// every geometry model. The library is looked up in the active file first. If it is
			// not there, attached libraries are tried in iterator order and the first one holding
			// it wins. If none has it, the result is empty.
			string itemTypeLibName = "SOLRIMEX_DU";
			List<Models.DUFeature> result = new List<Models.DUFeature>();
			DgnFile currentDgnFile = Session.Instance.GetActiveDgnFile();
			ItemTypeLibrary duLib = ItemTypeLibrary.FindByName(itemTypeLibName, currentDgnFile); // First find it in active file
			if (duLib == null)
			{
				DgnLibIterator libFileEnumerator = new DgnLibIterator(DgnLibSelector.Attached); // Find it in any of the attached item lib
				foreach (DgnFile libFile in libFileEnumerator)
				{
					duLib = ItemTypeLibrary.FindByName(itemTypeLibName, libFile);
					if (duLib != null)
					{ break; }
				}
			}
			if (duLib != null)
			{
				ItemType stormSanNode = null;
				ItemType stormSanConduit = null;
				ItemType utilityConduit = null;
				// One catch wraps the whole walk, so the first exception ends it and returns the
				// features gathered so far.
				try
				{
					stormSanNode = duLib.GetItemTypeByName("SOLRIMEX_StormSanNode");
					stormSanConduit = duLib.GetItemTypeByName("SOLRIMEX_StormSanConduit");
					utilityConduit = duLib.GetItemTypeByName("SOLRIMEX_UtilityConduit");

					List<int> gmModelsIDs = getGeometryModelIDs();
					if (gmModelsIDs.Count() > 0)
					{
						foreach (int id in gmModelsIDs)
						{
							using (ConsensusConnection cnctn = new ConsensusConnection(currentDgnFile.FindLoadedModelById((ModelId)id)))
							{
								if (cnctn != null)
								{
									GeometricModel gm = cnctn.GetActiveGeometricModel();
									if (gm != null)
									{
										SubsurfaceModel subsurfaceModel = SubsurfaceModel.Create(gm);

										#region Read Pipes Attachments
										foreach (Bentley.Civil.Subsurface.SDKNet.Link link in subsurfaceModel.GetLinks())
										{
											#region Orifice Hunt
											if (link.Name.Contains("G-12"))
											{
												List<string> attributes = new List<string>();
												List<string> classes = new List<string>();
												List<string> values = new List<string>();
												List<string> finals = new List<string>();
												DgnECInstanceCollection collection = DgnECManager.Manager.GetElementProperties(link.Element, ECQueryProcessFlags.AssociatedClasses | ECQueryProcessFlags.FromAllModel);
												foreach (IDgnECInstance instance in collection)
												{
													instance.SelectClause = new SelectCriteria();
													NamedValueAccessor<DgnSelectAllRelationshipsAccessor, bool>.SetIn(instance.SelectClause.ExtendedDataValueSetter, true);

													foreach (IECRelationshipInstance RelInst in instance.GetRelationshipInstances())
													{
													}
													
													foreach (IECPropertyValue propValue in instance)
													{
														attributes.Add(propValue.AccessString);
														classes.Add(instance.ClassDefinition.Name);
														string valueString = "";
														propValue.TryGetStringValue(out valueString);
														values.Add(valueString);
														finals.Add(propValue.AccessString + "__" + valueString + "__" + instance.ClassDefinition.Name);
													}

												}
											}
											#endregion

											if (link.FeatureDefinition != null)
											{
												// The category comes from the feature definition
												// name. A name containing STORMWATER or WASTEWATER,
												// in any case, maps to SOLRIMEX_StormSanConduit.
												// Every other link with a feature definition maps to
												// SOLRIMEX_UtilityConduit, and links without one are
												// skipped.
												if ((link.FeatureDefinition.Name.ToUpper().Contains("STORMWATER") || link.FeatureDefinition.Name.ToUpper().Contains("WASTEWATER")))
												{
													// Any item of this type already attached to the link
													// element itself is deleted, so calling this method
													// modifies the file. The values returned come from
													// the item on the feature definition element
													// instead, or null when that element has none.
													CustomItemHost customSanConduit = new CustomItemHost(link.Element, false);
													if (customSanConduit.GetCustomItem("SOLRIMEX_DU", "SOLRIMEX_StormSanConduit") != null)
													{customSanConduit.GetCustomItem("SOLRIMEX_DU", "SOLRIMEX_StormSanConduit").Delete();}
													IDgnECInstance existingFDItemtypeValues = null;
													CustomItemHost customSanConduitFD = new CustomItemHost(link.FeatureDefinition.Element, false);
													if (customSanConduitFD.GetCustomItem("SOLRIMEX_DU", "SOLRIMEX_StormSanConduit") != null)
													{
														try 
														{
															existingFDItemtypeValues = customSanConduitFD.GetCustomItem("SOLRIMEX_DU", "SOLRIMEX_StormSanConduit");

														}
														catch{	}
													}
													// ModelID, ElemID, ElemDesc and elem all describe
													// the link element. Only FDItemtypeValues comes from
													// the feature definition.
													result.Add(new Models.DUFeature
													{
														ModelID = id,
														ElemID = (long)link.Element.ElementId,
														ElemDesc = link.Element.Description,
														elem = link.Element,
														ItemTypeName = "SOLRIMEX_StormSanConduit",
														FDItemtypeValues = existingFDItemtypeValues
													});
												}
												else
												{
													// Follows the same pattern as the storm branch: the
													// link's own UtilityConduit item is deleted, and the
													// feature definition's item, if any, becomes
													// FDItemtypeValues.
													CustomItemHost customUtilityConduit = new CustomItemHost(link.Element, false);
													if (customUtilityConduit.GetCustomItem("SOLRIMEX_DU", "SOLRIMEX_UtilityConduit") != null)
													{ customUtilityConduit.GetCustomItem("SOLRIMEX_DU", "SOLRIMEX_UtilityConduit").Delete(); }
													IDgnECInstance existingFDItemtypeValues = null;
													CustomItemHost customUtilityConduitFD = new CustomItemHost(link.FeatureDefinition.Element, false);
													if (customUtilityConduitFD.GetCustomItem("SOLRIMEX_DU", "SOLRIMEX_UtilityConduit") != null)
													{
														try
														{
															existingFDItemtypeValues = customUtilityConduitFD.GetCustomItem("SOLRIMEX_DU", "SOLRIMEX_UtilityConduit");

														}
														catch { }
													}
													result.Add(new Models.DUFeature
													{
														ModelID = id,
														ElemID = (long)link.Element.ElementId,
														ElemDesc = link.Element.Description,
														elem = link.Element,
														ItemTypeName = "SOLRIMEX_UtilityConduit",
														FDItemtypeValues = existingFDItemtypeValues
													});
												}
											}

										}
										#endregion
										#region Read Structures Attachments

										IEnumerable<Bentley.Civil.Subsurface.SDKNet.Node> nodes = subsurfaceModel.GetNodes();
										foreach (Bentley.Civil.Subsurface.SDKNet.Node node in nodes)
										{
											if (node.FeatureDefinition != null)
											{
												// Nodes produce a feature only when their feature
												// definition name contains STORMWATER or WASTEWATER.
												// There is no utility branch for nodes, so other
												// nodes are left out and keep their items.
												if ((node.FeatureDefinition.Name.ToUpper().Contains("STORMWATER") || node.FeatureDefinition.Name.ToUpper().Contains("WASTEWATER")))
												{
													CustomItemHost customStormSanNode = new CustomItemHost(node.Element, false);
													if (customStormSanNode.GetCustomItem("SOLRIMEX_DU", "SOLRIMEX_StormSanNode") != null)
													{customStormSanNode.GetCustomItem("SOLRIMEX_DU", "SOLRIMEX_StormSanNode").Delete();}
													IDgnECInstance existingFDItemtypeValues = null;
													CustomItemHost customStormSanNodeFD = new CustomItemHost(node.FeatureDefinition.Element, false);
													if (customStormSanNodeFD.GetCustomItem("SOLRIMEX_DU", "SOLRIMEX_StormSanNode") != null)
													{
														try
														{
															existingFDItemtypeValues = customStormSanNodeFD.GetCustomItem("SOLRIMEX_DU", "SOLRIMEX_StormSanNode");

														}
														catch { }
													}
													result.Add(new Models.DUFeature
													{
														ModelID = id,
														ElemID = (long)node.Element.ElementId,
														ElemDesc = node.Element.Description,
														elem = node.Element,
														ItemTypeName = "SOLRIMEX_StormSanNode",
														FDItemtypeValues = existingFDItemtypeValues
													});
												}
											}
										}

										#endregion
									}
								}
							}
						}
					}

				}
				catch { }
			}

			return result;
		}


		public static List<int> getGeometryModelIDs()
		{
			// Keeps only models that are 2D, of normal type, and whose connection reports an
			// active geometric model; 3D and non-normal models are never opened. Each connection
			// is opened only for this test and disposed at once. An exception stops the scan and
			// returns the IDs found so far, possibly none. With an empty list, every caller here
			// returns an empty result.
			List<int> result = new List<int>();
			try
			{
				DgnFile activeDgnFile = Session.Instance.GetActiveDgnFile();
				ModelIndexCollection modelIDs = activeDgnFile.GetModelIndexCollection();
				foreach (ModelIndex model in modelIDs)
				{
					if ((model.Is3D == false) && (model.ModelType == DgnModelType.Normal))
					{
						using (ConsensusConnection cnctn = new ConsensusConnection(activeDgnFile.FindLoadedModelById((ModelId)model.Id)))
						{
							if (cnctn != null)
							{
								GeometricModel gm = cnctn.GetActiveGeometricModel();
								if (gm != null)
								{
									result.Add(model.Id);
								}
							}
						}
					}
				}
			}
			catch { }

			return result;
		}

		public static List<Models.DUItemTypeInstance> GetDUItemTypeInstances()
		{
			string itemTypeLibName = "SOLRIMEX_DU";
			// GetDUFeatures runs first, so its deletions of element-level DU items happen before
			// the instance query below.
			List<Models.DUFeature> duFeatures = GetDUFeatures();
			List<Models.DUItemTypeInstance> result = new List<Models.DUItemTypeInstance>();

			try
			{
				FindInstancesScope scope = FindInstancesScope.CreateScope(Session.Instance.GetActiveDgnFile(), new FindInstancesScopeOption(DgnECHostType.All, false));
				// The schema that holds the library's item types is named by prefixing
				// DgnCustomItemTypes_ to the library name and is matched as the latest compatible
				// version. When it is not found, the query is built over an empty class list.
				var schema = DgnECManager.Manager.LocateSchemaInScope(scope, "DgnCustomItemTypes_" + itemTypeLibName, 1, 0, SchemaMatchType.LatestCompatible);
				var setOut = new List<Bentley.ECObjects.Schema.IECClass>();
				Bentley.ECObjects.Schema.IECClass[] activeClasses;
				if (schema == null) activeClasses = setOut.ToArray();
				else
				{
					Bentley.ECObjects.Schema.IECClass[] classes = schema.GetClasses();
					foreach (Bentley.ECObjects.Schema.IECClass curClass in classes)
					{ setOut.Add(curClass); }
					activeClasses = setOut.ToArray();
				}

				ECQuery query = new ECQuery(activeClasses);
				query.SelectClause.SelectAllProperties = true;
				// The query looks at instances hosted on elements, including public children,
				// across the active file.
				FindInstancesScopeOption cMScopeOption = new FindInstancesScopeOption(DgnECHostType.Element, false);
				cMScopeOption.SearchPublicChildren = true;

				DgnECInstanceCollection instances = DgnECManager.Manager.FindInstances(FindInstancesScope.CreateScope(Session.Instance.GetActiveDgnFile(), cMScopeOption), query);

				List<int> GMIDs = getGeometryModelIDs();

				foreach (IDgnECInstance curinstance in instances)
				{
					// Dump these instances with identical DataFeatures IDs in the newly populated list.
					if (duFeatures.Exists(x => x.ElemID == (long)curinstance.Element.ElementId))
					{
						// The match uses ElemID alone, so an instance in another model is also
						// skipped if its element ID equals a DU feature's ID.
						continue;
					}

					// isGeometryModelInstance records whether the instance's element lives in one
					// of the geometry models. Both branches otherwise fill the same fields, and
					// ItemTypeName is taken from the instance's class name.
					if (GMIDs.Exists(x => (ModelId)x == curinstance.Element.DgnModel.GetModelId()))
					{
						result.Add(new Models.DUItemTypeInstance()
						{
							ModelID = (int)curinstance.Element.DgnModel.GetModelId(),
							ElemID = (long)curinstance.Element.ElementId,
							ElemDesc = curinstance.Element.Description,
							elem = curinstance.Element,
							ItemtypeValues = curinstance,
							ItemTypeName = curinstance.ClassDefinition.Name,
							isGeometryModelInstance = true
						});

					}
					else
					{
						result.Add(new Models.DUItemTypeInstance()
						{
							ModelID = (int)curinstance.Element.DgnModel.GetModelId(),
							ElemID = (long)curinstance.Element.ElementId,
							ElemDesc = curinstance.Element.Description,
							elem = curinstance.Element,
							ItemtypeValues = curinstance,
							ItemTypeName = curinstance.ClassDefinition.Name,
							isGeometryModelInstance = false
						});
					}


				}
			}
			catch { }

			// Any failure during the query or the loop returns the instances collected up to that
			// point.
			return result;
		}









		/// <summary>
		/// When getORDVersion reports coordinates already in meters, the value is returned
		/// unchanged. Otherwise it is divided by the active model's units per meter, so with 10000
		/// UOR per meter an input of 25000 gives 2.5. The active model is used no matter which
		/// model the value came from.
		/// </summary>
		public static double ConvertUORToMeter(double num)
		{
			bool coordsInMeters = false;
			getORDVersion(out coordsInMeters);
			if (coordsInMeters) return num;
			
			ModelInfo mInfo = Session.Instance.GetActiveDgnModel().GetModelInfo();
			return num / mInfo.UorPerMeter;
		}

		/// <summary>
		/// Projects the point perpendicularly onto the alignment's linear geometry and returns the
		/// formatted station of that projection.
		/// </summary>
		public static string GetStation(Alignment al, DPoint3d point)
		{
			LinearPoint projPoint = al.LinearGeometry.ProjectPointOnPerpendicular(point);

			return GetStationFromPoint(al, projPoint);
		}

		private static string GetStationFromPoint(Alignment al, LinearPoint point)
		{
			string strStation = "";
			// The raw station is the sum of the projection's distance on extension and its
			// distance along; for example, 0 and 120.5 give 120.5. The formatter turns that into
			// text using the alignment's stationing and the active model's station format
			// settings.
			double stationValue = point.DistanceOnExtension + point.DistanceAlong;
			StationingFormatter staFormatter = new StationingFormatter(al);
			StationFormatSettings settings = StationFormatSettings.GetStationFormatSettingsForModel(Session.Instance.GetActiveDgnModel());
			staFormatter.FormatStation(ref strStation, stationValue, settings);

			return strStation;
		}


		internal static int GetModelPrecision(DgnModel model)
		{
			int result = 0;

			// Takes the digit count from the name of the model's linear precision value. The text
			// after the first underscore, up to any next one, is parsed, so a name such as X_4
			// gives 4. A name with no underscore, with a non-numeric second part, or parsing to 0
			// or less falls through to 3.
			PrecisionFormat prec = model.GetModelInfo().LinearPrecision;
			string[] precArr = prec.ToString().Split('_');
			if (precArr.Length >= 2)
				int.TryParse(precArr[1], out result);

			// If the linear measure precision of a model is not divisible by 10 (e.g. 12)
			// use App precision, which is presumed to be 3

			if (result > 0)
				return result;

			return 3;
		}
	}
}
