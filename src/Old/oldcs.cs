/*
 * Keeps SOLRIMEX_DU item type data in step with the civil storm, wastewater and utility links and
 * nodes of the active DGN file. Each method first collects the ids of models that are 2D or of
 * type Normal and that have an active civil geometric model. It then keys each subsurface link and
 * node by a description such as "Link: P-12" or "Node: MH-3". Item instances come from an ECQuery
 * over every class of the library's item type schema. They are matched back to those keys by
 * element description and filled property by property before WriteChanges. The query-based methods
 * edit only instances that already exist, and attachMissingItemTypeInstances creates such
 * instances on elements that share a description.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.IO;

using Bentley.MstnPlatformNET;
using Bentley.MstnPlatformNET.WPF;
using Bentley.MstnPlatformNET.InteropServices;
using Bentley.DgnPlatformNET;
using Bentley.DgnPlatformNET.DgnEC;
using Bentley.DgnPlatformNET.Elements;
using Bentley.EC;
using Bentley.EC.Persistence;
using Bentley.EC.Persistence.Query;
using Bentley.EC.Persistence.Operations;
using Bentley.ECObjects;
using Bentley.ECObjects.Schema;
using Bentley.ECObjects.Instance;
using Bentley.Civil;
using Bentley.Civil.Subsurface.SDKNet;
using Bentley.CifNET.SDK;

using Bentley.CifNET.GeometryModel.SDK;
using Bentley.GeometryNET;


namespace GaldaTo.Old
{
    /// <summary>
    /// Has only private helpers and no fields, so each method rebuilds its model list, description
    /// keys and lookups on every call, and nothing carries from one call to the next.
    /// </summary>
    class oldcs
    {
        /// <summary>
        /// Pairs a description key with the item type name that the second pass of
        /// attachMissingItemTypeInstances applies to other elements carrying that same description.
        /// </summary>
        private class FeatureList
        {
            /// <summary>
            /// Built as "Link: " or "Node: " plus the civil name, and compared with
            /// Element.Description by exact, case-sensitive equality.
            /// </summary>
            public string ElemDesc { set; get; }
            /// <summary>
            /// Holds one of the literals SOLRIMEX_StormSanConduit, SOLRIMEX_UtilityConduit or
            /// SOLRIMEX_StormSanNode, and the second pass chooses the item type to apply by
            /// comparing against exactly these strings.
            /// </summary>
            public string ItemTypeName { set; get; }
        }
        /// <summary>
        /// Identifies a civil link or node element by model id and element id, so the second pass
        /// leaves the source element alone after its own item was deleted in the first pass.
        /// </summary>
        private class skipelement
        {
            public int ModelID { set; get; }
            public long ElemID { set; get; }
        }
        /// <summary>
        /// Carries the item instance read from a feature definition's element, keyed by the link or
        /// node description, as the source of the strings that setDefaultDesignValues copies into
        /// matching instances.
        /// </summary>
        private class FDDefault
        {
            public int ModelID { set; get; }
            public string ElemDesc { set; get; }
            public string ITName { set; get; }
            /// <summary>
            /// This is the live instance returned by GetCustomItem. Only GetAsString is called on
            /// it, so the source item on the feature definition is read and never written.
            /// </summary>
            public IDgnECInstance ItemtypeValues { set; get; }
        }
        /// <summary>
        /// Keeps the civil link or node element itself, so setCalcProps can later read that
        /// element's presentation EC instances after matching an item instance to it by
        /// description.
        /// </summary>
        private class FeatureElement
        {
            public int ModelID { set; get; }
            public long ElemID { set; get; }
            /// <summary>
            /// Lookups in setCalcProps compare elem.Description with the item's element
            /// description. ElemID and ModelID do not take part in the match.
            /// </summary>
            public Element elem { set; get; }
        }
        /// <summary>
        /// Copies classification strings from item instances in a model named DESIGN to instances
        /// in every other model whose element has the same description. The DESIGN instances are
        /// only read and never written here.
        /// </summary>
        private void findItemTypeInstances(string ItemTypeLibName)
        {
            try
            {
                FindInstancesScope flatScope;

                // Setup the search scope to the files that are referenced in to the active dgn.
                flatScope = FindInstancesScope.CreateScope(Session.Instance.GetActiveDgnFile(), new FindInstancesScopeOption(DgnECHostType.All));

                // Locates the schema that holds the library's item types as EC classes, named
                // "DgnCustomItemTypes_" plus the library name, asking for version 1.0 with
                // SchemaMatchType.Latest. A null result leaves the class list empty.
                IECSchema SOLRIMEXLinkStormWaterSchema = Bentley.DgnPlatformNET.DgnEC.DgnECManager.Manager.LocateSchemaInScope(flatScope, "DgnCustomItemTypes_" + ItemTypeLibName, 1, 0, SchemaMatchType.Latest);

                // Create an array of ECClasses from all the classes in the Schema;
                List<IECClass> ecClassList = new List<IECClass>();

                if (SOLRIMEXLinkStormWaterSchema != null) ecClassList.AddRange(SOLRIMEXLinkStormWaterSchema.GetClasses());

                // All classes of the schema go into one query, so conduit, node and any other item
                // types of the library come back together in a single collection and are told
                // apart later by display label.
                IECClass[] classes = ecClassList.ToArray();

                // Now use a query to instantiate any instances of the schema out there.
                ECQuery query = new ECQuery(classes);

                // Every property of each class is selected, which covers the Type, Category,
                // TypeLabel and Existing_Action_Label fields read and written below.
                query.SelectClause.SelectAllProperties = true;
                // The instance search uses a File host scope with SearchPublicChildren set. This
                // differs from the All-host scope built above, which serves only to locate the
                // schema.
                FindInstancesScopeOption fIndOp = new FindInstancesScopeOption(DgnECHostType.File);
                fIndOp.SearchPublicChildren = true;
                DgnECInstanceCollection instances = DgnECManager.Manager.FindInstances(FindInstancesScope.CreateScope(Session.Instance.GetActiveDgnFile(), fIndOp), query);

                List<IDgnECInstance> DesignInstance = new List<IDgnECInstance>();
                List<IDgnECInstance> OtherInstance = new List<IDgnECInstance>();
                foreach (IDgnECInstance instance in instances)
                {
                    // The model name is compared in upper case, so "Design" and "design" also
                    // count as the source model. Instances in every other model, whatever their
                    // name, go into OtherInstance.
                    if (instance.Element.DgnModel.ModelName.ToUpper() == "DESIGN")
                        DesignInstance.Add(instance);
                    else
                        OtherInstance.Add(instance);

                }

                foreach (IDgnECInstance curotherInstance in OtherInstance)
                {
                    // Descriptions compare exactly and case-sensitively. If several DESIGN
                    // instances share a description, Find returns the first in query order, and
                    // that one supplies the values.
                    if (DesignInstance.Exists(x => x.Element.Description == curotherInstance.Element.Description))
                    {
                        IDgnECInstance curDesignInstance = DesignInstance.Find(x => x.Element.Description == curotherInstance.Element.Description);
                        // The branch is chosen by the class display label, and each class copies
                        // its own field set. An instance of any other class still reaches
                        // WriteChanges with nothing set on it.
                        if ((curotherInstance.ClassDefinition.DisplayLabel == "SOLRIMEX_StormSanConduit"))
                        {
                            curotherInstance.SetAsString("Type", curDesignInstance.GetAsString("Type"));
                            curotherInstance.SetAsString("Category", curDesignInstance.GetAsString("Category"));
                        }
                        else if (curotherInstance.ClassDefinition.DisplayLabel == "SOLRIMEX_StormSanNode")
                        {
                            curotherInstance.SetAsString("Type", curDesignInstance.GetAsString("Type"));
                            curotherInstance.SetAsString("TypeLabel", curDesignInstance.GetAsString("TypeLabel"));
                            curotherInstance.SetAsString("Existing_Action_Label", curDesignInstance.GetAsString("Existing_Action_Label"));
                        }
                        else if (curotherInstance.ClassDefinition.DisplayLabel == "SOLRIMEX_UtilityConduit")
                        {
                            curotherInstance.SetAsString("Type", curDesignInstance.GetAsString("Type"));
                        }
                        // Runs once per matched instance, after all of that instance's fields have
                        // been set, so a partly updated instance is written only if a SetAsString
                        // call throws first.
                        curotherInstance.WriteChanges();
                    }
                }
            }
            catch (Exception )
            {

            }
        }
        /// <summary>
        /// Finds every storm, wastewater and utility link and node in the models that hold a civil
        /// geometric model. It removes their own item instances and records their descriptions. A
        /// second pass then applies the matching item type to any other element carrying the same
        /// description. Nothing happens unless the "SOLRIMEX_DU" library is found.
        /// </summary>
        private void attachMissingItemTypeInstances()
        {
            // The key-in-free part of the work starts here. The file handle is reused for the
            // model index, for model lookup by id and for the loaded-models collection in the
            // second pass.
            var activeDgn = Session.Instance.GetActiveDgnFile();

            // GetItemTypeLibrary tries the active file before the DGN libraries. When neither
            // holds SOLRIMEX_DU, the method ends without touching any element.
            ItemTypeLibrary SOLRIMEX_ItemType = GetItemTypeLibrary("SOLRIMEX_DU");
            if (SOLRIMEX_ItemType != null)
            {
                ItemType stormItemTypeNode = null;
                ItemType stormItemTypeConduit = null;
                ItemType utilityItemTypeConduit = null;



                // These ItemType objects are used only by ApplyCustomItem in the second pass.
                // Deleting and checking items goes through the library and type name strings
                // instead.
                stormItemTypeNode = SOLRIMEX_ItemType.GetItemTypeByName("SOLRIMEX_StormSanNode");
                stormItemTypeConduit = SOLRIMEX_ItemType.GetItemTypeByName("SOLRIMEX_StormSanConduit");
                utilityItemTypeConduit = SOLRIMEX_ItemType.GetItemTypeByName("SOLRIMEX_UtilityConduit");


                // Description keys from the first pass. A description seen twice is stored twice,
                // and every later Exists and Find returns only the first entry for it.
                List<FeatureList> FeauureElements = new List<FeatureList>();
                // Source elements whose own item was deleted; the second pass must not give the
                // item back to them.
                List<skipelement> skipeles = new List<skipelement>();
                // The index collection lists every model of the file. Models are looked up by id
                // through FindLoadedModelById when a connection is opened.
                ModelIndexCollection curModelList = activeDgn.GetModelIndexCollection();

                // Holds the ids of models that passed the filter and have an active geometric
                // model. It is built in this loop and walked again below, so each qualifying
                // model's connection is opened twice.
                List<int> UnifiedModels = new List<int>();
                foreach (ModelIndex Model in curModelList)
                {
                    // Admits every 2D model, plus 3D models whose type is Normal; a 3D model of
                    // any other type is never scanned.
                    if ((!(Model.Is3D)) || (Model.ModelType == DgnModelType.Normal))
                    {
                        // The connection wraps the model and is disposed at the end of the using
                        // block, before the next model is opened.
                        using (Bentley.CifNET.SDK.ConsensusConnection InModelCon = new Bentley.CifNET.SDK.ConsensusConnection(activeDgn.FindLoadedModelById(Model.Id)))
                        {
                            if (InModelCon != null)
                            {
                                Bentley.CifNET.GeometryModel.SDK.GeometricModel justLoadedModel =
                                Bentley.CifNET.GeometryModel.SDK.ConsensusConnectionExtensions.GetActiveGeometricModel(InModelCon);
                                // Models without an active geometric model hold no civil link or
                                // node data, so they are left out of UnifiedModels.
                                if (justLoadedModel != null)
                                {
                                    UnifiedModels.Add(Model.Id);
                                }

                            }
                        }
                    }
                }



                // With no qualifying model this block is skipped, yet the scan of loaded models
                // below still runs. It then finds no keys and applies nothing.
                if (UnifiedModels.Count() > 0)
                {
                    foreach (int curmodelint in UnifiedModels)
                    {
                        using (Bentley.CifNET.SDK.ConsensusConnection InModelCon = new Bentley.CifNET.SDK.ConsensusConnection(activeDgn.FindLoadedModelById(curmodelint)))
                        {
                            if (InModelCon != null)
                            {
                                Bentley.CifNET.GeometryModel.SDK.GeometricModel justLoadedModel =
                                Bentley.CifNET.GeometryModel.SDK.ConsensusConnectionExtensions.GetActiveGeometricModel(InModelCon);
                                if (justLoadedModel != null)
                                {
                                    // Wraps the geometric model so its subsurface links and nodes
                                    // can be enumerated.
                                    Bentley.Civil.Subsurface.SDKNet.SubsurfaceModel justLoadedSubModel = Bentley.Civil.Subsurface.SDKNet.SubsurfaceModel.Create(justLoadedModel);
                                    IEnumerable<Bentley.Civil.Subsurface.SDKNet.Link> links = justLoadedSubModel.GetLinks();
                                    foreach (Bentley.Civil.Subsurface.SDKNet.Link curlink in links)
                                    {
                                        // Links without a feature definition get no key, no skip
                                        // record and no deletion, and so are never matched later.
                                        if (curlink.FeatureDefinition != null)
                                        {
                                            // The name is uppercased before Contains, so
                                            // "StormWater_Pipe" and "wastewater_main" both
                                            // qualify. Any other name, for example "Gas_Main",
                                            // falls to the utility conduit branch.
                                            if ((curlink.FeatureDefinition.Name.ToUpper().Contains("STORMWATER")) ||
                                                (curlink.FeatureDefinition.Name.ToUpper().Contains("WASTEWATER")))
                                            {
                                                // When the link element already has the storm
                                                // conduit item it is deleted. The link itself is
                                                // left without one, and its skip record keeps the
                                                // second pass from applying it again here.
                                                Bentley.DgnPlatformNET.CustomItemHost hostelem = new Bentley.DgnPlatformNET.CustomItemHost(curlink.Element, false);
                                                if (hostelem.GetCustomItem("SOLRIMEX_DU", "SOLRIMEX_StormSanConduit") == null)
                                                {
                                                }
                                                else
                                                {
                                                    hostelem.GetCustomItem("SOLRIMEX_DU", "SOLRIMEX_StormSanConduit").Delete();
                                                }
                                                // For a link named P-12 the key is "Link: P-12". The
                                                // second pass matches it through StartsWith("LINK:")
                                                // on the upper-cased text and then exact equality
                                                // with the original.
                                                FeauureElements.Add(new FeatureList() { ElemDesc = "Link: " + curlink.Name, ItemTypeName = "SOLRIMEX_StormSanConduit" });
                                                // The model id is stored with the element id because
                                                // element ids are compared together with the model
                                                // that holds them in the second pass.
                                                skipeles.Add(new skipelement() { ElemID = curlink.Element.ElementId, ModelID = curmodelint });
                                            }
                                            else
                                            {
                                                // Same handling as the storm branch, but with the
                                                // utility conduit item type. Every named link
                                                // outside storm and wastewater is treated as a
                                                // utility conduit.
                                                Bentley.DgnPlatformNET.CustomItemHost hostelem = new Bentley.DgnPlatformNET.CustomItemHost(curlink.Element, false);
                                                if (hostelem.GetCustomItem("SOLRIMEX_DU", "SOLRIMEX_UtilityConduit") == null)
                                                {
                                                }
                                                else
                                                {
                                                    hostelem.GetCustomItem("SOLRIMEX_DU", "SOLRIMEX_UtilityConduit").Delete();
                                                }
                                                FeauureElements.Add(new FeatureList() { ElemDesc = "Link: " + curlink.Name, ItemTypeName = "SOLRIMEX_UtilityConduit" });
                                                skipeles.Add(new skipelement() { ElemID = curlink.Element.ElementId, ModelID = curmodelint });

                                            }
                                        }
                                    }


                                    // Nodes are keyed only when their definition names stormwater
                                    // or wastewater. Unlike links, other nodes get no key, no
                                    // deletion and no item.
                                    IEnumerable<Bentley.Civil.Subsurface.SDKNet.Node> nodes = justLoadedSubModel.GetNodes();
                                    foreach (Bentley.Civil.Subsurface.SDKNet.Node curNode in nodes)
                                    {
                                        if (curNode.FeatureDefinition != null)
                                        {
                                            if ((curNode.FeatureDefinition.Name.ToUpper().Contains("STORMWATER")) ||
                                                (curNode.FeatureDefinition.Name.ToUpper().Contains("WASTEWATER")))
                                            {
                                                Bentley.DgnPlatformNET.CustomItemHost hostelem = new Bentley.DgnPlatformNET.CustomItemHost(curNode.Element, false);

                                                if (hostelem.GetCustomItem("SOLRIMEX_DU", "SOLRIMEX_StormSanNode") == null)
                                                {
                                                }
                                                else
                                                {
                                                    // Deletes the storm node item from the civil node
                                                    // element, as for links, before recording its key
                                                    // and skip entry.
                                                    hostelem.GetCustomItem("SOLRIMEX_DU", "SOLRIMEX_StormSanNode").Delete();
                                                }
                                                FeauureElements.Add(new FeatureList() { ElemDesc = "Node: " + curNode.Name, ItemTypeName = "SOLRIMEX_StormSanNode" });
                                                skipeles.Add(new skipelement() { ElemID = curNode.Element.ElementId, ModelID = curmodelint });
                                            }

                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Walks every loaded model, not only the civil ones. Elements in plain models and
                // in the civil models alike that share a recorded description receive the item.
                LoadedModelsCollection lmc = activeDgn.GetLoadedModelsCollection();
                foreach (DgnModel curmodel in lmc)
                {

                    ModelElementsCollection elems = curmodel.GetElements();
                    foreach (Element curelem in elems)
                    {
                        bool skip = false;
                        // Find returns the first record with this element id, and the element is
                        // skipped only when that record's model id also matches. An element whose
                        // id matches only a record from another model is processed normally.
                        if (skipeles.Exists(x => x.ElemID == curelem.ElementId))
                        {
                            skipelement fi = skipeles.Find(x => x.ElemID == curelem.ElementId);
                            if (fi.ModelID == curmodel.GetModelId())
                            {
                                skip = true;
                            }
                            else
                            {
                                skip = false;
                            }
                        }
                        else
                        {
                            skip = false;
                        }
                        if (skip == false)
                        {


                            // Upper-casing makes the prefix test case-insensitive, but the lookup
                            // after it compares the original text exactly. "link: P-12" passes the
                            // prefix test yet does not match "Link: P-12".
                            if (curelem.Description.ToUpper().StartsWith("LINK:"))
                            {
                                if (FeauureElements.Exists(x => x.ElemDesc == curelem.Description))
                                {
                                    // The item type stored with the first key for this description
                                    // decides which item is applied.
                                    if (FeauureElements.Find(x => x.ElemDesc == curelem.Description).ItemTypeName == "SOLRIMEX_StormSanConduit")
                                    {
                                        CustomItemHost hostelem = new CustomItemHost(curelem, false);
                                        // Applied only when absent, so running the method again
                                        // does not stack a second instance on elements that
                                        // already have one.
                                        if (hostelem.GetCustomItem("SOLRIMEX_DU", "SOLRIMEX_StormSanConduit") == null)
                                        {
                                            hostelem.ApplyCustomItem(stormItemTypeConduit, true);
                                        }
                                    }
                                    else if (FeauureElements.Find(x => x.ElemDesc == curelem.Description).ItemTypeName == "SOLRIMEX_UtilityConduit")
                                    {
                                        CustomItemHost hostelem = new CustomItemHost(curelem, false);
                                        if (hostelem.GetCustomItem("SOLRIMEX_DU", "SOLRIMEX_UtilityConduit") == null)
                                        {
                                            hostelem.ApplyCustomItem(utilityItemTypeConduit, true);
                                        }
                                    }
                                }

                            }
                            else if (curelem.Description.ToUpper().StartsWith("NODE:"))
                            {
                                // Node descriptions have only one recorded item type, so a "Node:"
                                // element matching a key always gets the storm node item when it
                                // lacks one.
                                if (FeauureElements.Exists(x => x.ElemDesc == curelem.Description))
                                {
                                    if (FeauureElements.Find(x => x.ElemDesc == curelem.Description).ItemTypeName == "SOLRIMEX_StormSanNode")
                                    {
                                        CustomItemHost hostelem = new CustomItemHost(curelem, false);
                                        if (hostelem.GetCustomItem("SOLRIMEX_DU", "SOLRIMEX_StormSanNode") == null)
                                        {
                                            hostelem.ApplyCustomItem(stormItemTypeNode, true);
                                        }
                                    }

                                }
                            }
                        }
                    }
                }
            }
            else
            {

            }
        }
        /// <summary>
        /// Reads the SOLRIMEX_DU items attached to each civil feature definition's element and
        /// copies their strings into every item instance in the file whose element description
        /// matches a link or node key. Instances in the civil models and instances elsewhere
        /// receive the same values.
        /// </summary>
        private void setDefaultDesignValues(string ItemTypeLibName)
        {
            var activeDgn = Session.Instance.GetActiveDgnFile();

            // The CIVIL DGNLIB key-in is issued before any model is scanned, and the method goes
            // on without checking its outcome.
            Session.Instance.Keyin("CIVIL DGNLIB");

            // One entry per qualifying link or node whose feature definition carries the matching
            // item, keyed by description, with that definition's instance as the value source.
            List<FDDefault> fdDefaults = new List<FDDefault>();
            ModelIndexCollection curModelList = activeDgn.GetModelIndexCollection();

            List<int> UnifiedModels = new List<int>();
            // Uses the same model filter and geometric-model test as
            // attachMissingItemTypeInstances, so both methods see the same set of civil models.
            foreach (ModelIndex Model in curModelList)
            {
                if ((!(Model.Is3D)) || (Model.ModelType == DgnModelType.Normal))
                {
                    using (Bentley.CifNET.SDK.ConsensusConnection InModelCon = new Bentley.CifNET.SDK.ConsensusConnection(activeDgn.FindLoadedModelById(Model.Id)))
                    {
                        if (InModelCon != null)
                        {
                            Bentley.CifNET.GeometryModel.SDK.GeometricModel justLoadedModel =
                            Bentley.CifNET.GeometryModel.SDK.ConsensusConnectionExtensions.GetActiveGeometricModel(InModelCon);
                            if (justLoadedModel != null)
                            {

                                UnifiedModels.Add(Model.Id);
                            }

                        }
                    }
                }
            }

            // With no civil model nothing further runs here, not even the instance query.
            if (UnifiedModels.Count() > 0)
            {
                foreach (int curmodelint in UnifiedModels)
                {
                    using (Bentley.CifNET.SDK.ConsensusConnection InModelCon = new Bentley.CifNET.SDK.ConsensusConnection(activeDgn.FindLoadedModelById(curmodelint)))
                    {
                        if (InModelCon != null)
                        {
                            Bentley.CifNET.GeometryModel.SDK.GeometricModel justLoadedModel =
                            Bentley.CifNET.GeometryModel.SDK.ConsensusConnectionExtensions.GetActiveGeometricModel(InModelCon);
                            if (justLoadedModel != null)
                            {
                                Bentley.Civil.Subsurface.SDKNet.SubsurfaceModel justLoadedSubModel = Bentley.Civil.Subsurface.SDKNet.SubsurfaceModel.Create(justLoadedModel);
                                IEnumerable<Bentley.Civil.Subsurface.SDKNet.Link> links = justLoadedSubModel.GetLinks();
                                foreach (Bentley.Civil.Subsurface.SDKNet.Link curlink in links)
                                {
                                    if (curlink.FeatureDefinition != null)
                                    {
                                        if ((curlink.FeatureDefinition.Name.ToUpper().Contains("STORMWATER")) ||
                                            (curlink.FeatureDefinition.Name.ToUpper().Contains("WASTEWATER")))
                                        {
                                            // Reads the item from the feature definition's
                                            // element, not the link's. Every link of one
                                            // definition therefore maps to the same source
                                            // instance and gets identical values.
                                            Bentley.DgnPlatformNET.CustomItemHost hostelem = new Bentley.DgnPlatformNET.CustomItemHost(curlink.FeatureDefinition.Element, false);
                                            if (hostelem.GetCustomItem("SOLRIMEX_DU", "SOLRIMEX_StormSanConduit") != null)
                                            {
                                                // GetCustomItem is called a second time, and that
                                                // result is what is stored. A link name repeated
                                                // across models yields several entries, of which
                                                // only the first is ever used.
                                                fdDefaults.Add(new FDDefault() { ElemDesc = "Link: " + curlink.Name, ItemtypeValues = hostelem.GetCustomItem("SOLRIMEX_DU", "SOLRIMEX_StormSanConduit"), ITName = "SOLRIMEX_StormSanConduit", ModelID = curmodelint });
                                            }
                                        }
                                        else
                                        {
                                            // Links whose definition is not storm or wastewater
                                            // are checked for the utility conduit item on their
                                            // definition instead.
                                            Bentley.DgnPlatformNET.CustomItemHost hostelem = new Bentley.DgnPlatformNET.CustomItemHost(curlink.FeatureDefinition.Element, false);
                                            if (hostelem.GetCustomItem("SOLRIMEX_DU", "SOLRIMEX_UtilityConduit") != null)
                                            {
                                                fdDefaults.Add(new FDDefault() { ElemDesc = "Link: " + curlink.Name, ItemtypeValues = hostelem.GetCustomItem("SOLRIMEX_DU", "SOLRIMEX_UtilityConduit"), ITName = "SOLRIMEX_UtilityConduit", ModelID = curmodelint });
                                            }

                                        }
                                    }
                                }


                                IEnumerable<Bentley.Civil.Subsurface.SDKNet.Node> nodes = justLoadedSubModel.GetNodes();
                                foreach (Bentley.Civil.Subsurface.SDKNet.Node curNode in nodes)
                                {
                                    if (curNode.FeatureDefinition != null)
                                    {
                                        if ((curNode.FeatureDefinition.Name.ToUpper().Contains("STORMWATER")) ||
                                            (curNode.FeatureDefinition.Name.ToUpper().Contains("WASTEWATER")))
                                        {
                                            // Node definitions supply the storm node item only,
                                            // and other nodes are not recorded at all.
                                            Bentley.DgnPlatformNET.CustomItemHost hostelem = new Bentley.DgnPlatformNET.CustomItemHost(curNode.FeatureDefinition.Element, false);
                                            if (hostelem.GetCustomItem("SOLRIMEX_DU", "SOLRIMEX_StormSanNode") != null)
                                            {
                                                fdDefaults.Add(new FDDefault() { ElemDesc = "Node: " + curNode.Name, ItemtypeValues = hostelem.GetCustomItem("SOLRIMEX_DU", "SOLRIMEX_StormSanNode"), ITName = "SOLRIMEX_StormSanNode", ModelID = curmodelint });
                                            }
                                        }

                                    }
                                }
                            }
                        }
                    }
                }
                try
                {
                    FindInstancesScope flatScope;

                    // Setup the search scope to the files that are referenced in to the active dgn.
                    flatScope = FindInstancesScope.CreateScope(Session.Instance.GetActiveDgnFile(), new FindInstancesScopeOption(DgnECHostType.All));

                    // Uses the same schema lookup as findItemTypeInstances. A missing schema gives
                    // an empty class array for the query.
                    IECSchema SOLRIMEXLinkStormWaterSchema = Bentley.DgnPlatformNET.DgnEC.DgnECManager.Manager.LocateSchemaInScope(flatScope, "DgnCustomItemTypes_" + ItemTypeLibName, 1, 0, SchemaMatchType.Latest);

                    List<IECClass> ecClassList = new List<IECClass>();

                    if (SOLRIMEXLinkStormWaterSchema != null) ecClassList.AddRange(SOLRIMEXLinkStormWaterSchema.GetClasses());

                    IECClass[] classes = ecClassList.ToArray();

                    // Now use a query to instantiate any instances of the schema out there.
                    ECQuery query = new ECQuery(classes);

                    query.SelectClause.SelectAllProperties = true;
                    FindInstancesScopeOption fIndOp = new FindInstancesScopeOption(DgnECHostType.File);
                    fIndOp.SearchPublicChildren = true;
                    // Searches the active file and its public children for instances of every
                    // class in the schema, with all properties selected.
                    DgnECInstanceCollection instances = DgnECManager.Manager.FindInstances(FindInstancesScope.CreateScope(Session.Instance.GetActiveDgnFile(), fIndOp), query);

                    List<IDgnECInstance> DesignInstance = new List<IDgnECInstance>();
                    List<IDgnECInstance> OtherInstance = new List<IDgnECInstance>();
                    foreach (IDgnECInstance curinstance in instances)
                    {
                        // Instances whose element sits in one of the civil models go to
                        // DesignInstance, the rest to OtherInstance. Both lists then get the same
                        // copy, civil ones first.
                        if (UnifiedModels.Exists(x => x == curinstance.Element.DgnModel.GetModelId()))
                            DesignInstance.Add(curinstance);
                        else
                            OtherInstance.Add(curinstance);

                    }

                    foreach (IDgnECInstance curDesignInstance in DesignInstance)
                    {
                        if (fdDefaults.Exists(x => x.ElemDesc == curDesignInstance.Element.Description))
                        {
                            // Values come from the first FDDefault with this description. The
                            // local named curotherInstance is that feature-definition source, not
                            // an instance from OtherInstance.
                            IDgnECInstance curotherInstance = fdDefaults.Find(x => x.ElemDesc == curDesignInstance.Element.Description).ItemtypeValues;
                            // The target's display label chooses the field set. Each value is read
                            // from the source by the same property name it is written under.
                            if ((curDesignInstance.ClassDefinition.DisplayLabel == "SOLRIMEX_StormSanConduit"))
                            {
                                curDesignInstance.SetAsString("Type", curotherInstance.GetAsString("Type"));
                                curDesignInstance.SetAsString("Category", curotherInstance.GetAsString("Category"));
                            }
                            else if (curDesignInstance.ClassDefinition.DisplayLabel == "SOLRIMEX_StormSanNode")
                            {
                                curDesignInstance.SetAsString("Type", curotherInstance.GetAsString("Type"));
                                curDesignInstance.SetAsString("TypeLabel", curotherInstance.GetAsString("TypeLabel"));
                                curDesignInstance.SetAsString("Existing_Action_Label", curotherInstance.GetAsString("Existing_Action_Label"));
                            }
                            else if (curDesignInstance.ClassDefinition.DisplayLabel == "SOLRIMEX_UtilityConduit")
                            {
                                curDesignInstance.SetAsString("Type", curotherInstance.GetAsString("Type"));
                            }
                            // Written once per matched instance. An instance whose label matches
                            // none of the three classes is still written, unchanged.
                            curDesignInstance.WriteChanges();
                        }
                    }

                    foreach (IDgnECInstance curOtherInstance in OtherInstance)
                    {
                        // Elements outside the civil models that carry a recorded "Link: " or
                        // "Node: " description take the same defaults as the civil ones.
                        if (fdDefaults.Exists(x => x.ElemDesc == curOtherInstance.Element.Description))
                        {
                            IDgnECInstance curotherInstance = fdDefaults.Find(x => x.ElemDesc == curOtherInstance.Element.Description).ItemtypeValues;
                            if ((curOtherInstance.ClassDefinition.DisplayLabel == "SOLRIMEX_StormSanConduit"))
                            {
                                curOtherInstance.SetAsString("Type", curotherInstance.GetAsString("Type"));
                                curOtherInstance.SetAsString("Category", curotherInstance.GetAsString("Category"));
                            }
                            else if (curOtherInstance.ClassDefinition.DisplayLabel == "SOLRIMEX_StormSanNode")
                            {
                                curOtherInstance.SetAsString("Type", curotherInstance.GetAsString("Type"));
                                curOtherInstance.SetAsString("TypeLabel", curotherInstance.GetAsString("TypeLabel"));
                                curOtherInstance.SetAsString("Existing_Action_Label", curotherInstance.GetAsString("Existing_Action_Label"));
                            }
                            else if (curOtherInstance.ClassDefinition.DisplayLabel == "SOLRIMEX_UtilityConduit")
                            {
                                curOtherInstance.SetAsString("Type", curotherInstance.GetAsString("Type"));
                            }
                            curOtherInstance.WriteChanges();
                        }

                    }

                }
                catch (Exception e)
                {

                }
            }
            else
            {

            }
        }

        /// <summary>
        /// Fills calculated fields of item instances in the civil models from presentation EC
        /// instances on the matching civil element. Conduits get length, size, slope, node ids,
        /// inverts and node names. Nodes get station, offset, rim and up to five incoming plus one
        /// outgoing conduit. Utility conduits get size. Instances outside the civil models are
        /// sorted out and never written.
        /// </summary>
        private void setCalcProps(string ItemTypeLibName)
        {
            var activeDgn = Session.Instance.GetActiveDgnFile();
            ModelIndexCollection curModelList = activeDgn.GetModelIndexCollection();
            List<int> UnifiedModels = new List<int>();
            foreach (ModelIndex Model in curModelList)
            {
                if ((!(Model.Is3D)) || (Model.ModelType == DgnModelType.Normal))
                {
                    using (Bentley.CifNET.SDK.ConsensusConnection InModelCon = new Bentley.CifNET.SDK.ConsensusConnection(activeDgn.FindLoadedModelById(Model.Id)))
                    {
                        if (InModelCon != null)
                        {
                            Bentley.CifNET.GeometryModel.SDK.GeometricModel justLoadedModel =
                            Bentley.CifNET.GeometryModel.SDK.ConsensusConnectionExtensions.GetActiveGeometricModel(InModelCon);
                            if (justLoadedModel != null)
                            {
                                UnifiedModels.Add(Model.Id); 
                            }
                        }
                    }
                }
            }
            // Entries are added only for links and nodes whose feature definition element carries
            // the matching item type, so a definition without it excludes all of its links from
            // the copy.
            List<FeatureElement> FeauureElements = new List<FeatureElement>();
            if (UnifiedModels.Count() > 0)
            {
                foreach (int curmodelint in UnifiedModels)
                {
                    using (Bentley.CifNET.SDK.ConsensusConnection InModelCon = new Bentley.CifNET.SDK.ConsensusConnection(activeDgn.FindLoadedModelById(curmodelint)))
                    {
                        if (InModelCon != null)
                        {
                            Bentley.CifNET.GeometryModel.SDK.GeometricModel justLoadedModel =
                            Bentley.CifNET.GeometryModel.SDK.ConsensusConnectionExtensions.GetActiveGeometricModel(InModelCon);
                            if (justLoadedModel != null)
                            {
                                Bentley.Civil.Subsurface.SDKNet.SubsurfaceModel justLoadedSubModel = Bentley.Civil.Subsurface.SDKNet.SubsurfaceModel.Create(justLoadedModel);
                                IEnumerable<Bentley.Civil.Subsurface.SDKNet.Link> links = justLoadedSubModel.GetLinks();
                                foreach (Bentley.Civil.Subsurface.SDKNet.Link curlink in links)
                                {
                                    if (curlink.FeatureDefinition != null)
                                    {
                                        if ((curlink.FeatureDefinition.Name.ToUpper().Contains("STORMWATER")) ||
                                            (curlink.FeatureDefinition.Name.ToUpper().Contains("WASTEWATER")))
                                        {
                                            Bentley.DgnPlatformNET.CustomItemHost hostelem = new Bentley.DgnPlatformNET.CustomItemHost(curlink.FeatureDefinition.Element, false);
                                            if (hostelem.GetCustomItem("SOLRIMEX_DU", "SOLRIMEX_StormSanConduit") != null)
                                            {
                                                // The feature definition serves only as the gate.
                                                // The stored element is the link itself, whose
                                                // presentation data are read later.
                                                FeauureElements.Add(new FeatureElement() { elem = curlink.Element, ElemID = curlink.Element.ElementId, ModelID = curmodelint });
                                            }
                                        }
                                        else
                                        {
                                            Bentley.DgnPlatformNET.CustomItemHost hostelem = new Bentley.DgnPlatformNET.CustomItemHost(curlink.FeatureDefinition.Element, false);
                                            if (hostelem.GetCustomItem("SOLRIMEX_DU", "SOLRIMEX_UtilityConduit") != null)
                                            {
                                                FeauureElements.Add(new FeatureElement() { elem = curlink.Element, ElemID = curlink.Element.ElementId, ModelID = curmodelint });
                                            }

                                        }
                                    }
                                }


                                IEnumerable<Bentley.Civil.Subsurface.SDKNet.Node> nodes = justLoadedSubModel.GetNodes();
                                foreach (Bentley.Civil.Subsurface.SDKNet.Node curNode in nodes)
                                {
                                    if (curNode.FeatureDefinition != null)
                                    {
                                        if ((curNode.FeatureDefinition.Name.ToUpper().Contains("STORMWATER")) ||
                                            (curNode.FeatureDefinition.Name.ToUpper().Contains("WASTEWATER")))
                                        {
                                            Bentley.DgnPlatformNET.CustomItemHost hostelem = new Bentley.DgnPlatformNET.CustomItemHost(curNode.FeatureDefinition.Element, false);
                                            if (hostelem.GetCustomItem("SOLRIMEX_DU", "SOLRIMEX_StormSanNode") != null)
                                            {
                                                FeauureElements.Add(new FeatureElement() { elem = curNode.Element, ElemID = curNode.Element.ElementId, ModelID = curmodelint });
                                            }
                                        }

                                    }
                                }
                            }
                        }
                    }
                }
                try
                {
                    FindInstancesScope flatScope;

                    // Setup the search scope to the files that are referenced in to the active dgn.
                    flatScope = FindInstancesScope.CreateScope(Session.Instance.GetActiveDgnFile(), new FindInstancesScopeOption(DgnECHostType.All));

                    IECSchema SOLRIMEXLinkStormWaterSchema = Bentley.DgnPlatformNET.DgnEC.DgnECManager.Manager.LocateSchemaInScope(flatScope, "DgnCustomItemTypes_" + ItemTypeLibName, 1, 0, SchemaMatchType.Latest);

                    List<IECClass> ecClassList = new List<IECClass>();

                    if (SOLRIMEXLinkStormWaterSchema != null) ecClassList.AddRange(SOLRIMEXLinkStormWaterSchema.GetClasses());

                    IECClass[] classes = ecClassList.ToArray();

                    // Now use a query to instantiate any instances of the schema out there.
                    ECQuery query = new ECQuery(classes);

                    query.SelectClause.SelectAllProperties = true;
                    FindInstancesScopeOption fIndOp = new FindInstancesScopeOption(DgnECHostType.File);
                    fIndOp.SearchPublicChildren = true;
                    DgnECInstanceCollection instances = DgnECManager.Manager.FindInstances(FindInstancesScope.CreateScope(Session.Instance.GetActiveDgnFile(), fIndOp), query);

                    List<IDgnECInstance> DesignInstance = new List<IDgnECInstance>();
                    List<IDgnECInstance> OtherInstance = new List<IDgnECInstance>();
                    foreach (IDgnECInstance curinstance in instances)
                    {
                        // Only membership in UnifiedModels matters for the split here.
                        // OtherInstance is filled but not visited after this loop.
                        if (UnifiedModels.Exists(x => x == curinstance.Element.DgnModel.GetModelId()))
                            DesignInstance.Add(curinstance);
                        else
                            OtherInstance.Add(curinstance);
                    }

                    // Every instance in the civil models is visited, and its display label picks
                    // the mapping block.
                    foreach (IDgnECInstance curDesignInstance in DesignInstance)
                    {
                        if ((curDesignInstance.ClassDefinition.DisplayLabel == "SOLRIMEX_StormSanConduit"))
                        {
                            // Matching is by description only. With duplicate descriptions the
                            // first recorded element supplies every value.
                            if (FeauureElements.Exists(x => x.elem.Description == curDesignInstance.Element.Description))
                            {
                                FeatureElement fi = FeauureElements.Find(x => x.elem.Description == curDesignInstance.Element.Description);

                                // Fetches every EC instance on the civil element, including the
                                // presentation classes looked up by name below.
                                DgnECInstanceCollection InstanceList = DgnECManager.Manager.GetElementProperties(fi.elem, ECQueryProcessFlags.SearchAllClasses);


                                IDgnECInstance PresentationInstanceLink = null;
                                IECPropertyValue FromVal = null;
                                IECPropertyValue ToVal = null;
                                

                                #region MapLinkCalc

                                try
                                {
                                    // First throws when no instance has this class name, and the
                                    // catch turns that into null so the block is skipped instead
                                    // of ending the whole pass.
                                    PresentationInstanceLink = InstanceList.First(x => x.ClassDefinition.Name == "ConduitElementManager_Presentation");
                                }
                                catch
                                {
                                    PresentationInstanceLink = null;
                                }
                                if (PresentationInstanceLink != null)
                                {
                                    // Each field is copied only when both the source property and
                                    // the target item property are present. A missing one leaves
                                    // the target as it was, and the remaining fields still copy.
                                    FromVal = PresentationInstanceLink.GetPropertyValue("DerivedLinkResults_UnifiedLength");
                                    ToVal = curDesignInstance["NodeToNodeLength"];
                                    if ((FromVal != null) && (ToVal != null))
                                        ToVal.DoubleValue = FromVal.DoubleValue;

                                    FromVal = null;
                                    ToVal = null;
                                    FromVal = PresentationInstanceLink.GetPropertyValue("ConduitDiameter");
                                    ToVal = curDesignInstance["Size"];
                                    if ((FromVal != null) && (ToVal != null))
                                        ToVal.DoubleValue = FromVal.DoubleValue;

                                    FromVal = null;
                                    ToVal = null;
                                    // Slope is multiplied by 100 when written: a source value of
                                    // 0.015 becomes 1.5 in NodeToNodeSlope, while length and
                                    // diameter copy unchanged.
                                    FromVal = PresentationInstanceLink.GetPropertyValue("DerivedLinkResults_Slope");
                                    ToVal = curDesignInstance["NodeToNodeSlope"];
                                    if ((FromVal != null) && (ToVal != null))
                                        ToVal.DoubleValue = FromVal.DoubleValue * 100;
                                }

                                #endregion

                                #region MapTop
                                

                                try
                                {
                                    // Storm water segment data are tried first, and the waste
                                    // water segment class is tried only when that class is absent,
                                    // so one of the two supplies the topology fields.
                                    PresentationInstanceLink = InstanceList.First(x => x.ClassDefinition.Name == "StormWaterSegment_Presentation");
                                }
                                catch
                                {
                                    PresentationInstanceLink = null;
                                }
                                if (PresentationInstanceLink == null)
                                {
                                    try
                                    {
                                        PresentationInstanceLink = InstanceList.First(x => x.ClassDefinition.Name == "WasteWaterSegment_Presentation");
                                    }
                                    catch
                                    {
                                        PresentationInstanceLink = null;
                                    }
                                }
                                if (PresentationInstanceLink != null)
                                {
                                    FromVal = null;
                                    ToVal = null;
                                    // Node ids copy as integers through IntValue, unlike the
                                    // double-valued inverts copied next to them.
                                    FromVal = PresentationInstanceLink.GetPropertyValue("HMITopologyStartNodeID");
                                    ToVal = curDesignInstance["StartNodeID"];
                                    if ((FromVal != null) && (ToVal != null))
                                        ToVal.IntValue = FromVal.IntValue;

                                    

                                    FromVal = null;
                                    ToVal = null;
                                    // The upstream invert goes to StartElevation and the
                                    // downstream invert to StopElevation, pairing each end with
                                    // its node id.
                                    FromVal = PresentationInstanceLink.GetPropertyValue("Physical_UpstreamInvert");
                                    ToVal = curDesignInstance["StartElevation"];
                                    if ((FromVal != null) && (ToVal != null))
                                        ToVal.DoubleValue = FromVal.DoubleValue;

                                    FromVal = null;
                                    ToVal = null;
                                    FromVal = PresentationInstanceLink.GetPropertyValue("HMITopologyStopNodeID");
                                    ToVal = curDesignInstance["StopNodeID"];
                                    if ((FromVal != null) && (ToVal != null))
                                        ToVal.IntValue = FromVal.IntValue;

                                    
                                    
                                    FromVal = null;
                                    ToVal = null;
                                    FromVal = PresentationInstanceLink.GetPropertyValue("Physical_DownstreamInvert");
                                    ToVal = curDesignInstance["StopElevation"];
                                    if ((FromVal != null) && (ToVal != null))
                                        ToVal.DoubleValue = FromVal.DoubleValue;
                                }
                                #endregion

                                #region MapLeftright
                                
                             
                                

                                try
                                {
                                    // This class supplies the start and stop node names as
                                    // strings, kept separate from the numeric ids copied above.
                                    PresentationInstanceLink = InstanceList.First(x => x.ClassDefinition.Name == "CLASS_SU_Link_Presentation");
                                }
                                catch
                                {
                                    PresentationInstanceLink = null;
                                }
                                if (PresentationInstanceLink != null)
                                {
                                    FromVal = null;
                                    ToVal = null;
                                    FromVal = PresentationInstanceLink.GetPropertyValue("PROP_SU_StartNode");
                                    ToVal = curDesignInstance["StartNodeName"];
                                    if ((FromVal != null) && (ToVal != null))
                                        ToVal.StringValue = FromVal.StringValue;

                                    FromVal = null;
                                    ToVal = null;
                                    FromVal = PresentationInstanceLink.GetPropertyValue("PROP_SU_StopNode");
                                    ToVal = curDesignInstance["StopNodeName"];
                                    if ((FromVal != null) && (ToVal != null))
                                        ToVal.StringValue = FromVal.StringValue;
                                }

                                #endregion
                            }
                        }
                        else if (curDesignInstance.ClassDefinition.DisplayLabel == "SOLRIMEX_StormSanNode")
                        {
                            if (FeauureElements.Exists(x => x.elem.Description == curDesignInstance.Element.Description))
                            {
                                FeatureElement fi = FeauureElements.Find(x => x.elem.Description == curDesignInstance.Element.Description);

                                DgnECInstanceCollection InstanceList = DgnECManager.Manager.GetElementProperties(fi.elem, ECQueryProcessFlags.SearchAllClasses);


                                IDgnECInstance PresentationInstanceNode = null;
                                IECPropertyValue FromVal = null;
                                IECPropertyValue ToVal = null;

                                #region MapNodeDesign

                                try
                                {
                                    // Storm water node data are tried before waste water node data
                                    // for station, offset and rim elevation.
                                    PresentationInstanceNode = InstanceList.First(x => x.ClassDefinition.Name == "StormWaterNode_Presentation");
                                }
                                catch
                                {
                                    PresentationInstanceNode = null;
                                }
                                if (PresentationInstanceNode == null)
                                {
                                    try
                                    {
                                        PresentationInstanceNode = InstanceList.First(x => x.ClassDefinition.Name == "WasteWaterNode_Presentation");                                    }
                                    catch
                                    {
                                        PresentationInstanceNode = null;
                                    }
                                }
                                if (PresentationInstanceNode != null)
                                {
                                    FromVal = null;
                                    ToVal = null;
                                    // Station goes to the unformatted station field, and offset
                                    // and top elevation follow as plain doubles.
                                    FromVal = PresentationInstanceNode.GetPropertyValue("BaselineStation");
                                    ToVal = curDesignInstance["Station_Unformatted"];
                                    if ((FromVal != null) && (ToVal != null))
                                        ToVal.DoubleValue = FromVal.DoubleValue;

                                    FromVal = null;
                                    ToVal = null;
                                    FromVal = PresentationInstanceNode.GetPropertyValue("BaselineOffset");
                                    ToVal = curDesignInstance["Offset"];
                                    if ((FromVal != null) && (ToVal != null))
                                        ToVal.DoubleValue = FromVal.DoubleValue;

                                    FromVal = null;
                                    ToVal = null;
                                    FromVal = PresentationInstanceNode.GetPropertyValue("Physical_TopElevation");
                                    ToVal = curDesignInstance["Grate_Rim_Elevation"];
                                    if ((FromVal != null) && (ToVal != null))
                                        ToVal.DoubleValue = FromVal.DoubleValue;
                                }
                                #endregion

                                #region MapNodeDesign
                                try
                                {
                                    // The catch basin class is tried before the manhole class, and
                                    // whichever is found supplies all the conduit fields below.
                                    PresentationInstanceNode = InstanceList.First(x => x.ClassDefinition.Name == "CatchBasinElementManager_Presentation");
                                }
                                catch
                                {
                                    PresentationInstanceNode = null;
                                }
                                if (PresentationInstanceNode == null)
                                {
                                    try
                                    {
                                        PresentationInstanceNode = InstanceList.First(x => x.ClassDefinition.Name == "ManholeElementManager_Presentation");
                                    }
                                    catch
                                    {
                                        PresentationInstanceNode = null;
                                    }
                                }
                                if (PresentationInstanceNode != null)
                                {
                                    FromVal = null;
                                    ToVal = null;
                                    // Conduits 1 to 5 follow one pattern: the label copies as a
                                    // string, then size, invert and angle as doubles, each under
                                    // the same property name on both sides.
                                    FromVal = PresentationInstanceNode.GetPropertyValue("Conduit1Label");
                                    ToVal = curDesignInstance["Conduit1Label"];
                                    if ((FromVal != null) && (ToVal != null))
                                        ToVal.StringValue = FromVal.StringValue;

                                    FromVal = null;
                                    ToVal = null;
                                    FromVal = PresentationInstanceNode.GetPropertyValue("Conduit1Size");
                                    ToVal = curDesignInstance["Conduit1Size"];
                                    if ((FromVal != null) && (ToVal != null))
                                        ToVal.DoubleValue = FromVal.DoubleValue;

                                    FromVal = null;
                                    ToVal = null;
                                    FromVal = PresentationInstanceNode.GetPropertyValue("Conduit1Invert");
                                    ToVal = curDesignInstance["Conduit1Invert"];
                                    if ((FromVal != null) && (ToVal != null))
                                        ToVal.DoubleValue = FromVal.DoubleValue;

                                    FromVal = null;
                                    ToVal = null;
                                    FromVal = PresentationInstanceNode.GetPropertyValue("Conduit1Angle");
                                    ToVal = curDesignInstance["Conduit1Angle"];
                                    if ((FromVal != null) && (ToVal != null))
                                        ToVal.DoubleValue = FromVal.DoubleValue;






                                    FromVal = null;
                                    ToVal = null;
                                    FromVal = PresentationInstanceNode.GetPropertyValue("Conduit2Label");
                                    ToVal = curDesignInstance["Conduit2Label"];
                                    if ((FromVal != null) && (ToVal != null))
                                        ToVal.StringValue = FromVal.StringValue;

                                    FromVal = null;
                                    ToVal = null;
                                    FromVal = PresentationInstanceNode.GetPropertyValue("Conduit2Size");
                                    ToVal = curDesignInstance["Conduit2Size"];
                                    if ((FromVal != null) && (ToVal != null))
                                        ToVal.DoubleValue = FromVal.DoubleValue;

                                    FromVal = null;
                                    ToVal = null;
                                    FromVal = PresentationInstanceNode.GetPropertyValue("Conduit2Invert");
                                    ToVal = curDesignInstance["Conduit2Invert"];
                                    if ((FromVal != null) && (ToVal != null))
                                        ToVal.DoubleValue = FromVal.DoubleValue;

                                    FromVal = null;
                                    ToVal = null;
                                    FromVal = PresentationInstanceNode.GetPropertyValue("Conduit2Angle");
                                    ToVal = curDesignInstance["Conduit2Angle"];
                                    if ((FromVal != null) && (ToVal != null))
                                        ToVal.DoubleValue = FromVal.DoubleValue;





                                    FromVal = null;
                                    ToVal = null;
                                    FromVal = PresentationInstanceNode.GetPropertyValue("Conduit3Label");
                                    ToVal = curDesignInstance["Conduit3Label"];
                                    if ((FromVal != null) && (ToVal != null))
                                        ToVal.StringValue = FromVal.StringValue;

                                    FromVal = null;
                                    ToVal = null;
                                    FromVal = PresentationInstanceNode.GetPropertyValue("Conduit3Size");
                                    ToVal = curDesignInstance["Conduit3Size"];
                                    if ((FromVal != null) && (ToVal != null))
                                        ToVal.DoubleValue = FromVal.DoubleValue;

                                    FromVal = null;
                                    ToVal = null;
                                    FromVal = PresentationInstanceNode.GetPropertyValue("Conduit3Invert");
                                    ToVal = curDesignInstance["Conduit3Invert"];
                                    if ((FromVal != null) && (ToVal != null))
                                        ToVal.DoubleValue = FromVal.DoubleValue;

                                    FromVal = null;
                                    ToVal = null;
                                    FromVal = PresentationInstanceNode.GetPropertyValue("Conduit3Angle");
                                    ToVal = curDesignInstance["Conduit3Angle"];
                                    if ((FromVal != null) && (ToVal != null))
                                        ToVal.DoubleValue = FromVal.DoubleValue;






                                    FromVal = null;
                                    ToVal = null;
                                    FromVal = PresentationInstanceNode.GetPropertyValue("Conduit4Label");
                                    ToVal = curDesignInstance["Conduit4Label"];
                                    if ((FromVal != null) && (ToVal != null))
                                        ToVal.StringValue = FromVal.StringValue;

                                    FromVal = null;
                                    ToVal = null;
                                    FromVal = PresentationInstanceNode.GetPropertyValue("Conduit4Size");
                                    ToVal = curDesignInstance["Conduit4Size"];
                                    if ((FromVal != null) && (ToVal != null))
                                        ToVal.DoubleValue = FromVal.DoubleValue;

                                    FromVal = null;
                                    ToVal = null;
                                    FromVal = PresentationInstanceNode.GetPropertyValue("Conduit4Invert");
                                    ToVal = curDesignInstance["Conduit4Invert"];
                                    if ((FromVal != null) && (ToVal != null))
                                        ToVal.DoubleValue = FromVal.DoubleValue;

                                    FromVal = null;
                                    ToVal = null;
                                    FromVal = PresentationInstanceNode.GetPropertyValue("Conduit4Angle");
                                    ToVal = curDesignInstance["Conduit4Angle"];
                                    if ((FromVal != null) && (ToVal != null))
                                        ToVal.DoubleValue = FromVal.DoubleValue;





                                    FromVal = null;
                                    ToVal = null;
                                    FromVal = PresentationInstanceNode.GetPropertyValue("Conduit5Label");
                                    ToVal = curDesignInstance["Conduit5Label"];
                                    if ((FromVal != null) && (ToVal != null))
                                        ToVal.StringValue = FromVal.StringValue;

                                    FromVal = null;
                                    ToVal = null;
                                    FromVal = PresentationInstanceNode.GetPropertyValue("Conduit5Size");
                                    ToVal = curDesignInstance["Conduit5Size"];
                                    if ((FromVal != null) && (ToVal != null))
                                        ToVal.DoubleValue = FromVal.DoubleValue;

                                    FromVal = null;
                                    ToVal = null;
                                    FromVal = PresentationInstanceNode.GetPropertyValue("Conduit5Invert");
                                    ToVal = curDesignInstance["Conduit5Invert"];
                                    if ((FromVal != null) && (ToVal != null))
                                        ToVal.DoubleValue = FromVal.DoubleValue;

                                    FromVal = null;
                                    ToVal = null;
                                    FromVal = PresentationInstanceNode.GetPropertyValue("Conduit5Angle");
                                    ToVal = curDesignInstance["Conduit5Angle"];
                                    if ((FromVal != null) && (ToVal != null))
                                        ToVal.DoubleValue = FromVal.DoubleValue;



                                    FromVal = null;
                                    ToVal = null;
                                    // Outgoing fields map to differently named targets:
                                    // OutgoingLabel goes to OutgoingConduitLabel, and likewise for
                                    // size, invert and angle.
                                    FromVal = PresentationInstanceNode.GetPropertyValue("OutgoingLabel");
                                    ToVal = curDesignInstance["OutgoingConduitLabel"];
                                    if ((FromVal != null) && (ToVal != null))
                                        ToVal.StringValue = FromVal.StringValue;

                                    FromVal = null;
                                    ToVal = null;
                                    FromVal = PresentationInstanceNode.GetPropertyValue("OutgoingSize");
                                    ToVal = curDesignInstance["OutgoingConduitSize"];
                                    if ((FromVal != null) && (ToVal != null))
                                        ToVal.DoubleValue = FromVal.DoubleValue;

                                    FromVal = null;
                                    ToVal = null;
                                    FromVal = PresentationInstanceNode.GetPropertyValue("OutgoingInvert");
                                    ToVal = curDesignInstance["OutgoingConduitInvert"];
                                    if ((FromVal != null) && (ToVal != null))
                                        ToVal.DoubleValue = FromVal.DoubleValue;

                                    FromVal = null;
                                    ToVal = null;
                                    FromVal = PresentationInstanceNode.GetPropertyValue("OutgoingAngle");
                                    ToVal = curDesignInstance["OutgoingConduitAngle"];
                                    if ((FromVal != null) && (ToVal != null))
                                        ToVal.DoubleValue = FromVal.DoubleValue;

                                }
                                #endregion

                            }
                        }
                        else if (curDesignInstance.ClassDefinition.DisplayLabel == "SOLRIMEX_UtilityConduit")
                        {
                            if (FeauureElements.Exists(x => x.elem.Description == curDesignInstance.Element.Description))
                            {
                                FeatureElement fi = FeauureElements.Find(x => x.elem.Description == curDesignInstance.Element.Description);

                                DgnECInstanceCollection InstanceList = DgnECManager.Manager.GetElementProperties(fi.elem, ECQueryProcessFlags.SearchAllClasses);


                                IDgnECInstance PresentationInstanceConduit = null;
                                IECPropertyValue FromVal = null;
                                IECPropertyValue ToVal = null;
                                


                                #region MapNodeDesign
                                try
                                {
                                    // Utility conduits read only the link presentation class,
                                    // since no storm or wastewater segment data apply to them.
                                    PresentationInstanceConduit = InstanceList.First(x => x.ClassDefinition.Name == "CLASS_SU_Link_Presentation");
                                }
                                catch
                                {
                                    PresentationInstanceConduit = null;
                                }
                                if (PresentationInstanceConduit != null)
                                {
                                    FromVal = null;
                                    ToVal = null;
                                    // The diameter is multiplied by 39.37 before it is written to
                                    // Size: a source value of 0.5 becomes 19.685.
                                    FromVal = PresentationInstanceConduit.GetPropertyValue("PROP_SU_Diameter");
                                    ToVal = curDesignInstance["Size"];
                                    if ((FromVal != null) && (ToVal != null))
                                        ToVal.DoubleValue = FromVal.DoubleValue * 39.37;
                                }
                                #endregion

                            }
                        }
                        // Runs for every instance in the civil models, including ones with no
                        // matching element or an unrecognised label, whose values stay as they
                        // were.
                        curDesignInstance.WriteChanges();
                    }


                }
                catch (Exception e)
                {

                }
            }
        }
        /// <summary>
        /// Returns the item type library with the given library name, from the active file if
        /// present. Otherwise it uses the first DGN library in the CellLib iteration that holds it,
        /// and returns null when none does.
        /// </summary>
        private ItemTypeLibrary GetItemTypeLibrary(string itemTypeName)
        {
            DgnFile file = Session.Instance.GetActiveDgnFile();
            // The active file is checked first, so a library defined there takes precedence over
            // one of the same name in a DGN library.
            var libraries = ItemTypeLibrary.FindByName(itemTypeName, file);
            if (libraries != null)
            {
                return libraries;
            }
            else
            {
                // Only DGN libraries selected as CellLib are searched, in the iterator's order,
                // and the search stops at the first hit.
                DgnLibIterator libIterator = new DgnLibIterator(DgnLibSelector.CellLib);
                foreach (DgnFile iteratorlibrary in libIterator)
                {
                    libraries = ItemTypeLibrary.FindByName(itemTypeName, iteratorlibrary);
                    if (libraries != null)
                    {
                        return libraries;
                    }
                }
            }
            return null;
        }
    }
}
