/*
 * Fills calculated fields on item type instances attached to geometry-model elements by reading
 * properties from each element's own EC presentation instances, converting units where the source
 * declares one. setCalcProps makes two passes over one instance list. The first fills
 * storm/sanitary conduit items: name, length, size, slope, end node IDs, elevations and names. The
 * second fills storm/sanitary node items and utility conduit sizes; node items take baseline,
 * station and offset data, plus data for five incoming conduits and one outgoing conduit, and then
 * build connected-pipe summaries. Node items read conduit data back from the conduit items on
 * linked elements, so the conduit pass has to finish first.
 */
using Bentley.CifNET.Formatting;
using Bentley.CifNET.GeometryModel.SDK;
using Bentley.CifNET.LinearGeometry;
using Bentley.DgnPlatformNET.DgnEC;
using Bentley.ECObjects.Instance;
using Bentley.MstnPlatformNET;
using GaldaTo.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GaldaTo
{
    public partial class Methods
    {
        /// <summary>
        /// Works only on lists gathered once at the start: item instances, features, alignments and
        /// node points. Both passes and every cross-lookup between them use these same snapshots:
        /// link instances by description, node points by description and alignments by name. Every
        /// field follows the same pattern. The code reads the source EC property and fetches the
        /// target item property by name, each inside its own try. It writes only when both exist
        /// and the target is not read-only, and it swallows any failed write, so that field keeps
        /// its old value.
        /// </summary>
        public static void setCalcProps(bool multiplySlope)
        {
            // One manager serves both passes. For each matched feature element it fetches that
            // element's EC instances, with the same query flags every time.
            DgnECManager ecManager = DgnECManager.Manager;
            // Both passes iterate this list. The node pass also searches it to find the conduit
            // item instance of a linked element through that element's description.
            List<DUItemTypeInstance> allInstances = GetDUItemTypeInstances();
            // Features are paired with instances by equal ElemDesc text. An instance with no
            // matching feature is still saved with WriteChanges, but nothing is filled on it.
            List<DUFeature> allDUFeatures = GetDUFeatures();
            // Searched by name when a node's station/offset reference names an alignment. If two
            // alignments share a name, the first in the list is used.
            List<Alignment> allAlignments = GetAlignments();
            // Node points supply the plan coordinates used to compute station and offset. They are
            // matched to node instances by element description.
            List<PointEntity2d> allNodes = GetNodePoints();
            // Read once from the active model and passed to FormatForDisplay.Distance. The offset
            // is then rounded to the same precision the model shows.
            int precision = GetModelPrecision(Session.Instance.GetActiveDgnModel());
            foreach (var curDUFeature in allDUFeatures)
            {
            }
            // Conduit pass. It runs to completion, and calls WriteChanges per instance, before the
            // node pass begins. Values written to conduit items here, such as Size, are therefore
            // already saved when node items read them from linked elements.
            foreach (DUItemTypeInstance curITInstance in allInstances)
            {
                // Only instances flagged as geometry-model instances are filled. Others are
                // skipped without calling WriteChanges.
                if (!curITInstance.isGeometryModelInstance)
                    continue;
                // Scratch variables reused for every field: curProperty holds the source EC value
                // and curPropertyItem the target item property. Most field blocks reset both to
                // null first, so a value fetched for one field is not carried into the next.
                Bentley.ECObjects.Instance.IECPropertyValue curProperty = null;
                Bentley.ECObjects.Instance.IECPropertyValue curPropertyItem = null;
                Bentley.DgnPlatformNET.DgnEC.IDgnECInstance curECInstance = null;
                // An instance without item type values has nothing to fill or save, so it is
                // skipped before any WriteChanges call.
                if (curITInstance.ItemtypeValues == null)
                    continue;
                // Without a feature of the same ElemDesc there is no element to read from. The
                // item is still saved before the loop moves on.
                if (!allDUFeatures.Exists(x => x.ElemDesc == curITInstance.ElemDesc))
                {
                    curITInstance.ItemtypeValues.WriteChanges();
                    continue;
                }
                // Find returns the first feature whose ElemDesc matches. If descriptions repeat,
                // only the first feature's element supplies values.
                DUFeature curDUFeature = allDUFeatures.Find(x => x.ElemDesc == curITInstance.ElemDesc);
                // Collects the EC instances on the feature's element. Each block below picks one
                // instance out of this collection by its class name.
                Bentley.DgnPlatformNET.DgnEC.DgnECInstanceCollection elCollection = ecManager.GetElementProperties(curDUFeature.elem, Bentley.DgnPlatformNET.DgnEC.ECQueryProcessFlags.CatRelECClassWithCurve | Bentley.DgnPlatformNET.DgnEC.ECQueryProcessFlags.SkipDefaultInstanceContent);
                /////////////
                //StormSanConduit
                /////////////
                if (curITInstance.ItemtypeValues.ClassDefinition.DisplayLabel == "SOLRIMEX_StormSanConduit")
                {
                    // First throws when no instance in the collection has the wanted class name,
                    // and the catch turns that into null.
                    try
                    {
                        // Both sides are uppercased, so this class name matches regardless of
                        // case. The segment, link and node lookups further down compare names
                        // exactly.
                        curECInstance = elCollection.First(x => x.ClassDefinition.Name.ToUpper() == "ConduitElementManager_Presentation".ToUpper());
                    }
                    catch
                    {
                        curECInstance = null;
                    }
                    // Name, length, size and slope all come from this conduit manager instance.
                    // Without it those four fields stay as they are. Segment and link data below
                    // are looked up separately and can still be filled.
                    if (curECInstance != null)
                    {
                        /////
                        //FeatureName
                        /////
                        curProperty = null;
                        curPropertyItem = null;
                        try
                        {
                            // Label is copied unchanged as text into FeatureName.
                            curProperty = curECInstance.GetPropertyValue("Label");
                        }
                        catch
                        {
                            curProperty = null;
                        }
                        try
                        {
                            // Item properties are fetched by name from the item's class. If the
                            // class lacks the name and the indexer throws, the catch yields null
                            // and the field is skipped.
                            curPropertyItem = curITInstance.ItemtypeValues["FeatureName"];
                        }
                        catch
                        {
                            curPropertyItem = null;
                        }
                        // A write needs both a source value and a target item. Then the target
                        // must also be writable, checked on the next line.
                        if (curProperty != null && curPropertyItem != null)
                        {
                            if (!curPropertyItem.IsReadOnly)
                            {
                                try
                                {
                                    // A failed string assignment is swallowed, leaving FeatureName
                                    // with its previous text.
                                    curPropertyItem.StringValue = curProperty.StringValue;
                                }
                                catch
                                {
                                }
                            }
                        }
                        /////
                        //NodetoNodeLength
                        /////
                        curProperty = null;
                        // Both scratch variables are cleared here, so a missing length property
                        // cannot reuse the Label value fetched above.
                        curPropertyItem = null;
                        try
                        {
                            // Link length in whatever unit the source property declares. That unit
                            // is not part of the value and is read from the property definition
                            // below.
                            curProperty = curECInstance.GetPropertyValue("DerivedLinkResults_UnifiedLength");
                        }
                        catch
                        {
                            curProperty = null;
                        }
                        try
                        {
                            curPropertyItem = curITInstance.ItemtypeValues["NodeToNodeLength"];
                        }
                        catch
                        {
                            curPropertyItem = null;
                        }
                        if (curProperty != null && curPropertyItem != null)
                        {
                            if (!curPropertyItem.IsReadOnly)
                            {
                                // The unit lives in the HaestadUnitSpecification custom attribute
                                // on the property definition, matched here ignoring case. If that
                                // attribute or its HaestadUnit value is absent, no length is
                                // written.
                                var propCustomAttrContainer = curProperty.Property.GetLocalPrimaryCustomAttributes();
                                var CustomPropAttribute = propCustomAttrContainer.FirstOrDefault(x => x.ClassDefinition.Name.ToUpper() == "HaestadUnitSpecification".ToUpper());
                                if (CustomPropAttribute != null)
                                {
                                    // HaestadUnit holds the unit name as text, and it is handed to
                                    // convertLengthNum as the source unit.
                                    var curCustomProp = CustomPropAttribute.GetPropertyValue("HaestadUnit");
                                    if (curCustomProp != null)
                                    {
                                        try
                                        {
                                            // convertLengthNum turns the raw number from the
                                            // declared unit into feet. The result is rounded to 2
                                            // decimals, so a converted 152.3456 ft is stored as
                                            // 152.35. Math.Round rounds exact halves to the even
                                            // neighbour by default.
                                            double newLength = convertLengthNum(curProperty.DoubleValue, curCustomProp.StringValue, "feet");
                                            newLength = Math.Round(newLength, 2);
                                            curPropertyItem.DoubleValue = newLength;
                                        }
                                        catch
                                        {
                                        }
                                    }
                                }

                            }
                        }
                        /////
                        //Size
                        /////
                        curProperty = null;
                        // Both scratch variables are reset before the size logic. This matters
                        // because the diameter branch reuses curProperty for a different property.
                        curPropertyItem = null;
                        // shape starts empty. When ConduitShape is absent or unreadable, neither
                        // size branch matches and Size keeps its old value.
                        string shape = "";
                        try
                        {
                            // The shape is compared as text below: "2" selects the diameter branch
                            // and "5" the rise-by-span branch. Any other value writes no Size.
                            curProperty = curECInstance.GetPropertyValue("ConduitShape");
                        }
                        catch
                        {
                            curProperty = null;
                        }
                        // This unbraced if/else wraps a try/catch. The else branch runs only when
                        // the property itself is null, and a failed StringValue read also leaves
                        // shape empty.
                        if (curProperty != null)
                            try
                            {
                                shape = curProperty.StringValue;
                            }
                            catch
                            {
                            }
                        else
                            shape = "";
                        //Diameter
                        if (shape == "2")
                        {
                            try
                            {
                                // curProperty now holds ConduitDiameter in place of the shape
                                // value. If the diameter is absent, the null check below skips the
                                // write.
                                curProperty = curECInstance.GetPropertyValue("ConduitDiameter");
                            }
                            catch
                            {
                                curProperty = null;
                            }
                            try
                            {
                                // The same Size item is the target for both the diameter and the
                                // rise-by-span branches. Only one branch runs per conduit.
                                curPropertyItem = curITInstance.ItemtypeValues["Size"];
                            }
                            catch
                            {
                                curPropertyItem = null;
                            }
                            if (curProperty != null && curPropertyItem != null)
                            {
                                if (!curPropertyItem.IsReadOnly)
                                {
                                    // The diameter's own unit attribute is looked up, with the
                                    // same case-insensitive name match as for length.
                                    var propCustomAttrContainer = curProperty.Property.GetLocalPrimaryCustomAttributes();
                                    var CustomPropAttribute = propCustomAttrContainer.FirstOrDefault(x => x.ClassDefinition.Name.ToUpper() == "HaestadUnitSpecification".ToUpper());
                                    if (CustomPropAttribute != null)
                                    {
                                        var curCustomProp = CustomPropAttribute.GetPropertyValue("HaestadUnit");
                                        if (curCustomProp != null)
                                            try
                                            {
                                                // The diameter is converted to inches and rounded to
                                                // whole inches before the inch mark is appended. A
                                                // value converting to 23.62 in is stored as 24".
                                                // Because of round-half-to-even, exactly 18.5 in
                                                // would give 18".
                                                double newLength = convertLengthNum(curProperty.DoubleValue, curCustomProp.StringValue, "inches");
                                                //round to nearst inches
                                                string roundedText = Math.Round(newLength, 0).ToString() + "\"";
                                                curPropertyItem.StringValue = roundedText;
                                            }
                                            catch
                                            {
                                            }
                                    }
                                }
                            }
                        }
                        //Rise x Span
                        else if (shape == "5")
                        {
                            // span holds the second dimension while curProperty holds the rise.
                            // Both must be read before the combined text can be built.
                            Bentley.ECObjects.Instance.IECPropertyValue span = null;
                            try
                            {
                                curProperty = curECInstance.GetPropertyValue("ConduitRise");
                            }
                            catch
                            {
                                curProperty = null;
                            }
                            try
                            {
                                span = curECInstance.GetPropertyValue("ConduitSpan");
                            }
                            catch
                            {
                                curProperty = null;
                            }
                            try
                            {
                                curPropertyItem = curITInstance.ItemtypeValues["Size"];
                            }
                            catch
                            {
                                curPropertyItem = null;
                            }
                            // Rise, span and the Size item must all be present, otherwise Size
                            // keeps its old value.
                            if (curProperty != null && span != null && curPropertyItem != null)
                            {
                                if (!curPropertyItem.IsReadOnly)
                                {
                                    // Each half starts empty and is filled only when its unit
                                    // attribute is found and its conversion succeeds. A half that
                                    // fails leaves its side of the x blank, so the text can read
                                    // 36"x.
                                    string fnlString = "";
                                    string fnlString2 = "";
                                    // The rise's unit comes from the rise property's own
                                    // definition, matched ignoring case.
                                    var propCustomAttrContainer = curProperty.Property.GetLocalPrimaryCustomAttributes();
                                    var CustomPropAttribute = propCustomAttrContainer.FirstOrDefault(x => x.ClassDefinition.Name.ToUpper() == "HaestadUnitSpecification".ToUpper());
                                    if (CustomPropAttribute != null)
                                    {
                                        var curCustomPropInstance = CustomPropAttribute.GetPropertyValue("HaestadUnit");
                                        if (curCustomPropInstance != null)
                                        {
                                            try
                                            {
                                                // The rise is converted to inches and rounded to
                                                // whole inches, the same way as in the diameter
                                                // branch.
                                                double newLength = convertLengthNum(curProperty.DoubleValue, curCustomPropInstance.StringValue, "inches");
                                                //round to nearst inches
                                                fnlString = Math.Round(newLength, 0).ToString() + "\"";
                                            }
                                            catch
                                            {
                                            }
                                        }

                                    }
                                    /////
                                    //Span
                                    /////
                                    propCustomAttrContainer = span.Property.GetLocalPrimaryCustomAttributes();
                                    CustomPropAttribute = propCustomAttrContainer.FirstOrDefault(x => x.ClassDefinition.Name.ToUpper() == "HaestadUnitSpecification".ToUpper());
                                    if (CustomPropAttribute != null)
                                    {
                                        var curCustomPropInstance = CustomPropAttribute.GetPropertyValue("HaestadUnit");
                                        if (curCustomPropInstance != null)
                                        {
                                            try
                                            {
                                                // The span is converted and rounded the same way. A
                                                // rise of 36 in with a span of 58.4 in gives the
                                                // text 36"x58".
                                                double newLength = convertLengthNum(span.DoubleValue, curCustomPropInstance.StringValue, "inches");
                                                //round to nearst inches
                                                fnlString2 = Math.Round(newLength, 0).ToString() + "\"";
                                            }
                                            catch
                                            {
                                            }
                                        }

                                    }
                                    try
                                    {
                                        // Written whenever the three values exist, even if neither
                                        // conversion succeeded. In that case the stored text is
                                        // just x.
                                        curPropertyItem.StringValue = fnlString + "x" + fnlString2;
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                        }
                        /////
                        //NodetoNodeSlope
                        /////
                        curProperty = null;
                        // Cleared so that a missing slope property cannot reuse the rise or
                        // diameter value.
                        curPropertyItem = null;
                        try
                        {
                            // The slope source has its own unit attribute, and convertSlopeNum
                            // converts it rather than convertLengthNum.
                            curProperty = curECInstance.GetPropertyValue("DerivedLinkResults_Slope");
                        }
                        catch
                        {
                            curProperty = null;
                        }
                        try
                        {
                            curPropertyItem = curITInstance.ItemtypeValues["NodeToNodeSlope"];
                        }
                        catch
                        {
                            curPropertyItem = null;
                        }
                        if (curProperty != null && curPropertyItem != null)
                        {
                            if (!curPropertyItem.IsReadOnly)
                            {
                                var propCustomAttrContainer = curProperty.Property.GetLocalPrimaryCustomAttributes();
                                var CustomPropAttribute = propCustomAttrContainer.FirstOrDefault(x => x.ClassDefinition.Name.ToUpper() == "HaestadUnitSpecification".ToUpper());
                                if (CustomPropAttribute != null)
                                {
                                    var curCustomProp = CustomPropAttribute.GetPropertyValue("HaestadUnit");
                                    if (curCustomProp != null)
                                        try
                                        {
                                            // Converted into percentSlope and rounded to 2
                                            // decimals, so a converted 0.876 is stored as 0.88.
                                            double newSlopes = convertSlopeNum(curProperty.DoubleValue, curCustomProp.StringValue, "percentSlope");
                                            newSlopes = Math.Round(newSlopes, 2);
                                            curPropertyItem.DoubleValue = newSlopes;
                                        }
                                        catch
                                        {
                                        }
                                }
                            }
                        }
                    }
                    /////
                    //Element Information
                    /////
                    try
                    {
                        // Segment data comes from the storm water segment instance, with exact and
                        // case-sensitive class-name matching.
                        curECInstance = elCollection.First(x => x.ClassDefinition.Name == "StormWaterSegment_Presentation");
                    }
                    catch
                    {
                        curECInstance = null;
                    }
                    // The waste water segment is tried only when no storm water segment was found,
                    // so the storm class wins if both are present.
                    if (curECInstance == null)
                    {
                        try
                        {
                            curECInstance = elCollection.First(x => x.ClassDefinition.Name == "WasteWaterSegment_Presentation");
                        }
                        catch
                        {
                            curECInstance = null;
                        }
                    }

                    // Without either segment instance, node IDs and end elevations keep their old
                    // values.
                    if (curECInstance != null)
                    {
                        /////
                        //StartNodeID
                        //Physical_UpstreamInvert
                        /////
                        curProperty = null;
                        curPropertyItem = null;
                        try
                        {
                            // The start node ID is an integer and is copied unchanged through
                            // IntValue.
                            curProperty = curECInstance.GetPropertyValue("HMITopologyStartNodeID");
                        }
                        catch
                        {
                            curProperty = null;
                        }
                        try
                        {
                            curPropertyItem = curITInstance.ItemtypeValues["StartNodeID"];
                        }
                        catch
                        {
                            curPropertyItem = null;
                        }
                        if (curProperty != null && curPropertyItem != null)
                        {
                            if (!curPropertyItem.IsReadOnly)
                            {
                                try
                                {
                                    // A failed integer assignment is swallowed, leaving
                                    // StartNodeID unchanged.
                                    curPropertyItem.IntValue = curProperty.IntValue;
                                }
                                catch
                                {
                                }
                            }
                        }
                        curProperty = null;
                        curPropertyItem = null;
                        try
                        {
                            // The upstream invert is stored in StartElevation. It is converted to
                            // feet and rounded to 2 decimals like the length.
                            curProperty = curECInstance.GetPropertyValue("Physical_UpstreamInvert");
                        }
                        catch
                        {
                            curProperty = null;
                        }
                        try
                        {
                            curPropertyItem = curITInstance.ItemtypeValues["StartElevation"];
                        }
                        catch
                        {
                            curPropertyItem = null;
                        }
                        if (curProperty != null && curPropertyItem != null)
                        {
                            if (!curPropertyItem.IsReadOnly)
                            {
                                var propCustomAttrContainer = curProperty.Property.GetLocalPrimaryCustomAttributes();
                                // The unit attribute's class name must match exactly here, unlike
                                // the uppercased comparison in the conduit manager block.
                                var CustomPropAttribute = propCustomAttrContainer.FirstOrDefault(x => x.ClassDefinition.Name == "HaestadUnitSpecification");
                                if (CustomPropAttribute != null)
                                {
                                    var curCustomProp = CustomPropAttribute.GetPropertyValue("HaestadUnit");
                                    if (curCustomProp != null)
                                    {
                                        try
                                        {
                                            // For example, a value converting to 101.2381 ft is
                                            // stored as 101.24.
                                            double newElevation = convertLengthNum(curProperty.DoubleValue, curCustomProp.StringValue, "feet");
                                            newElevation = Math.Round(newElevation, 2);
                                            curPropertyItem.DoubleValue = newElevation;
                                        }
                                        catch
                                        {
                                        }
                                    }
                                }
                            }
                        }
                        /////
                        //StopNodeID
                        //Physical_DownstreamInvert
                        /////
                        curProperty = null;
                        curPropertyItem = null;
                        try
                        {
                            // Stop node counterpart of the start node ID, copied as an integer.
                            curProperty = curECInstance.GetPropertyValue("HMITopologyStopNodeID");
                        }
                        catch
                        {
                            curProperty = null;
                        }
                        try
                        {
                            curPropertyItem = curITInstance.ItemtypeValues["StopNodeID"];
                        }
                        catch
                        {
                            curPropertyItem = null;
                        }
                        if (curProperty != null && curPropertyItem != null)
                        {
                            if (!curPropertyItem.IsReadOnly)
                            {
                                try
                                {
                                    // The assignment is wrapped the same way, so a failure leaves
                                    // StopNodeID as it was.
                                    curPropertyItem.IntValue = curProperty.IntValue;
                                }
                                catch
                                {
                                }
                            }
                        }
                        curProperty = null;
                        curPropertyItem = null;
                        try
                        {
                            // The downstream invert goes to StopElevation.
                            curProperty = curECInstance.GetPropertyValue("Physical_DownstreamInvert");
                        }
                        catch
                        {
                            curProperty = null;
                        }
                        try
                        {
                            curPropertyItem = curITInstance.ItemtypeValues["StopElevation"];
                        }
                        catch
                        {
                            curPropertyItem = null;
                        }
                        if (curProperty != null && curPropertyItem != null)
                        {
                            if (!curPropertyItem.IsReadOnly)
                            {
                                var propCustomAttrContainer = curProperty.Property.GetLocalPrimaryCustomAttributes();
                                var CustomPropAttribute = propCustomAttrContainer.FirstOrDefault(x => x.ClassDefinition.Name == "HaestadUnitSpecification");
                                if (CustomPropAttribute != null)
                                {
                                    var curCustomProp = CustomPropAttribute.GetPropertyValue("HaestadUnit");
                                    if (curCustomProp != null)
                                    {
                                        try
                                        {
                                            // Same conversion and rounding as the upstream side,
                                            // so a converted 98.7681 ft is stored as 98.77.
                                            double newElevation = convertLengthNum(curProperty.DoubleValue, curCustomProp.StringValue, "feet");
                                            newElevation = Math.Round(newElevation, 2);
                                            curPropertyItem.DoubleValue = newElevation;
                                        }
                                        catch
                                        {
                                        }
                                    }
                                }
                            }
                        }
                    }
                    /////
                    //Element Information
                    /////
                    try
                    {
                        // The link presentation instance supplies node names. It is looked up
                        // whether or not a segment instance was found, so names can be filled even
                        // when the IDs are not.
                        curECInstance = elCollection.First(x => x.ClassDefinition.Name == "CLASS_SU_Link_Presentation");
                    }
                    catch
                    {
                        curECInstance = null;
                    }
                    if (curECInstance != null)
                    {
                        /////
                        //StartNodeName
                        /////
                        curProperty = null;
                        curPropertyItem = null;
                        try
                        {
                            // The start node name is copied as text to StartNodeName.
                            curProperty = curECInstance.GetPropertyValue("PROP_SU_StartNode");
                        }
                        catch
                        {
                            curProperty = null;
                        }
                        try
                        {
                            curPropertyItem = curITInstance.ItemtypeValues["StartNodeName"];
                        }
                        catch
                        {
                            curPropertyItem = null;
                        }
                        if (curProperty != null && curPropertyItem != null)
                        {
                            if (!curPropertyItem.IsReadOnly)
                            {
                                try
                                {
                                    curPropertyItem.StringValue = curProperty.StringValue;
                                }
                                catch
                                {
                                }
                            }
                        }
                        /////
                        //StopNodeName
                        /////
                        curProperty = null;
                        curPropertyItem = null;
                        try
                        {
                            // The stop node name is copied as text to StopNodeName.
                            curProperty = curECInstance.GetPropertyValue("PROP_SU_StopNode");
                        }
                        catch
                        {
                            curProperty = null;
                        }
                        try
                        {
                            curPropertyItem = curITInstance.ItemtypeValues["StopNodeName"];
                        }
                        catch
                        {
                            curPropertyItem = null;
                        }
                        if (curProperty != null && curPropertyItem != null)
                        {
                            if (!curPropertyItem.IsReadOnly)
                            {
                                try
                                {
                                    curPropertyItem.StringValue = curProperty.StringValue;
                                }
                                catch
                                {
                                }
                            }
                        }
                    }
                }
                // Saves everything set in this iteration. It runs for every instance that passed
                // the filters at the top, so non-conduit items are saved here too, without edits.
                curITInstance.ItemtypeValues.WriteChanges();
            }
            // Node and utility conduit pass. It uses the same filters and element lookup as the
            // conduit pass. Node items read linked conduit items that the first pass has already
            // saved. They also read back their own conduit fields set earlier in the same
            // iteration to build the connected-pipes text.
            foreach (DUItemTypeInstance curITInstance in allInstances)
            {
                // Non-geometry-model instances are skipped here too.
                if (!curITInstance.isGeometryModelInstance)
                    continue;
                Bentley.ECObjects.Instance.IECPropertyValue curProperty = null;
                Bentley.ECObjects.Instance.IECPropertyValue curPropertyItem = null;
                Bentley.DgnPlatformNET.DgnEC.IDgnECInstance curECInstance = null;
                // Instances without item values are again skipped unsaved.
                if (curITInstance.ItemtypeValues == null)
                    continue;
                // Unmatched instances are saved and skipped, which gives them a second
                // WriteChanges call after the one in the first pass.
                if (!allDUFeatures.Exists(x => x.ElemDesc == curITInstance.ElemDesc))
                {
                    curITInstance.ItemtypeValues.WriteChanges();
                    continue;
                }
                // Again the first feature with an equal ElemDesc supplies the element.
                DUFeature curDUFeature = allDUFeatures.Find(x => x.ElemDesc == curITInstance.ElemDesc);
                // Fetched again for this pass with the same flags, so this pass reads the
                // element's EC data as it stands now.
                Bentley.DgnPlatformNET.DgnEC.DgnECInstanceCollection elCollection = ecManager.GetElementProperties(curDUFeature.elem, Bentley.DgnPlatformNET.DgnEC.ECQueryProcessFlags.CatRelECClassWithCurve | Bentley.DgnPlatformNET.DgnEC.ECQueryProcessFlags.SkipDefaultInstanceContent);
                /////
                //StormSanNode
                /////
                if (curITInstance.ItemtypeValues.ClassDefinition.DisplayLabel == "SOLRIMEX_StormSanNode")
                {
                    /////
                    //Element Information
                    /////
                    try
                    {
                        // The node presentation instance supplies the station/offset reference.
                        // Baseline, station, offset and side all depend on it.
                        curECInstance = elCollection.First(x => x.ClassDefinition.Name == "Node_Presentation");
                    }
                    catch
                    {
                        curECInstance = null;
                    }
                    if (curECInstance != null)
                    {
                        /////
                        //Baseline Selections 
                        /////
                        //BaseLine
                        curProperty = null;
                        curPropertyItem = null;
                        try
                        {
                            // ActiveStationOffsetReference is used as an alignment name. It is
                            // copied to BaselineName and stays in curProperty for the station
                            // lookup below.
                            curProperty = curECInstance.GetPropertyValue("ActiveStationOffsetReference");
                        }
                        catch
                        {
                            curProperty = null;
                        }
                        try
                        {
                            curPropertyItem = curITInstance.ItemtypeValues["BaselineName"];
                        }
                        catch
                        {
                            curPropertyItem = null;
                        }
                        if (curProperty != null && curPropertyItem != null)
                        {
                            if (!curPropertyItem.IsReadOnly)
                            {
                                try
                                {
                                    curPropertyItem.StringValue = curProperty.StringValue;
                                }
                                catch
                                {
                                }
                            }
                        }
                        //Stations
                        curPropertyItem = null;
                        try
                        {
                            curPropertyItem = curITInstance.ItemtypeValues["Station"];
                        }
                        catch
                        {
                            curPropertyItem = null;
                        }
                        // Station, Offset, AbsOffset and OffsetSide all sit inside this check.
                        // When the Station item is absent, none of the four is written, even if
                        // the other three items exist.
                        if (curProperty != null && curPropertyItem != null)
                        {
                            // The reference text must equal an alignment name exactly. If nothing
                            // matches, all four station and offset fields keep their old values.
                            if (allAlignments.Exists(x => x.Name == curProperty.StringValue))
                            {
                                var curAlignment = allAlignments.First(x => x.Name == curProperty.StringValue);
                                // The node point whose element description equals this instance's
                                // ElemDesc provides the coordinates. Without one, nothing further
                                // is computed.
                                if (allNodes.Exists(x => x.Element.Description == curITInstance.ElemDesc))
                                {
                                    var curnode = allNodes.Find(x => x.Element.Description == curITInstance.ElemDesc);
                                    // Only X and Y are set, so Z stays 0 and station and offset
                                    // are found in plan.
                                    var curPoint = new Bentley.GeometryNET.DPoint3d();
                                    // Node coordinates are stored in UORs and converted to meters
                                    // before they are used against the alignment.
                                    curPoint.X = ConvertUORToMeter(curnode.Coordinates.X);
                                    curPoint.Y = ConvertUORToMeter(curnode.Coordinates.Y);
                                    // GetStation returns the station already formatted as text,
                                    // and that text is written to Station unchanged.
                                    string curStation = GetStation(curAlignment, curPoint);
                                    if (curPropertyItem != null)
                                    {
                                        if (!curPropertyItem.IsReadOnly)
                                        {
                                            try
                                            {
                                                curPropertyItem.StringValue = curStation;
                                            }
                                            catch
                                            {
                                            }
                                        }
                                    }
                                    try
                                    {
                                        // curPropertyItem is reused for Offset. If the Offset item
                                        // is absent, the offset is still computed, because
                                        // AbsOffset and OffsetSide need it.
                                        curPropertyItem = curITInstance.ItemtypeValues["Offset"];
                                    }
                                    catch
                                    {
                                        curPropertyItem = null;
                                    }
                                    // Projects the plan point perpendicularly onto the alignment.
                                    // The result carries a signed offset and whether the
                                    // projection landed on an extension of the alignment.
                                    var curLP = curAlignment.LinearGeometry.ProjectPointOnPerpendicular(curPoint);
                                    double num = curLP.Offset;
                                    // On an extension, OffsetOnExtension replaces Offset, so
                                    // points beyond the alignment still get a signed distance.
                                    if (curLP.IsOnExtension)
                                    {
                                        num = curLP.OffsetOnExtension;
                                    }
                                    try
                                    {
                                        // The offset is formatted with the model's display
                                        // settings and precision, then parsed back. The stored
                                        // number therefore follows the displayed rounding; for
                                        // example, -12.3456 shown with two decimals returns as
                                        // -12.35. If the text cannot be parsed, the offset becomes
                                        // 0.
                                        num = Convert.ToDouble(FormatForDisplay.Distance(num, curnode.DgnModel, precision));
                                    }
                                    catch { num = 0; }
                                    if (curPropertyItem != null)
                                    {
                                        if (!curPropertyItem.IsReadOnly)
                                        {
                                            try
                                            {
                                                // The signed offset is written as a double.
                                                curPropertyItem.DoubleValue = num;
                                            }
                                            catch
                                            {
                                            }
                                        }
                                    }
                                    try
                                    {
                                        curPropertyItem = curITInstance.ItemtypeValues["AbsOffset"];
                                    }
                                    catch
                                    {
                                        curPropertyItem = null;
                                    }
                                    if (curPropertyItem != null)
                                    {
                                        if (!curPropertyItem.IsReadOnly)
                                        {
                                            try
                                            {
                                                // AbsOffset drops the sign, so -12.35 becomes 12.35.
                                                // The side is recorded separately in OffsetSide.
                                                curPropertyItem.DoubleValue = Math.Abs(num);
                                            }
                                            catch
                                            {
                                            }
                                        }
                                    }
                                    //Offset Side
                                    try
                                    {
                                        curPropertyItem = curITInstance.ItemtypeValues["OffsetSide"];
                                    }
                                    catch
                                    {
                                        curPropertyItem = null;
                                    }
                                    string offsetSide = "";
                                    // A positive offset is labelled RT and a negative one LT.
                                    // Exactly 0, including the 0 produced by a failed parse, gives
                                    // an empty side.
                                    if (num > 0)
                                    {
                                        offsetSide = "RT";
                                    }
                                    else if (num < 0)
                                    {
                                        offsetSide = "LT";
                                    }
                                    else
                                    {
                                        offsetSide = "";
                                    }
                                    if (curPropertyItem != null)
                                    {
                                        if (!curPropertyItem.IsReadOnly)
                                        {
                                            try
                                            {
                                                // An empty side text is written too, so a node lying
                                                // on the alignment clears any earlier side.
                                                curPropertyItem.StringValue = offsetSide;
                                            }
                                            catch
                                            {
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    try
                    {
                        // Node name and elevations come from the storm water node instance,
                        // matched by exact class name.
                        curECInstance = elCollection.First(x => x.ClassDefinition.Name == "StormWaterNode_Presentation");
                    }
                    catch
                    {
                        curECInstance = null;
                    }
                    // The waste water node is tried only when no storm water node exists.
                    if (curECInstance == null)
                    {
                        try
                        {
                            curECInstance = elCollection.First(x => x.ClassDefinition.Name == "WasteWaterNode_Presentation");
                        }
                        catch
                        {
                            curECInstance = null;
                        }
                    }
                    // Without either node class, FeatureName and both elevations keep their old
                    // values.
                    if (curECInstance != null)
                    {
                        /////
                        //Node Label
                        /////
                        curProperty = null;
                        curPropertyItem = null;
                        try
                        {
                            // The node's Label becomes its FeatureName.
                            curProperty = curECInstance.GetPropertyValue("Label");
                        }
                        catch
                        {
                            curProperty = null;
                        }
                        try
                        {
                            curPropertyItem = curITInstance.ItemtypeValues["FeatureName"];
                        }
                        catch
                        {
                            curPropertyItem = null;
                        }
                        if (curProperty != null && curPropertyItem != null)
                        {
                            if (!curPropertyItem.IsReadOnly)
                            {
                                try
                                {
                                    curPropertyItem.StringValue = curProperty.StringValue;
                                }
                                catch
                                {
                                }
                            }
                        }
                        /////
                        //GoundElevation
                        /////
                        curProperty = null;
                        curPropertyItem = null;
                        try
                        {
                            // The top elevation feeds Grate_Rim_Elevation, converted to feet and
                            // rounded to 2 decimals.
                            curProperty = curECInstance.GetPropertyValue("Physical_TopElevation");
                        }
                        catch
                        {
                            curProperty = null;
                        }
                        try
                        {
                            curPropertyItem = curITInstance.ItemtypeValues["Grate_Rim_Elevation"];
                        }
                        catch
                        {
                            curPropertyItem = null;
                        }
                        if (curProperty != null && curPropertyItem != null)
                        {
                            if (!curPropertyItem.IsReadOnly)
                            {
                                var propCustomAttrContainer = curProperty.Property.GetLocalPrimaryCustomAttributes();
                                var CustomPropAttribute = propCustomAttrContainer.FirstOrDefault(x => x.ClassDefinition.Name == "HaestadUnitSpecification");
                                if (CustomPropAttribute != null)
                                {
                                    var curCustomProp = CustomPropAttribute.GetPropertyValue("HaestadUnit");
                                    if (curCustomProp != null)
                                    {
                                        try
                                        {
                                            // For example, a value converting to 105.4449 ft is
                                            // stored as 105.44.
                                            double newElevation = convertLengthNum(curProperty.DoubleValue, curCustomProp.StringValue, "feet");
                                            newElevation = Math.Round(newElevation, 2);
                                            curPropertyItem.DoubleValue = newElevation;
                                        }
                                        catch
                                        {
                                        }
                                    }
                                }
                            }
                        }
                        /////
                        //Invert Elevation
                        /////
                        curProperty = null;
                        curPropertyItem = null;
                        try
                        {
                            // Physical_Elevation feeds Invert_Elevation, with the same unit
                            // handling.
                            curProperty = curECInstance.GetPropertyValue("Physical_Elevation");
                        }
                        catch
                        {
                            curProperty = null;
                        }
                        try
                        {
                            curPropertyItem = curITInstance.ItemtypeValues["Invert_Elevation"];
                        }
                        catch
                        {
                            curPropertyItem = null;
                        }
                        if (curProperty != null && curPropertyItem != null)
                        {
                            if (!curPropertyItem.IsReadOnly)
                            {
                                var propCustomAttrContainer = curProperty.Property.GetLocalPrimaryCustomAttributes();
                                var CustomPropAttribute = propCustomAttrContainer.FirstOrDefault(x => x.ClassDefinition.Name == "HaestadUnitSpecification");
                                if (CustomPropAttribute != null)
                                {
                                    var curCustomProp = CustomPropAttribute.GetPropertyValue("HaestadUnit");
                                    if (curCustomProp != null)
                                    {
                                        try
                                        {
                                            double newElevation = convertLengthNum(curProperty.DoubleValue, curCustomProp.StringValue, "feet");
                                            newElevation = Math.Round(newElevation, 2);
                                            curPropertyItem.DoubleValue = newElevation;
                                        }
                                        catch
                                        {
                                        }
                                    }
                                }
                            }
                        }
                    }
                    //Catch Basin
                    try
                    {
                        // Connected conduit data comes from the first of three structure classes
                        // found, tried in order: catch basin, manhole, headwall. A later class is
                        // tried only when every earlier one is absent.
                        curECInstance = elCollection.First(x => x.ClassDefinition.Name == "CatchBasinElementManager_Presentation");
                    }
                    catch
                    {
                        curECInstance = null;
                    }
                    if (curECInstance == null)
                    {
                        try
                        {
                            curECInstance = elCollection.First(x => x.ClassDefinition.Name == "ManholeElementManager_Presentation");
                        }
                        catch
                        {
                            curECInstance = null;
                        }
                    }
                    if (curECInstance == null)
                    {
                        try
                        {
                            curECInstance = elCollection.First(x => x.ClassDefinition.Name == "Headwall_Presentation");
                        }
                        catch
                        {
                            curECInstance = null;
                        }
                    }
                    // Without any of the three structure instances, none of the conduit slots or
                    // outgoing fields are filled. The connected-pipes text below is still rebuilt
                    // from whatever the item already holds.
                    if (curECInstance != null)
                    {
                        curProperty = null;
                        curPropertyItem = null;
                        try
                        {
                            // Conduit1Label names the first connected conduit. It is copied to the
                            // item and also used to find that conduit's element.
                            curProperty = curECInstance.GetPropertyValue("Conduit1Label");
                        }
                        catch
                        {
                            curProperty = null;
                        }
                        try
                        {
                            curPropertyItem = curITInstance.ItemtypeValues["Conduit1Label"];
                        }
                        catch
                        {
                            curPropertyItem = null;
                        }
                        if (curProperty != null && curPropertyItem != null)
                        {
                            if (!curPropertyItem.IsReadOnly)
                            {
                                try
                                {
                                    curPropertyItem.StringValue = curProperty.StringValue;
                                }
                                catch
                                { }
                            }
                        }
                        // The link lookup depends only on the source label. It runs even when the
                        // node's own Conduit1Label item is absent or read-only.
                        if (curProperty != null)
                        {
                            // A link is found by a description made from "Link: " plus the label,
                            // so the label CO-12 looks for "Link: CO-12". The instance must also
                            // be a geometry-model instance, and the first match is used.
                            if (allInstances.Exists(x => x.ElemDesc == "Link: " + curProperty.StringValue && x.isGeometryModelInstance))
                            {
                                var curLinkInstance = allInstances.Find(x => x.ElemDesc == "Link: " + curProperty.StringValue && x.isGeometryModelInstance);
                                // Reads the conduit item type attached to the link element. This
                                // gives the node the Type, Size, isExisting and Prefix values
                                // stored there, including any Size the conduit pass wrote.
                                var curCustomItemHost = new Bentley.DgnPlatformNET.CustomItemHost(curLinkInstance.elem, false);
                                var curECInstance2 = curCustomItemHost.GetCustomItem("SOLRIMEX_DU", "SOLRIMEX_StormSanConduit");
                                // If the link element carries no such item, none of the four
                                // linked fields are written for this slot.
                                if (curECInstance2 != null)
                                {
                                    /////
                                    //Conduit1Type (string)
                                    /////
                                    try
                                    {
                                        curPropertyItem = curITInstance.ItemtypeValues["Conduit1Type"];
                                    }
                                    catch
                                    {
                                        curPropertyItem = null;
                                    }
                                    if (curPropertyItem != null)
                                    {
                                        if (!curPropertyItem.IsReadOnly)
                                        {
                                            try
                                            {
                                                // Type is read as text through GetAsString and
                                                // copied unchanged.
                                                curPropertyItem.StringValue = curECInstance2.GetAsString("Type");
                                            }
                                            catch
                                            { }
                                        }
                                    }
                                    /////
                                    //Conduit1Size (string)
                                    /////
                                    try
                                    {
                                        curPropertyItem = curITInstance.ItemtypeValues["Conduit1Size"];
                                    }
                                    catch
                                    {
                                        curPropertyItem = null;
                                    }
                                    if (curPropertyItem != null)
                                    {
                                        if (!curPropertyItem.IsReadOnly)
                                        {
                                            try
                                            {
                                                // Size arrives as the text the conduit item holds,
                                                // such as 24" from the diameter branch of the first
                                                // pass.
                                                curPropertyItem.StringValue = curECInstance2.GetAsString("Size");
                                            }
                                            catch
                                            { }
                                        }
                                    }
                                    /////
                                    //Conduit1Existing (bool)
                                    /////
                                    try
                                    {
                                        // The item is fetched only to confirm it exists and is
                                        // writable. The value itself is set through SetBoolean on
                                        // the instance by name.
                                        curPropertyItem = curITInstance.ItemtypeValues["Conduit1isExisting"];
                                    }
                                    catch
                                    {
                                        curPropertyItem = null;
                                    }
                                    if (curPropertyItem != null)
                                    {
                                        if (!curPropertyItem.IsReadOnly)
                                        {
                                            try
                                            {
                                                // The linked conduit's isExisting flag is copied as
                                                // a boolean. A failure in either the read or the
                                                // write leaves the node's flag unchanged.
                                                curITInstance.ItemtypeValues.SetBoolean("Conduit1isExisting", curECInstance2.GetBoolean("isExisting"));
                                            }
                                            catch
                                            { }
                                        }
                                    }
                                    /////
                                    //Conduit1Prefix (string)
                                    /////
                                    try
                                    {
                                        curPropertyItem = curITInstance.ItemtypeValues["Conduit1Prefix"];
                                    }
                                    catch
                                    {
                                        curPropertyItem = null;
                                    }
                                    if (curPropertyItem != null)
                                    {
                                        if (!curPropertyItem.IsReadOnly)
                                        {
                                            try
                                            {
                                                // Prefix is copied as text.
                                                curPropertyItem.StringValue = curECInstance2.GetAsString("Prefix");
                                            }
                                            catch
                                            { }
                                        }
                                    }
                                }
                            }
                        }
                        curProperty = null;
                        curPropertyItem = null;
                        try
                        {
                            // The first conduit's invert is converted to feet and rounded to 2
                            // decimals.
                            curProperty = curECInstance.GetPropertyValue("Conduit1Invert");
                        }
                        catch
                        {
                            curProperty = null;
                        }
                        try
                        {
                            curPropertyItem = curITInstance.ItemtypeValues["Conduit1Invert"];
                        }
                        catch
                        {
                            curPropertyItem = null;
                        }
                        if (curProperty != null && curPropertyItem != null)
                        {
                            if (!curPropertyItem.IsReadOnly)
                            {
                                var propCustomAttrContainer = curProperty.Property.GetLocalPrimaryCustomAttributes();
                                var CustomPropAttribute = propCustomAttrContainer.FirstOrDefault(x => x.ClassDefinition.Name == "HaestadUnitSpecification");
                                if (CustomPropAttribute != null)
                                {
                                    var curCustomProp = CustomPropAttribute.GetPropertyValue("HaestadUnit");
                                    if (curCustomProp != null)
                                    {
                                        try
                                        {
                                            double newElevation = convertLengthNum(curProperty.DoubleValue, curCustomProp.StringValue, "feet");
                                            newElevation = Math.Round(newElevation, 2);
                                            curPropertyItem.DoubleValue = newElevation;
                                        }
                                        catch
                                        {
                                        }
                                    }
                                }
                            }
                        }
                        curProperty = null;
                        curPropertyItem = null;
                        try
                        {
                            // The conduit angle is read as a number, stored, and then mapped to
                            // one of eight direction labels.
                            curProperty = curECInstance.GetPropertyValue("Conduit1Angle");
                        }
                        catch
                        {
                            curProperty = null;
                        }
                        if (curProperty != null)
                        {
                            // -1 marks an unreadable angle. It is written to Conduit1Angle as -1
                            // and maps to NA below.
                            double newAngle = -1;
                            string newDirection = "NA";
                            try
                            {
                                newAngle = curProperty.DoubleValue;
                            }
                            catch
                            {
                                newAngle = -1;
                            }
                            /////
                            //Conduit1Angle (double)
                            /////
                            try
                            {
                                curPropertyItem = curITInstance.ItemtypeValues["Conduit1Angle"];
                            }
                            catch
                            {
                                curPropertyItem = null;
                            }
                            if (curPropertyItem != null)
                            {
                                if (!curPropertyItem.IsReadOnly)
                                {
                                    try
                                    {
                                        // The angle is stored unchanged, so any value outside
                                        // 0-360 is kept as read.
                                        curPropertyItem.DoubleValue = newAngle;
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                            // Eight sectors of 45 degrees, centred on multiples of 45 and running
                            // counterclockwise from east: 0 is E and 90 is N. The checks run from
                            // the largest threshold down, so 100 gives N, 350 gives E, and any
                            // negative value gives NA. Values of 360 or more also give E.
                            if (newAngle >= 337.5)
                            {
                                newDirection = "E";
                            }
                            else if (newAngle >= 292.5)
                            {
                                newDirection = "SE";
                            }
                            else if (newAngle >= 247.5)
                            {
                                newDirection = "S";
                            }
                            else if (newAngle >= 202.5)
                            {
                                newDirection = "SW";
                            }
                            else if (newAngle >= 157.5)
                            {
                                newDirection = "W";
                            }
                            else if (newAngle >= 112.5)
                            {
                                newDirection = "NW";
                            }
                            else if (newAngle >= 67.5)
                            {
                                newDirection = "N";
                            }
                            else if (newAngle >= 22.5)
                            {
                                newDirection = "NE";
                            }
                            else if (newAngle >= 0)
                            {
                                newDirection = "E";
                            }
                            else
                            {
                                newDirection = "NA";
                            }
                            /////
                            //Conduit1Direction (string)
                            /////
                            try
                            {
                                // The direction label is stored as text next to the numeric angle.
                                curPropertyItem = curITInstance.ItemtypeValues["Conduit1Direction"];
                            }
                            catch
                            {
                                curPropertyItem = null;
                            }
                            if (curPropertyItem != null)
                            {
                                if (!curPropertyItem.IsReadOnly)
                                {
                                    try
                                    {
                                        curPropertyItem.StringValue = newDirection;
                                    }
                                    catch
                                    { }
                                }
                            }
                        }
                        curProperty = null;
                        curPropertyItem = null;
                        try
                        {
                            // Second connected conduit: the same steps as the first slot, with
                            // every source and target name using 2.
                            curProperty = curECInstance.GetPropertyValue("Conduit2Label");
                        }
                        catch
                        {
                            curProperty = null;
                        }
                        try
                        {
                            curPropertyItem = curITInstance.ItemtypeValues["Conduit2Label"];
                        }
                        catch
                        {
                            curPropertyItem = null;
                        }
                        if (curProperty != null && curPropertyItem != null)
                        {
                            if (!curPropertyItem.IsReadOnly)
                            {
                                try
                                {
                                    curPropertyItem.StringValue = curProperty.StringValue;
                                }
                                catch
                                { }
                            }
                        }
                        // As in slot 1, the link lookup needs only the source label, not the
                        // node's own label item.
                        if (curProperty != null)
                        {
                            if (allInstances.Exists(x => x.ElemDesc == "Link: " + curProperty.StringValue && x.isGeometryModelInstance))
                            {
                                // The first geometry-model instance described as "Link: " plus
                                // this label is used.
                                var curLinkInstance = allInstances.Find(x => x.ElemDesc == "Link: " + curProperty.StringValue && x.isGeometryModelInstance);
                                var curCustomItemHost = new Bentley.DgnPlatformNET.CustomItemHost(curLinkInstance.elem, false);
                                // Type, Size, isExisting and Prefix for slot 2 come from this
                                // custom item.
                                var curECInstance2 = curCustomItemHost.GetCustomItem("SOLRIMEX_DU", "SOLRIMEX_StormSanConduit");
                                if (curECInstance2 != null)
                                {
                                    /////
                                    //Conduit2Type (string)
                                    /////
                                    try
                                    {
                                        curPropertyItem = curITInstance.ItemtypeValues["Conduit2Type"];
                                    }
                                    catch
                                    {
                                        curPropertyItem = null;
                                    }
                                    if (curPropertyItem != null)
                                    {
                                        if (!curPropertyItem.IsReadOnly)
                                        {
                                            try
                                            {
                                                curPropertyItem.StringValue = curECInstance2.GetAsString("Type");
                                            }
                                            catch
                                            { }
                                        }
                                    }
                                    /////
                                    //Conduit2Size (string)
                                    /////
                                    try
                                    {
                                        curPropertyItem = curITInstance.ItemtypeValues["Conduit2Size"];
                                    }
                                    catch
                                    {
                                        curPropertyItem = null;
                                    }
                                    if (curPropertyItem != null)
                                    {
                                        if (!curPropertyItem.IsReadOnly)
                                        {
                                            try
                                            {
                                                curPropertyItem.StringValue = curECInstance2.GetAsString("Size");
                                            }
                                            catch
                                            { }
                                        }
                                    }
                                    /////
                                    //Conduit2Existing (bool)
                                    /////
                                    try
                                    {
                                        curPropertyItem = curITInstance.ItemtypeValues["Conduit2isExisting"];
                                    }
                                    catch
                                    {
                                        curPropertyItem = null;
                                    }
                                    if (curPropertyItem != null)
                                    {
                                        if (!curPropertyItem.IsReadOnly)
                                        {
                                            try
                                            {
                                                // Copies the link's isExisting flag into
                                                // Conduit2isExisting by name.
                                                curITInstance.ItemtypeValues.SetBoolean("Conduit2isExisting", curECInstance2.GetBoolean("isExisting"));
                                            }
                                            catch
                                            { }
                                        }
                                    }
                                    /////
                                    //Conduit2Prefix (string)
                                    /////
                                    try
                                    {
                                        curPropertyItem = curITInstance.ItemtypeValues["Conduit2Prefix"];
                                    }
                                    catch
                                    {
                                        curPropertyItem = null;
                                    }
                                    if (curPropertyItem != null)
                                    {
                                        if (!curPropertyItem.IsReadOnly)
                                        {
                                            try
                                            {
                                                curPropertyItem.StringValue = curECInstance2.GetAsString("Prefix");
                                            }
                                            catch
                                            { }
                                        }
                                    }
                                }
                            }
                        }
                        curProperty = null;
                        curPropertyItem = null;
                        try
                        {
                            // The second conduit's invert, converted to feet and rounded to 2
                            // decimals.
                            curProperty = curECInstance.GetPropertyValue("Conduit2Invert");
                        }
                        catch
                        {
                            curProperty = null;
                        }
                        try
                        {
                            curPropertyItem = curITInstance.ItemtypeValues["Conduit2Invert"];
                        }
                        catch
                        {
                            curPropertyItem = null;
                        }
                        if (curProperty != null && curPropertyItem != null)
                        {
                            if (!curPropertyItem.IsReadOnly)
                            {
                                var propCustomAttrContainer = curProperty.Property.GetLocalPrimaryCustomAttributes();
                                var CustomPropAttribute = propCustomAttrContainer.FirstOrDefault(x => x.ClassDefinition.Name == "HaestadUnitSpecification");
                                if (CustomPropAttribute != null)
                                {
                                    var curCustomProp = CustomPropAttribute.GetPropertyValue("HaestadUnit");
                                    if (curCustomProp != null)
                                    {
                                        try
                                        {
                                            double newElevation = convertLengthNum(curProperty.DoubleValue, curCustomProp.StringValue, "feet");
                                            newElevation = Math.Round(newElevation, 2);
                                            curPropertyItem.DoubleValue = newElevation;
                                        }
                                        catch
                                        {
                                        }
                                    }
                                }
                            }
                        }
                        curProperty = null;
                        curPropertyItem = null;
                        try
                        {
                            // The second conduit's angle feeds Conduit2Angle and
                            // Conduit2Direction.
                            curProperty = curECInstance.GetPropertyValue("Conduit2Angle");
                        }
                        catch
                        {
                            curProperty = null;
                        }
                        if (curProperty != null)
                        {
                            // An unreadable angle is stored as -1 and labelled NA.
                            double newAngle = -1;
                            string newDirection = "NA";
                            try
                            {
                                newAngle = curProperty.DoubleValue;
                            }
                            catch
                            {
                                newAngle = -1;
                            }
                            /////
                            //Conduit2Angle (double)
                            /////
                            try
                            {
                                curPropertyItem = curITInstance.ItemtypeValues["Conduit2Angle"];
                            }
                            catch
                            {
                                curPropertyItem = null;
                            }
                            if (curPropertyItem != null)
                            {
                                if (!curPropertyItem.IsReadOnly)
                                {
                                    try
                                    {
                                        curPropertyItem.DoubleValue = newAngle;
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                            // Same sector mapping as slot 1, so 200 gives W (at least 157.5 but
                            // below 202.5) and 225 gives SW.
                            if (newAngle >= 337.5)
                            {
                                newDirection = "E";
                            }
                            else if (newAngle >= 292.5)
                            {
                                newDirection = "SE";
                            }
                            else if (newAngle >= 247.5)
                            {
                                newDirection = "S";
                            }
                            else if (newAngle >= 202.5)
                            {
                                newDirection = "SW";
                            }
                            else if (newAngle >= 157.5)
                            {
                                newDirection = "W";
                            }
                            else if (newAngle >= 112.5)
                            {
                                newDirection = "NW";
                            }
                            else if (newAngle >= 67.5)
                            {
                                newDirection = "N";
                            }
                            else if (newAngle >= 22.5)
                            {
                                newDirection = "NE";
                            }
                            else if (newAngle >= 0)
                            {
                                newDirection = "E";
                            }
                            else
                            {
                                newDirection = "NA";
                            }
                            /////
                            //Conduit2Direction (string)
                            /////
                            try
                            {
                                curPropertyItem = curITInstance.ItemtypeValues["Conduit2Direction"];
                            }
                            catch
                            {
                                curPropertyItem = null;
                            }
                            if (curPropertyItem != null)
                            {
                                if (!curPropertyItem.IsReadOnly)
                                {
                                    try
                                    {
                                        curPropertyItem.StringValue = newDirection;
                                    }
                                    catch
                                    { }
                                }
                            }
                        }
                        curProperty = null;
                        curPropertyItem = null;
                        try
                        {
                            // Third connected conduit, with the same sequence of label, link data,
                            // invert and angle.
                            curProperty = curECInstance.GetPropertyValue("Conduit3Label");
                        }
                        catch
                        {
                            curProperty = null;
                        }
                        try
                        {
                            curPropertyItem = curITInstance.ItemtypeValues["Conduit3Label"];
                        }
                        catch
                        {
                            curPropertyItem = null;
                        }
                        if (curProperty != null && curPropertyItem != null)
                        {
                            if (!curPropertyItem.IsReadOnly)
                            {
                                try
                                {
                                    curPropertyItem.StringValue = curProperty.StringValue;
                                }
                                catch
                                { }
                            }
                        }
                        if (curProperty != null)
                        {
                            // The link instance is found through the "Link: " description built
                            // from the third label.
                            if (allInstances.Exists(x => x.ElemDesc == "Link: " + curProperty.StringValue && x.isGeometryModelInstance))
                            {
                                var curLinkInstance = allInstances.Find(x => x.ElemDesc == "Link: " + curProperty.StringValue && x.isGeometryModelInstance);
                                var curCustomItemHost = new Bentley.DgnPlatformNET.CustomItemHost(curLinkInstance.elem, false);
                                // Only link elements carrying this conduit item supply slot 3
                                // data.
                                var curECInstance2 = curCustomItemHost.GetCustomItem("SOLRIMEX_DU", "SOLRIMEX_StormSanConduit");
                                if (curECInstance2 != null)
                                {
                                    /////
                                    //Conduit3Type (string)
                                    /////
                                    try
                                    {
                                        curPropertyItem = curITInstance.ItemtypeValues["Conduit3Type"];
                                    }
                                    catch
                                    {
                                        curPropertyItem = null;
                                    }
                                    if (curPropertyItem != null)
                                    {
                                        if (!curPropertyItem.IsReadOnly)
                                        {
                                            try
                                            {
                                                curPropertyItem.StringValue = curECInstance2.GetAsString("Type");
                                            }
                                            catch
                                            { }
                                        }
                                    }
                                    /////
                                    //Conduit3Size (string)
                                    /////
                                    try
                                    {
                                        curPropertyItem = curITInstance.ItemtypeValues["Conduit3Size"];
                                    }
                                    catch
                                    {
                                        curPropertyItem = null;
                                    }
                                    if (curPropertyItem != null)
                                    {
                                        if (!curPropertyItem.IsReadOnly)
                                        {
                                            try
                                            {
                                                curPropertyItem.StringValue = curECInstance2.GetAsString("Size");
                                            }
                                            catch
                                            { }
                                        }
                                    }
                                    /////
                                    //Conduit3Existing (bool)
                                    /////
                                    try
                                    {
                                        curPropertyItem = curITInstance.ItemtypeValues["Conduit3isExisting"];
                                    }
                                    catch
                                    {
                                        curPropertyItem = null;
                                    }
                                    if (curPropertyItem != null)
                                    {
                                        if (!curPropertyItem.IsReadOnly)
                                        {
                                            try
                                            {
                                                // Copies isExisting into Conduit3isExisting.
                                                curITInstance.ItemtypeValues.SetBoolean("Conduit3isExisting", curECInstance2.GetBoolean("isExisting"));
                                            }
                                            catch
                                            { }
                                        }
                                    }
                                    /////
                                    //Conduit3Prefix (string)
                                    /////
                                    try
                                    {
                                        curPropertyItem = curITInstance.ItemtypeValues["Conduit3Prefix"];
                                    }
                                    catch
                                    {
                                        curPropertyItem = null;
                                    }
                                    if (curPropertyItem != null)
                                    {
                                        if (!curPropertyItem.IsReadOnly)
                                        {
                                            try
                                            {
                                                curPropertyItem.StringValue = curECInstance2.GetAsString("Prefix");
                                            }
                                            catch
                                            { }
                                        }
                                    }
                                }
                            }
                        }
                        curProperty = null;
                        curPropertyItem = null;
                        try
                        {
                            // The third conduit's invert, in feet with 2 decimals.
                            curProperty = curECInstance.GetPropertyValue("Conduit3Invert");
                        }
                        catch
                        {
                            curProperty = null;
                        }
                        try
                        {
                            curPropertyItem = curITInstance.ItemtypeValues["Conduit3Invert"];
                        }
                        catch
                        {
                            curPropertyItem = null;
                        }
                        if (curProperty != null && curPropertyItem != null)
                        {
                            if (!curPropertyItem.IsReadOnly)
                            {
                                var propCustomAttrContainer = curProperty.Property.GetLocalPrimaryCustomAttributes();
                                var CustomPropAttribute = propCustomAttrContainer.FirstOrDefault(x => x.ClassDefinition.Name == "HaestadUnitSpecification");
                                if (CustomPropAttribute != null)
                                {
                                    var curCustomProp = CustomPropAttribute.GetPropertyValue("HaestadUnit");
                                    if (curCustomProp != null)
                                    {
                                        try
                                        {
                                            double newElevation = convertLengthNum(curProperty.DoubleValue, curCustomProp.StringValue, "feet");
                                            newElevation = Math.Round(newElevation, 2);
                                            curPropertyItem.DoubleValue = newElevation;
                                        }
                                        catch
                                        {
                                        }
                                    }
                                }
                            }
                        }
                        curProperty = null;
                        curPropertyItem = null;
                        try
                        {
                            // The third conduit's angle and its direction label.
                            curProperty = curECInstance.GetPropertyValue("Conduit3Angle");
                        }
                        catch
                        {
                            curProperty = null;
                        }
                        if (curProperty != null)
                        {
                            double newAngle = -1;
                            string newDirection = "NA";
                            try
                            {
                                newAngle = curProperty.DoubleValue;
                            }
                            catch
                            {
                                newAngle = -1;
                            }
                            /////
                            //Conduit3Angle (double)
                            /////
                            try
                            {
                                curPropertyItem = curITInstance.ItemtypeValues["Conduit3Angle"];
                            }
                            catch
                            {
                                curPropertyItem = null;
                            }
                            if (curPropertyItem != null)
                            {
                                if (!curPropertyItem.IsReadOnly)
                                {
                                    try
                                    {
                                        curPropertyItem.DoubleValue = newAngle;
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                            // Each lower bound is inclusive, so exactly 292.5 gives SE while 292.4
                            // gives S.
                            if (newAngle >= 337.5)
                            {
                                newDirection = "E";
                            }
                            else if (newAngle >= 292.5)
                            {
                                newDirection = "SE";
                            }
                            else if (newAngle >= 247.5)
                            {
                                newDirection = "S";
                            }
                            else if (newAngle >= 202.5)
                            {
                                newDirection = "SW";
                            }
                            else if (newAngle >= 157.5)
                            {
                                newDirection = "W";
                            }
                            else if (newAngle >= 112.5)
                            {
                                newDirection = "NW";
                            }
                            else if (newAngle >= 67.5)
                            {
                                newDirection = "N";
                            }
                            else if (newAngle >= 22.5)
                            {
                                newDirection = "NE";
                            }
                            else if (newAngle >= 0)
                            {
                                newDirection = "E";
                            }
                            else
                            {
                                newDirection = "NA";
                            }
                            /////
                            //Conduit3Direction (string)
                            /////
                            try
                            {
                                curPropertyItem = curITInstance.ItemtypeValues["Conduit3Direction"];
                            }
                            catch
                            {
                                curPropertyItem = null;
                            }
                            if (curPropertyItem != null)
                            {
                                if (!curPropertyItem.IsReadOnly)
                                {
                                    try
                                    {
                                        curPropertyItem.StringValue = newDirection;
                                    }
                                    catch
                                    { }
                                }
                            }
                        }
                        curProperty = null;
                        curPropertyItem = null;
                        try
                        {
                            // Fourth connected conduit.
                            curProperty = curECInstance.GetPropertyValue("Conduit4Label");
                        }
                        catch
                        {
                            curProperty = null;
                        }
                        try
                        {
                            curPropertyItem = curITInstance.ItemtypeValues["Conduit4Label"];
                        }
                        catch
                        {
                            curPropertyItem = null;
                        }
                        if (curProperty != null && curPropertyItem != null)
                        {
                            if (!curPropertyItem.IsReadOnly)
                            {
                                try
                                {
                                    curPropertyItem.StringValue = curProperty.StringValue;
                                }
                                catch
                                { }
                            }
                        }
                        if (curProperty != null)
                        {
                            // Link lookup by the fourth label, first geometry-model match only.
                            if (allInstances.Exists(x => x.ElemDesc == "Link: " + curProperty.StringValue && x.isGeometryModelInstance))
                            {
                                var curLinkInstance = allInstances.Find(x => x.ElemDesc == "Link: " + curProperty.StringValue && x.isGeometryModelInstance);
                                var curCustomItemHost = new Bentley.DgnPlatformNET.CustomItemHost(curLinkInstance.elem, false);
                                // Slot 4 linked values come from this custom item.
                                var curECInstance2 = curCustomItemHost.GetCustomItem("SOLRIMEX_DU", "SOLRIMEX_StormSanConduit");
                                if (curECInstance2 != null)
                                {
                                    /////
                                    //Conduit4Type (string)
                                    /////
                                    try
                                    {
                                        curPropertyItem = curITInstance.ItemtypeValues["Conduit4Type"];
                                    }
                                    catch
                                    {
                                        curPropertyItem = null;
                                    }
                                    if (curPropertyItem != null)
                                    {
                                        if (!curPropertyItem.IsReadOnly)
                                        {
                                            try
                                            {
                                                curPropertyItem.StringValue = curECInstance2.GetAsString("Type");
                                            }
                                            catch
                                            { }
                                        }
                                    }
                                    /////
                                    //Conduit4Size (string)
                                    /////
                                    try
                                    {
                                        curPropertyItem = curITInstance.ItemtypeValues["Conduit4Size"];
                                    }
                                    catch
                                    {
                                        curPropertyItem = null;
                                    }
                                    if (curPropertyItem != null)
                                    {
                                        if (!curPropertyItem.IsReadOnly)
                                        {
                                            try
                                            {
                                                curPropertyItem.StringValue = curECInstance2.GetAsString("Size");
                                            }
                                            catch
                                            { }
                                        }
                                    }
                                    /////
                                    //Conduit4Existing (bool)
                                    /////
                                    try
                                    {
                                        curPropertyItem = curITInstance.ItemtypeValues["Conduit4isExisting"];
                                    }
                                    catch
                                    {
                                        curPropertyItem = null;
                                    }
                                    if (curPropertyItem != null)
                                    {
                                        if (!curPropertyItem.IsReadOnly)
                                        {
                                            try
                                            {
                                                // Copies isExisting into Conduit4isExisting.
                                                curITInstance.ItemtypeValues.SetBoolean("Conduit4isExisting", curECInstance2.GetBoolean("isExisting"));
                                            }
                                            catch
                                            { }
                                        }
                                    }
                                    /////
                                    //Conduit4Prefix (string)
                                    /////
                                    try
                                    {
                                        curPropertyItem = curITInstance.ItemtypeValues["Conduit4Prefix"];
                                    }
                                    catch
                                    {
                                        curPropertyItem = null;
                                    }
                                    if (curPropertyItem != null)
                                    {
                                        if (!curPropertyItem.IsReadOnly)
                                        {
                                            try
                                            {
                                                curPropertyItem.StringValue = curECInstance2.GetAsString("Prefix");
                                            }
                                            catch
                                            { }
                                        }
                                    }
                                }
                            }
                        }
                        curProperty = null;
                        curPropertyItem = null;
                        try
                        {
                            // The fourth conduit's invert.
                            curProperty = curECInstance.GetPropertyValue("Conduit4Invert");
                        }
                        catch
                        {
                            curProperty = null;
                        }
                        try
                        {
                            curPropertyItem = curITInstance.ItemtypeValues["Conduit4Invert"];
                        }
                        catch
                        {
                            curPropertyItem = null;
                        }
                        if (curProperty != null && curPropertyItem != null)
                        {
                            var propCustomAttrContainer = curProperty.Property.GetLocalPrimaryCustomAttributes();
                            var CustomPropAttribute = propCustomAttrContainer.FirstOrDefault(x => x.ClassDefinition.Name == "HaestadUnitSpecification");
                            if (CustomPropAttribute != null)
                            {
                                var curCustomProp = CustomPropAttribute.GetPropertyValue("HaestadUnit");
                                if (curCustomProp != null)
                                {
                                    try
                                    {
                                        // Converted to feet and rounded to 2 decimals, so a
                                        // converted 99.005 becomes 99.0 or 99.01 depending on its
                                        // binary value; exact halves round to even.
                                        double newElevation = convertLengthNum(curProperty.DoubleValue, curCustomProp.StringValue, "feet");
                                        newElevation = Math.Round(newElevation, 2);
                                        curPropertyItem.DoubleValue = newElevation;
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                        }
                        curProperty = null;
                        curPropertyItem = null;
                        try
                        {
                            // The fourth conduit's angle and its direction label.
                            curProperty = curECInstance.GetPropertyValue("Conduit4Angle");
                        }
                        catch
                        {
                            curProperty = null;
                        }
                        if (curProperty != null)
                        {
                            double newAngle = -1;
                            string newDirection = "NA";
                            try
                            {
                                newAngle = curProperty.DoubleValue;
                            }
                            catch
                            {
                                newAngle = -1;
                            }
                            /////
                            //Conduit4Angle (double)
                            /////
                            try
                            {
                                curPropertyItem = curITInstance.ItemtypeValues["Conduit4Angle"];
                            }
                            catch
                            {
                                curPropertyItem = null;
                            }
                            if (curPropertyItem != null)
                            {
                                if (!curPropertyItem.IsReadOnly)
                                {
                                    try
                                    {
                                        curPropertyItem.DoubleValue = newAngle;
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                            // 45 falls in the NE sector (at least 22.5 but below 67.5), and 67.5
                            // itself starts the N sector.
                            if (newAngle >= 337.5)
                            {
                                newDirection = "E";
                            }
                            else if (newAngle >= 292.5)
                            {
                                newDirection = "SE";
                            }
                            else if (newAngle >= 247.5)
                            {
                                newDirection = "S";
                            }
                            else if (newAngle >= 202.5)
                            {
                                newDirection = "SW";
                            }
                            else if (newAngle >= 157.5)
                            {
                                newDirection = "W";
                            }
                            else if (newAngle >= 112.5)
                            {
                                newDirection = "NW";
                            }
                            else if (newAngle >= 67.5)
                            {
                                newDirection = "N";
                            }
                            else if (newAngle >= 22.5)
                            {
                                newDirection = "NE";
                            }
                            else if (newAngle >= 0)
                            {
                                newDirection = "E";
                            }
                            else
                            {
                                newDirection = "NA";
                            }
                            /////
                            //Conduit4Direction (string)
                            /////
                            try
                            {
                                curPropertyItem = curITInstance.ItemtypeValues["Conduit4Direction"];
                            }
                            catch
                            {
                                curPropertyItem = null;
                            }
                            if (curPropertyItem != null)
                            {
                                if (!curPropertyItem.IsReadOnly)
                                {
                                    try
                                    {
                                        curPropertyItem.StringValue = newDirection;
                                    }
                                    catch
                                    { }
                                }
                            }
                        }
                        curProperty = null;
                        curPropertyItem = null;
                        try
                        {
                            // Fifth and last incoming conduit slot.
                            curProperty = curECInstance.GetPropertyValue("Conduit5Label");
                        }
                        catch
                        {
                            curProperty = null;
                        }
                        try
                        {
                            curPropertyItem = curITInstance.ItemtypeValues["Conduit5Label"];
                        }
                        catch
                        {
                            curPropertyItem = null;
                        }
                        if (curProperty != null && curPropertyItem != null)
                        {
                            if (!curPropertyItem.IsReadOnly)
                            {
                                try
                                {
                                    curPropertyItem.StringValue = curProperty.StringValue;
                                }
                                catch
                                { }
                            }
                        }
                        if (curProperty != null)
                        {
                            // Link lookup by the fifth label.
                            if (allInstances.Exists(x => x.ElemDesc == "Link: " + curProperty.StringValue && x.isGeometryModelInstance))
                            {
                                var curLinkInstance = allInstances.Find(x => x.ElemDesc == "Link: " + curProperty.StringValue && x.isGeometryModelInstance);
                                var curCustomItemHost = new Bentley.DgnPlatformNET.CustomItemHost(curLinkInstance.elem, false);
                                // Slot 5 linked values come from this custom item.
                                var curECInstance2 = curCustomItemHost.GetCustomItem("SOLRIMEX_DU", "SOLRIMEX_StormSanConduit");
                                if (curECInstance2 != null)
                                {
                                    /////
                                    //Conduit5Type (string)
                                    /////
                                    try
                                    {
                                        curPropertyItem = curITInstance.ItemtypeValues["Conduit5Type"];
                                    }
                                    catch
                                    {
                                        curPropertyItem = null;
                                    }
                                    if (curPropertyItem != null)
                                    {
                                        if (!curPropertyItem.IsReadOnly)
                                        {
                                            try
                                            {
                                                curPropertyItem.StringValue = curECInstance2.GetAsString("Type");
                                            }
                                            catch
                                            { }
                                        }
                                    }
                                    /////
                                    //Conduit5Size (string)
                                    /////
                                    try
                                    {
                                        curPropertyItem = curITInstance.ItemtypeValues["Conduit5Size"];
                                    }
                                    catch
                                    {
                                        curPropertyItem = null;
                                    }
                                    if (curPropertyItem != null)
                                    {
                                        if (!curPropertyItem.IsReadOnly)
                                        {
                                            try
                                            {
                                                curPropertyItem.StringValue = curECInstance2.GetAsString("Size");
                                            }
                                            catch
                                            { }
                                        }
                                    }
                                    /////
                                    //Conduit5Existing (bool)
                                    /////
                                    try
                                    {
                                        curPropertyItem = curITInstance.ItemtypeValues["Conduit5isExisting"];
                                    }
                                    catch
                                    {
                                        curPropertyItem = null;
                                    }
                                    if (curPropertyItem != null)
                                    {
                                        if (!curPropertyItem.IsReadOnly)
                                        {
                                            try
                                            {
                                                // Copies isExisting into Conduit5isExisting.
                                                curITInstance.ItemtypeValues.SetBoolean("Conduit5isExisting", curECInstance2.GetBoolean("isExisting"));
                                            }
                                            catch
                                            { }
                                        }
                                    }
                                    /////
                                    //Conduit5Prefix (string)
                                    /////
                                    try
                                    {
                                        curPropertyItem = curITInstance.ItemtypeValues["Conduit5Prefix"];
                                    }
                                    catch
                                    {
                                        curPropertyItem = null;
                                    }
                                    if (curPropertyItem != null)
                                    {
                                        if (!curPropertyItem.IsReadOnly)
                                        {
                                            try
                                            {
                                                curPropertyItem.StringValue = curECInstance2.GetAsString("Prefix");
                                            }
                                            catch
                                            { }
                                        }
                                    }
                                }
                            }
                        }
                        curProperty = null;
                        curPropertyItem = null;
                        try
                        {
                            // The fifth conduit's invert.
                            curProperty = curECInstance.GetPropertyValue("Conduit5Invert");
                        }
                        catch
                        {
                            curProperty = null;
                        }
                        try
                        {
                            curPropertyItem = curITInstance.ItemtypeValues["Conduit5Invert"];
                        }
                        catch
                        {
                            curPropertyItem = null;
                        }
                        if (curProperty != null && curPropertyItem != null)
                        {
                            if (!curPropertyItem.IsReadOnly)
                            {
                                var propCustomAttrContainer = curProperty.Property.GetLocalPrimaryCustomAttributes();
                                var CustomPropAttribute = propCustomAttrContainer.FirstOrDefault(x => x.ClassDefinition.Name == "HaestadUnitSpecification");
                                if (CustomPropAttribute != null)
                                {
                                    var curCustomProp = CustomPropAttribute.GetPropertyValue("HaestadUnit");
                                    if (curCustomProp != null)
                                    {
                                        try
                                        {
                                            double newElevation = convertLengthNum(curProperty.DoubleValue, curCustomProp.StringValue, "feet");
                                            newElevation = Math.Round(newElevation, 2);
                                            curPropertyItem.DoubleValue = newElevation;
                                        }
                                        catch
                                        {
                                        }
                                    }
                                }
                            }
                        }
                        curProperty = null;
                        curPropertyItem = null;
                        try
                        {
                            // The fifth conduit's angle and its direction label.
                            curProperty = curECInstance.GetPropertyValue("Conduit5Angle");
                        }
                        catch
                        {
                            curProperty = null;
                        }
                        if (curProperty != null)
                        {
                            double newAngle = -1;
                            string newDirection = "NA";
                            try
                            {
                                newAngle = curProperty.DoubleValue;
                            }
                            catch
                            {
                                newAngle = -1;
                            }
                            /////
                            //Conduit5Angle (double)
                            /////
                            try
                            {
                                curPropertyItem = curITInstance.ItemtypeValues["Conduit5Angle"];
                            }
                            catch
                            {
                                curPropertyItem = null;
                            }
                            if (curPropertyItem != null)
                            {
                                if (!curPropertyItem.IsReadOnly)
                                {
                                    try
                                    {
                                        curPropertyItem.DoubleValue = newAngle;
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                            // Values just below 22.5, such as 22.4, still give E; 22.5 gives NE.
                            if (newAngle >= 337.5)
                            {
                                newDirection = "E";
                            }
                            else if (newAngle >= 292.5)
                            {
                                newDirection = "SE";
                            }
                            else if (newAngle >= 247.5)
                            {
                                newDirection = "S";
                            }
                            else if (newAngle >= 202.5)
                            {
                                newDirection = "SW";
                            }
                            else if (newAngle >= 157.5)
                            {
                                newDirection = "W";
                            }
                            else if (newAngle >= 112.5)
                            {
                                newDirection = "NW";
                            }
                            else if (newAngle >= 67.5)
                            {
                                newDirection = "N";
                            }
                            else if (newAngle >= 22.5)
                            {
                                newDirection = "NE";
                            }
                            else if (newAngle >= 0)
                            {
                                newDirection = "E";
                            }
                            else
                            {
                                newDirection = "NA";
                            }
                            /////
                            //Conduit5Direction (string)
                            /////
                            try
                            {
                                curPropertyItem = curITInstance.ItemtypeValues["Conduit5Direction"];
                            }
                            catch
                            {
                                curPropertyItem = null;
                            }
                            if (curPropertyItem != null)
                            {
                                if (!curPropertyItem.IsReadOnly)
                                {
                                    try
                                    {
                                        curPropertyItem.StringValue = newDirection;
                                    }
                                    catch
                                    { }
                                }
                            }
                        }
                        curProperty = null;
                        curPropertyItem = null;
                        /////
                        //OutgoingConduitLabel (string)
                        /////
                        try
                        {
                            // The outgoing conduit uses the source names OutgoingLabel,
                            // OutgoingInvert and OutgoingAngle. Its targets are named
                            // OutgoingConduit plus the field.
                            curProperty = curECInstance.GetPropertyValue("OutgoingLabel");
                        }
                        catch
                        {
                            curProperty = null;
                        }
                        try
                        {
                            curPropertyItem = curITInstance.ItemtypeValues["OutgoingConduitLabel"];
                        }
                        catch
                        {
                            curPropertyItem = null;
                        }
                        if (curProperty != null && curPropertyItem != null)
                        {
                            if (!curPropertyItem.IsReadOnly)
                            {
                                try
                                {
                                    curPropertyItem.StringValue = curProperty.StringValue;
                                }
                                catch
                                { }
                            }
                        }
                        if (curProperty != null)
                        {
                            // The outgoing link is found the same way, by "Link: " plus the
                            // outgoing label.
                            if (allInstances.Exists(x => x.ElemDesc == "Link: " + curProperty.StringValue && x.isGeometryModelInstance))
                            {
                                var curLinkInstance = allInstances.Find(x => x.ElemDesc == "Link: " + curProperty.StringValue && x.isGeometryModelInstance);
                                var curCustomItemHost = new Bentley.DgnPlatformNET.CustomItemHost(curLinkInstance.elem, false);
                                // Type, Size, isExisting and Prefix for the outgoing conduit come
                                // from this custom item.
                                var curECInstance2 = curCustomItemHost.GetCustomItem("SOLRIMEX_DU", "SOLRIMEX_StormSanConduit");
                                if (curECInstance2 != null)
                                {
                                    /////
                                    //OutgoingConduitType (string)
                                    /////
                                    try
                                    {
                                        curPropertyItem = curITInstance.ItemtypeValues["OutgoingConduitType"];
                                    }
                                    catch
                                    {
                                        curPropertyItem = null;
                                    }
                                    if (curPropertyItem != null)
                                    {
                                        if (!curPropertyItem.IsReadOnly)
                                        {
                                            try
                                            {
                                                curPropertyItem.StringValue = curECInstance2.GetAsString("Type");
                                            }
                                            catch
                                            { }
                                        }
                                    }
                                    /////
                                    //OutgoingConduitSize (string)
                                    /////
                                    try
                                    {
                                        curPropertyItem = curITInstance.ItemtypeValues["OutgoingConduitSize"];
                                    }
                                    catch
                                    {
                                        curPropertyItem = null;
                                    }
                                    if (curPropertyItem != null)
                                    {
                                        if (!curPropertyItem.IsReadOnly)
                                        {
                                            try
                                            {
                                                curPropertyItem.StringValue = curECInstance2.GetAsString("Size");
                                            }
                                            catch
                                            { }
                                        }
                                    }
                                    /////
                                    //OutgoingConduitExisting (bool)
                                    /////
                                    try
                                    {
                                        curPropertyItem = curITInstance.ItemtypeValues["OutgoingConduitisExisting"];
                                    }
                                    catch
                                    {
                                        curPropertyItem = null;
                                    }
                                    if (curPropertyItem != null)
                                    {
                                        if (!curPropertyItem.IsReadOnly)
                                        {
                                            try
                                            {
                                                // Copies isExisting into OutgoingConduitisExisting.
                                                curITInstance.ItemtypeValues.SetBoolean("OutgoingConduitisExisting", curECInstance2.GetBoolean("isExisting"));
                                            }
                                            catch
                                            { }
                                        }
                                    }
                                    /////
                                    //OutgoingConduitPrefix (string)
                                    /////
                                    try
                                    {
                                        curPropertyItem = curITInstance.ItemtypeValues["OutgoingConduitPrefix"];
                                    }
                                    catch
                                    {
                                        curPropertyItem = null;
                                    }
                                    if (curPropertyItem != null)
                                    {
                                        if (!curPropertyItem.IsReadOnly)
                                        {
                                            try
                                            {
                                                curPropertyItem.StringValue = curECInstance2.GetAsString("Prefix");
                                            }
                                            catch
                                            { }
                                        }
                                    }
                                }
                            }
                        }
                        curProperty = null;
                        curPropertyItem = null;
                        /////
                        //OutgoingConduitInvert (double)
                        /////
                        try
                        {
                            // The outgoing invert, converted to feet and rounded to 2 decimals.
                            curProperty = curECInstance.GetPropertyValue("OutgoingInvert");
                        }
                        catch
                        {
                            curProperty = null;
                        }
                        try
                        {
                            curPropertyItem = curITInstance.ItemtypeValues["OutgoingConduitInvert"];
                        }
                        catch
                        {
                            curPropertyItem = null;
                        }
                        if (curProperty != null && curPropertyItem != null)
                        {
                            if (!curPropertyItem.IsReadOnly)
                            {
                                var propCustomAttrContainer = curProperty.Property.GetLocalPrimaryCustomAttributes();
                                var CustomPropAttribute = propCustomAttrContainer.FirstOrDefault(x => x.ClassDefinition.Name == "HaestadUnitSpecification");
                                if (CustomPropAttribute != null)
                                {
                                    var curCustomProp = CustomPropAttribute.GetPropertyValue("HaestadUnit");
                                    if (curCustomProp != null)
                                    {
                                        try
                                        {
                                            double newElevation = convertLengthNum(curProperty.DoubleValue, curCustomProp.StringValue, "feet");
                                            newElevation = Math.Round(newElevation, 2);
                                            curPropertyItem.DoubleValue = newElevation;
                                        }
                                        catch
                                        {
                                        }
                                    }
                                }
                            }
                        }
                        curProperty = null;
                        curPropertyItem = null;
                        /////
                        //OutgoingConduitAngle (dobule)
                        /////
                        try
                        {
                            // The outgoing angle is mapped with the same eight sectors as the
                            // incoming ones.
                            curProperty = curECInstance.GetPropertyValue("OutgoingAngle");
                        }
                        catch
                        {
                            curProperty = null;
                        }
                        if (curProperty != null)
                        {
                            double newAngle = -1;
                            string newDirection = "NA";
                            try
                            {
                                newAngle = curProperty.DoubleValue;
                            }
                            catch
                            {
                                newAngle = -1;
                            }
                            /////
                            //OutgoingConduitAngle (double)
                            /////
                            try
                            {
                                curPropertyItem = curITInstance.ItemtypeValues["OutgoingConduitAngle"];
                            }
                            catch
                            {
                                curPropertyItem = null;
                            }
                            if (curPropertyItem != null)
                            {
                                if (!curPropertyItem.IsReadOnly)
                                {
                                    try
                                    {
                                        curPropertyItem.DoubleValue = newAngle;
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                            // For example, 180 gives W and 270 gives S.
                            if (newAngle >= 337.5)
                            {
                                newDirection = "E";
                            }
                            else if (newAngle >= 292.5)
                            {
                                newDirection = "SE";
                            }
                            else if (newAngle >= 247.5)
                            {
                                newDirection = "S";
                            }
                            else if (newAngle >= 202.5)
                            {
                                newDirection = "SW";
                            }
                            else if (newAngle >= 157.5)
                            {
                                newDirection = "W";
                            }
                            else if (newAngle >= 112.5)
                            {
                                newDirection = "NW";
                            }
                            else if (newAngle >= 67.5)
                            {
                                newDirection = "N";
                            }
                            else if (newAngle >= 22.5)
                            {
                                newDirection = "NE";
                            }
                            else if (newAngle >= 0)
                            {
                                newDirection = "E";
                            }
                            else
                            {
                                newDirection = "NA";
                            }
                            /////
                            //OutgoingConduitDirection (string)
                            /////
                            try
                            {
                                curPropertyItem = curITInstance.ItemtypeValues["OutgoingConduitDirection"];
                            }
                            catch
                            {
                                curPropertyItem = null;
                            }
                            if (curPropertyItem != null)
                            {
                                if (!curPropertyItem.IsReadOnly)
                                {
                                    try
                                    {
                                        curPropertyItem.StringValue = newDirection;
                                    }
                                    catch
                                    { }
                                }
                            }
                        }
                    }

                    //Connected Pipes
                    Bentley.ECObjects.Instance.IECPropertyValue ConduitSize = null;
                    // Connected-pipes summary. It reads back the node item's own Conduit1-5 and
                    // Outgoing fields, as set above or as already stored, and joins them into two
                    // texts.
                    Bentley.ECObjects.Instance.IECPropertyValue ConduitLabel = null;
                    Bentley.ECObjects.Instance.IECPropertyValue ConduitInvert = null;
                    Bentley.ECObjects.Instance.IECPropertyValue ConduitPrefix_Size = null;
                    Bentley.ECObjects.Instance.IECPropertyValue ConduitDirection = null;
                    // curStr_CP lists labels only. curStr_CP_WithInverts adds prefix-size,
                    // direction and rounded invert for each conduit.
                    string curStr_CP = "";
                    string curStr_CP_WithInverts = "";
                    // Cleared before each slot so that a field absent in one slot cannot carry
                    // over from the previous one.
                    ConduitSize = null;
                    ConduitLabel = null;
                    ConduitInvert = null;
                    ConduitPrefix_Size = null;
                    ConduitDirection = null;
                    try
                    {
                        ConduitSize = curITInstance.ItemtypeValues["Conduit1Size"];
                    }
                    catch
                    {
                        ConduitSize = null;
                    }
                    try
                    {
                        ConduitLabel = curITInstance.ItemtypeValues["Conduit1Label"];
                    }
                    catch
                    {
                        ConduitLabel = null;
                    }
                    try
                    {
                        ConduitInvert = curITInstance.ItemtypeValues["Conduit1Invert"];
                    }
                    catch
                    {
                        ConduitInvert = null;
                    }
                    try
                    {
                        // Prefix_Size is read here, but no step of this method writes it, so it
                        // holds whatever value the item already has.
                        ConduitPrefix_Size = curITInstance.ItemtypeValues["Conduit1Prefix_Size"];
                    }
                    catch
                    {
                        ConduitPrefix_Size = null;
                    }
                    try
                    {
                        ConduitDirection = curITInstance.ItemtypeValues["Conduit1Direction"];
                    }
                    catch
                    {
                        ConduitDirection = null;
                    }
                    // A slot counts as connected only when its Size item exists, its text is not
                    // exactly "0", and its label item exists. A slot whose size text is 0 is left
                    // out of both lists.
                    if (ConduitSize != null)
                    {
                        if (ConduitSize.StringValue != "0")
                        {
                            if (ConduitLabel != null)
                            {
                                curStr_CP = curStr_CP + "(IN) " + ConduitLabel.StringValue + ", ";
                                if (ConduitInvert != null && ConduitPrefix_Size != null && ConduitDirection != null)
                                {
                                    // The detailed entry also needs the invert, prefix-size and
                                    // direction items. If any is absent, the conduit appears only
                                    // in the short list. With label P-1, prefix-size PS, direction
                                    // N and invert 101.236, the entry is "(IN) P-1 PS N 101.24, ".
                                    curStr_CP_WithInverts = curStr_CP_WithInverts + "(IN) " + ConduitLabel.StringValue + " " + ConduitPrefix_Size.StringValue + " " + ConduitDirection.StringValue + " " + Math.Round(ConduitInvert.DoubleValue, 2).ToString() + ", ";
                                }
                            }
                        }
                    }
                    ConduitSize = null;
                    ConduitLabel = null;
                    ConduitInvert = null;
                    ConduitPrefix_Size = null;
                    ConduitDirection = null;
                    try
                    {
                        // Slot 2 is read back the same way.
                        ConduitSize = curITInstance.ItemtypeValues["Conduit2Size"];
                    }
                    catch
                    {
                        ConduitSize = null;
                    }
                    try
                    {
                        ConduitLabel = curITInstance.ItemtypeValues["Conduit2Label"];
                    }
                    catch
                    {
                        ConduitLabel = null;
                    }
                    try
                    {
                        ConduitInvert = curITInstance.ItemtypeValues["Conduit2Invert"];
                    }
                    catch
                    {
                        ConduitInvert = null;
                    }
                    try
                    {
                        ConduitPrefix_Size = curITInstance.ItemtypeValues["Conduit2Prefix_Size"];
                    }
                    catch
                    {
                        ConduitPrefix_Size = null;
                    }
                    try
                    {
                        ConduitDirection = curITInstance.ItemtypeValues["Conduit2Direction"];
                    }
                    catch
                    {
                        ConduitDirection = null;
                    }
                    // Slot 2 is included under the same size and label conditions.
                    if (ConduitSize != null)
                    {
                        if (ConduitSize.StringValue != "0")
                        {
                            if (ConduitLabel != null)
                            {
                                curStr_CP = curStr_CP + "(IN) " + ConduitLabel.StringValue + ", ";
                                if (ConduitInvert != null && ConduitPrefix_Size != null && ConduitDirection != null)
                                {
                                    curStr_CP_WithInverts = curStr_CP_WithInverts + "(IN) " + ConduitLabel.StringValue + " " + ConduitPrefix_Size.StringValue + " " + ConduitDirection.StringValue + " " + Math.Round(ConduitInvert.DoubleValue, 2).ToString() + ", ";
                                }
                            }
                        }
                    }
                    ConduitSize = null;
                    ConduitLabel = null;
                    ConduitInvert = null;
                    ConduitPrefix_Size = null;
                    ConduitDirection = null;
                    try
                    {
                        // Slot 3 is read back the same way.
                        ConduitSize = curITInstance.ItemtypeValues["Conduit3Size"];
                    }
                    catch
                    {
                        ConduitSize = null;
                    }
                    try
                    {
                        ConduitLabel = curITInstance.ItemtypeValues["Conduit3Label"];
                    }
                    catch
                    {
                        ConduitLabel = null;
                    }
                    try
                    {
                        ConduitInvert = curITInstance.ItemtypeValues["Conduit3Invert"];
                    }
                    catch
                    {
                        ConduitInvert = null;
                    }
                    try
                    {
                        ConduitPrefix_Size = curITInstance.ItemtypeValues["Conduit3Prefix_Size"];
                    }
                    catch
                    {
                        ConduitPrefix_Size = null;
                    }
                    try
                    {
                        ConduitDirection = curITInstance.ItemtypeValues["Conduit3Direction"];
                    }
                    catch
                    {
                        ConduitDirection = null;
                    }
                    // Slot 3 is included under the same conditions.
                    if (ConduitSize != null)
                    {
                        if (ConduitSize.StringValue != "0")
                        {
                            if (ConduitLabel != null)
                            {
                                curStr_CP = curStr_CP + "(IN) " + ConduitLabel.StringValue + ", ";
                                if (ConduitInvert != null && ConduitPrefix_Size != null && ConduitDirection != null)
                                {
                                    curStr_CP_WithInverts = curStr_CP_WithInverts + "(IN) " + ConduitLabel.StringValue + " " + ConduitPrefix_Size.StringValue + " " + ConduitDirection.StringValue + " " + Math.Round(ConduitInvert.DoubleValue, 2).ToString() + ", ";
                                }
                            }
                        }
                    }
                    ConduitSize = null;
                    ConduitLabel = null;
                    ConduitInvert = null;
                    ConduitPrefix_Size = null;
                    ConduitDirection = null;
                    try
                    {
                        // Slot 4 is read back the same way.
                        ConduitSize = curITInstance.ItemtypeValues["Conduit4Size"];
                    }
                    catch
                    {
                        ConduitSize = null;
                    }
                    try
                    {
                        ConduitLabel = curITInstance.ItemtypeValues["Conduit4Label"];
                    }
                    catch
                    {
                        ConduitLabel = null;
                    }
                    try
                    {
                        ConduitInvert = curITInstance.ItemtypeValues["Conduit4Invert"];
                    }
                    catch
                    {
                        ConduitInvert = null;
                    }
                    try
                    {
                        ConduitPrefix_Size = curITInstance.ItemtypeValues["Conduit4Prefix_Size"];
                    }
                    catch
                    {
                        ConduitPrefix_Size = null;
                    }
                    try
                    {
                        ConduitDirection = curITInstance.ItemtypeValues["Conduit4Direction"];
                    }
                    catch
                    {
                        ConduitDirection = null;
                    }
                    // Slot 4 is included under the same conditions.
                    if (ConduitSize != null)
                    {
                        if (ConduitSize.StringValue != "0")
                        {
                            if (ConduitLabel != null)
                            {
                                curStr_CP = curStr_CP + "(IN) " + ConduitLabel.StringValue + ", ";
                                if (ConduitInvert != null && ConduitPrefix_Size != null && ConduitDirection != null)
                                {
                                    curStr_CP_WithInverts = curStr_CP_WithInverts + "(IN) " + ConduitLabel.StringValue + " " + ConduitPrefix_Size.StringValue + " " + ConduitDirection.StringValue + " " + Math.Round(ConduitInvert.DoubleValue, 2).ToString() + ", ";
                                }
                            }
                        }
                    }
                    ConduitSize = null;
                    ConduitLabel = null;
                    ConduitInvert = null;
                    ConduitPrefix_Size = null;
                    ConduitDirection = null;
                    try
                    {
                        // Slot 5 is read back the same way.
                        ConduitSize = curITInstance.ItemtypeValues["Conduit5Size"];
                    }
                    catch
                    {
                        ConduitSize = null;
                    }
                    try
                    {
                        ConduitLabel = curITInstance.ItemtypeValues["Conduit5Label"];
                    }
                    catch
                    {
                        ConduitLabel = null;
                    }
                    try
                    {
                        ConduitInvert = curITInstance.ItemtypeValues["Conduit5Invert"];
                    }
                    catch
                    {
                        ConduitInvert = null;
                    }
                    try
                    {
                        ConduitPrefix_Size = curITInstance.ItemtypeValues["Conduit5Prefix_Size"];
                    }
                    catch
                    {
                        ConduitPrefix_Size = null;
                    }
                    try
                    {
                        ConduitDirection = curITInstance.ItemtypeValues["Conduit5Direction"];
                    }
                    catch
                    {
                        ConduitDirection = null;
                    }
                    // Slot 5 is included under the same conditions.
                    if (ConduitSize != null)
                    {
                        if (ConduitSize.StringValue != "0")
                        {
                            if (ConduitLabel != null)
                            {
                                curStr_CP = curStr_CP + "(IN) " + ConduitLabel.StringValue + ", ";
                                if (ConduitInvert != null && ConduitPrefix_Size != null && ConduitDirection != null)
                                {
                                    curStr_CP_WithInverts = curStr_CP_WithInverts + "(IN) " + ConduitLabel.StringValue + " " + ConduitPrefix_Size.StringValue + " " + ConduitDirection.StringValue + " " + Math.Round(ConduitInvert.DoubleValue, 2).ToString() + ", ";
                                }
                            }
                        }
                    }
                    ConduitSize = null;
                    ConduitLabel = null;
                    ConduitInvert = null;
                    ConduitPrefix_Size = null;
                    ConduitDirection = null;
                    try
                    {
                        // The outgoing fields are read back last, so the outgoing entry comes
                        // after all incoming ones.
                        ConduitSize = curITInstance.ItemtypeValues["OutgoingConduitSize"];
                    }
                    catch
                    {
                        ConduitSize = null;
                    }
                    try
                    {
                        ConduitLabel = curITInstance.ItemtypeValues["OutgoingConduitLabel"];
                    }
                    catch
                    {
                        ConduitLabel = null;
                    }
                    try
                    {
                        ConduitInvert = curITInstance.ItemtypeValues["OutgoingConduitInvert"];
                    }
                    catch
                    {
                        ConduitInvert = null;
                    }
                    try
                    {
                        ConduitPrefix_Size = curITInstance.ItemtypeValues["OutgoingConduitPrefix_Size"];
                    }
                    catch
                    {
                        ConduitPrefix_Size = null;
                    }
                    try
                    {
                        ConduitDirection = curITInstance.ItemtypeValues["OutgoingConduitDirection"];
                    }
                    catch
                    {
                        ConduitDirection = null;
                    }
                    if (ConduitSize != null)
                    {
                        if (ConduitSize.StringValue != "0")
                        {
                            if (ConduitLabel != null)
                            {
                                // The outgoing entry is marked (OUT) in place of (IN).
                                curStr_CP = curStr_CP + "(OUT) " + ConduitLabel.StringValue + ", ";
                                if (ConduitInvert != null && ConduitPrefix_Size != null && ConduitDirection != null)
                                {
                                    curStr_CP_WithInverts = curStr_CP_WithInverts + "(OUT) " + ConduitLabel.StringValue + " " + ConduitPrefix_Size.StringValue + " " + ConduitDirection.StringValue + " " + Math.Round(ConduitInvert.DoubleValue, 2).ToString() + ", ";
                                }
                            }
                        }
                    }
                    // Trim removes the trailing space first so TrimEnd can then drop the final
                    // comma. "(IN) P-1, (OUT) P-2, " becomes "(IN) P-1, (OUT) P-2". With no
                    // connected slots, both texts stay empty.
                    curStr_CP = curStr_CP.Trim();
                    curStr_CP = curStr_CP.TrimEnd(',');
                    curStr_CP_WithInverts = curStr_CP_WithInverts.Trim();
                    curStr_CP_WithInverts = curStr_CP_WithInverts.TrimEnd(',');
                    curPropertyItem = null;
                    try
                    {
                        // The short list goes to ConnectedPipes. An empty list is still written,
                        // clearing older text.
                        curPropertyItem = curITInstance.ItemtypeValues["ConnectedPipes"];
                    }
                    catch
                    {
                        curPropertyItem = null;
                    }
                    if (curPropertyItem != null)
                    {
                        if (!curPropertyItem.IsReadOnly)
                        {
                            try
                            {
                                curPropertyItem.StringValue = curStr_CP;
                            }
                            catch
                            {
                            }
                        }
                    }
                    curPropertyItem = null;
                    try
                    {
                        // The detailed list goes to ConnectedPipes_withInverts.
                        curPropertyItem = curITInstance.ItemtypeValues["ConnectedPipes_withInverts"];
                    }
                    catch
                    {
                        curPropertyItem = null;
                    }
                    if (curPropertyItem != null)
                    {
                        if (!curPropertyItem.IsReadOnly)
                        {
                            try
                            {
                                curPropertyItem.StringValue = curStr_CP_WithInverts;
                            }
                            catch
                            {
                            }
                        }
                    }
                }
                /////
                //UtilityConduit
                /////
                else if (curITInstance.ItemtypeValues.ClassDefinition.DisplayLabel == "SOLRIMEX_UtilityConduit")
                {
                    // needsElem records that the diameter could not be taken from the link
                    // presentation instance. In that case the LinkGeometry instance is tried
                    // instead.
                    bool needsElem = false;
                    /////
                    //CLASS_SU_Link_Presentation
                    /////
                    try
                    {
                        // Utility conduits read their diameter from the link presentation class
                        // first.
                        curECInstance = elCollection.First(x => x.ClassDefinition.Name == "CLASS_SU_Link_Presentation");
                    }
                    catch
                    {
                        curECInstance = null;
                        // An absent presentation instance sends the code straight to the fallback.
                        needsElem = true;
                    }
                    if (curECInstance != null)
                    {
                        /////
                        //Diameter
                        /////
                        curProperty = null;
                        curPropertyItem = null;
                        try
                        {
                            // PROP_SU_Diameter is treated as meters by the conversion below.
                            curProperty = curECInstance.GetPropertyValue("PROP_SU_Diameter");
                        }
                        catch
                        {
                            curProperty = null;
                        }
                        try
                        {
                            curPropertyItem = curITInstance.ItemtypeValues["Size"];
                        }
                        catch
                        {
                            curPropertyItem = null;
                        }
                        if (curProperty != null && curPropertyItem != null)
                        {
                            if (!curPropertyItem.IsReadOnly)
                            {
                                // Multiplying meters by 39.3701 gives inches, rounded to 2
                                // decimals before the inch mark. 0.2 becomes 7.87". 0.3048 becomes
                                // 12.0000065, rounded to 12 and printed as 12". The number prints
                                // with the current culture's decimal separator.
                                try
                                {
                                    //convert from meters to inches
                                    curPropertyItem.StringValue = (Math.Round(curProperty.DoubleValue * 39.3701, 2)).ToString() + "\"";
                                }
                                catch
                                {
                                    // A failed write also triggers the fallback.
                                    needsElem = true;
                                }
                            }
                        }
                        else
                        {
                            // An absent diameter or an absent Size item triggers the fallback. A
                            // read-only Size item does not, because that case matches neither
                            // branch and needsElem stays false.
                            needsElem = true;
                        }
                    }
                    else
                    {
                        // With no presentation instance at all, LinkGeometry is the only source.
                        needsElem = true;
                    }
                    /////
                    //LinkGeometry
                    /////
                    if (needsElem)
                    {
                        // LinkGeometry is matched by exact class name.
                        try
                        {
                            curECInstance = elCollection.First(x => x.ClassDefinition.Name == "LinkGeometry");
                        }
                        catch
                        {
                            curECInstance = null;
                        }
                        if (curECInstance != null)
                        {
                            /////
                            //Diameter
                            /////
                            curProperty = null;
                            curPropertyItem = null;
                            try
                            {
                                // InsideDiameter is used as the diameter and treated as meters,
                                // like the primary source.
                                curProperty = curECInstance.GetPropertyValue("InsideDiameter");
                            }
                            catch
                            {
                                curProperty = null;
                            }
                            try
                            {
                                curPropertyItem = curITInstance.ItemtypeValues["Size"];
                            }
                            catch
                            {
                                curPropertyItem = null;
                            }
                            if (curProperty != null && curPropertyItem != null)
                            {
                                if (!curPropertyItem.IsReadOnly)
                                {
                                    // Same meters-to-inches rounding as the primary source. A
                                    // failure here leaves Size unchanged, with no further
                                    // fallback.
                                    try
                                    {
                                        //convert from meters to inches
                                        curPropertyItem.StringValue = (Math.Round(curProperty.DoubleValue * 39.3701, 2)).ToString() + "\"";
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                        }
                    }
                }
                // Saves this pass's changes for every instance that passed the filters. Instances
                // of other item classes are saved without edits.
                curITInstance.ItemtypeValues.WriteChanges();
            }
        }
    }

}
