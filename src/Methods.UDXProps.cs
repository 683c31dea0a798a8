/*
 * Synchronizes custom item-type data with civil geometry-model features in the active DGN file,
 * plus a few small angle and version helpers. removeExtraITInstances finds every instance of the
 * SOLRIMEX_DU item-type classes on elements and deletes those whose host is not a DU feature.
 * setUDXProps walks the item-type instances from GetDUItemTypeInstances and matches each to a DU
 * feature by ElemDesc. It copies selected values into a presentation EC instance on that feature's
 * element and writes the changes once per instance. Conduits also pull station, offset and
 * baseline values from the node item-type instances named by their start and stop nodes. The
 * remaining helpers decide from configuration variables whether coordinates are in meters, compute
 * bearing angles and map an angle to a compass label.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bentley.MstnPlatformNET;
using Bentley.DgnPlatformNET.Elements;
using Bentley.DgnPlatformNET.DgnEC;
using Bentley.ECObjects.Schema;
using Bentley.EC.Persistence.Query;
using Bentley.ECObjects.Instance;
using Bentley.DgnPlatformNET;
using Bentley.CifNET.GeometryModel.SDK;
using GaldaTo.Models;

namespace GaldaTo
{
  public partial class Methods
  {
    /// <summary>
    /// Deletes every item-type instance from the SOLRIMEX_DU custom item-type schema whose host
    /// element is not one of the DU features. Instances on DU features are kept.
    /// </summary>
    public static void removeExtraITInstances()
    {
      // The library name is appended to "DgnCustomItemTypes_" to form the schema name, so the
      // schema searched for is DgnCustomItemTypes_SOLRIMEX_DU.
      string itemTypeLibName = "SOLRIMEX_DU";
      // The DU feature list is read outside the try block, so an exception thrown here reaches the
      // caller instead of being swallowed.
      var duElements = GetDUFeatures();

      // Any exception inside this block ends the whole pass silently. Instances already deleted
      // before the failure stay deleted.
      try
        {
          // This scope covers all host types of the active file and is used only to locate the
          // schema. The instance search below uses a separate scope limited to elements.
          Bentley.DgnPlatformNET.DgnEC.FindInstancesScope scope = Bentley.DgnPlatformNET.DgnEC.FindInstancesScope.CreateScope(Session.Instance.GetActiveDgnFile(), new Bentley.DgnPlatformNET.DgnEC.FindInstancesScopeOption(Bentley.DgnPlatformNET.DgnEC.DgnECHostType.All, false));
          // Requests schema version 1.0 with LatestCompatible matching, so a newer compatible
          // version of the schema is also accepted.
          var itemtypeschema = Bentley.DgnPlatformNET.DgnEC.DgnECManager.Manager.LocateSchemaInScope(scope, "DgnCustomItemTypes_" + itemTypeLibName, 1, 0, Bentley.ECObjects.Schema.SchemaMatchType.LatestCompatible);

          List<IECClass> list = new List<IECClass>();

          IECClass[] classlist;
          // When the schema is not found, classlist stays empty and the query below is built with
          // no classes.
          if (itemtypeschema != null)
          {
            var itemtypeclasslist = itemtypeschema.GetClasses();
            foreach (var curclassdefn in itemtypeclasslist)
            {
              list.Add(curclassdefn);
            }
            classlist = list.ToArray();
          }
          else
          {
            classlist = list.ToArray();
          }

          // Builds one query over every class of the item-type library, so instances of any of its
          // item types are returned in a single search.
          var ecQuery = new ECQuery(classlist);

          ecQuery.SelectClause.SelectAllProperties = true;

          var options = new Bentley.DgnPlatformNET.DgnEC.FindInstancesScopeOption(Bentley.DgnPlatformNET.DgnEC.DgnECHostType.Element, false);
          // Public child elements are searched as well, so instances attached to children of
          // complex elements are found too.
          options.SearchPublicChildren = true;

          var elementCollection = Bentley.DgnPlatformNET.DgnEC.DgnECManager.Manager.FindInstances(Bentley.DgnPlatformNET.DgnEC.FindInstancesScope.CreateScope(Session.Instance.GetActiveDgnFile(), options), ecQuery);

          foreach (var curinstance in elementCollection)
          {
            // An instance is kept when its host element's id, cast to long, equals the ElemID of
            // any DU feature. For example, an instance on element 1234 survives only if some DU
            // feature has ElemID 1234.
            if (duElements.Exists(x => x.ElemID == (long)curinstance.Element.ElementId))
            {
              continue;
            }

            
            // Instances whose host is not a DU feature are deleted, including instances on
            // elements that are not civil features at all.
            curinstance.Delete();
            
          }
        }
      catch
      {
        
      }

    }

    public static void setUDXProps()
    {
      // This list is used both as the set of instances to process and as the lookup table for node
      // instances when conduits are handled.
      var exItemTypes = GetDUItemTypeInstances();
      var duElements = GetDUFeatures();



      foreach (DUItemTypeInstance curITInstance in exItemTypes)
      {

        // Only instances flagged as geometry-model instances are copied. The full list is still
        // searched later for conduit nodes.
        if (!curITInstance.isGeometryModelInstance)
          continue;

        IECPropertyValue sourceValue = null;
        IECPropertyValue targetValue = null;
        IDgnECInstance presentationInstance = null;

        // This check must come before the DisplayLabel test, which dereferences ItemtypeValues.
        if (curITInstance.ItemtypeValues == null)
          continue;

        // Instances are matched to features by ElemDesc, not by element id. When several features
        // share a description, Find below returns the first one.
        if (!duElements.Exists(x => x.ElemDesc == curITInstance.ElemDesc))
        {
          continue;
        }

        DUFeature curfeat = duElements.Find(x => x.ElemDesc == curITInstance.ElemDesc);

        // Collects every EC instance on the feature's element across all classes. The presentation
        // instance that receives the values is picked from this list by class name.
        var eltProps = Bentley.DgnPlatformNET.DgnEC.DgnECManager.Manager.GetElementProperties(curfeat.elem, Bentley.DgnPlatformNET.DgnEC.ECQueryProcessFlags.SearchAllClasses);

        // The item-type class display label selects which presentation class is targeted and which
        // properties are copied. Labels that match no branch leave presentationInstance null, so
        // nothing is written.
        if (curITInstance.ItemtypeValues.ClassDefinition.DisplayLabel == "SOLRIMEX_StormSanConduit")
        {

          // An empty string means the node name could not be read. The node lookups further down
          // are skipped in that case.
          string strStartNode = "";
          string strStopNode = "";

          try
          {
            // Start and stop node names are read here, before presentationInstance is reassigned to
            // the conduit manager instance below. Moving this block after that reassignment would look up the
            // node properties on the wrong instance. First throws when no class matches, and the
            // catch turns that into null.
            presentationInstance = eltProps.First(x => x.ClassDefinition.Name == "CLASS_SU_Link_Presentation");
          }
          catch
          {
            presentationInstance = null;
          }

          if (presentationInstance != null)
          {
            sourceValue = null;
            targetValue = null;
            try
            {
              // GetPropertyValue failures are caught and treated as a missing value, so a conduit
              // without a start node still gets its other properties copied.
              sourceValue = presentationInstance.GetPropertyValue("PROP_SU_StartNode");
            }
            catch
            {
              sourceValue = null;
            }
            if (sourceValue != null)
            {
              try
              {
                strStartNode = sourceValue.StringValue;
              }
              catch { }
            }


            sourceValue = null;
            targetValue = null;
            try
            {
              sourceValue = presentationInstance.GetPropertyValue("PROP_SU_StopNode");
            }
            catch
            {
              sourceValue = null;
            }
            if (sourceValue != null)
            {
              try
              {
                strStopNode = sourceValue.StringValue;
              }
              catch { }
            }

          }


          try
          {
            // presentationInstance now points at the conduit manager presentation. All writes
            // below, and the single WriteChanges at the end, apply to this instance, not the link
            // presentation.
            presentationInstance = eltProps.First(x => x.ClassDefinition.Name == "ConduitElementManager_Presentation");
          }
          catch
          {
            presentationInstance = null;
          }

          if (presentationInstance != null)
          {

            sourceValue = null;
            targetValue = null;

            try
            {
              // The item-type "Type" value is copied into Type_SOLRIMEX. Each copy needs both
              // values present and the target writable. Otherwise it is skipped without affecting
              // the other copies.
              sourceValue = curITInstance.ItemtypeValues["Type"];
            }
            catch
            {
              sourceValue = null;
            }

            try
            {
              targetValue = presentationInstance.GetPropertyValue("Type_SOLRIMEX");
            }
            catch
            {
              targetValue = null;
            }

            if (sourceValue != null && targetValue != null)
            {
              // Read-only target properties are left unchanged, with no error reported.
              if (!targetValue.IsReadOnly)
              {
                try
                {
                  targetValue.StringValue = sourceValue.StringValue;
                }
                catch { }
              }

            }

            sourceValue = null;
            targetValue = null;

            try
            {
              // For conduits, the item-type "Suffix" value supplies Existing_Action_SOLRIMEX.
              // Nodes use Existing_Action_Label for the same target instead.
              sourceValue = curITInstance.ItemtypeValues["Suffix"];
            }
            catch
            {
              sourceValue = null;
            }

            try
            {
              targetValue = presentationInstance.GetPropertyValue("Existing_Action_SOLRIMEX");
            }
            catch
            {
              targetValue = null;
            }

            if (sourceValue != null && targetValue != null)
            {
              if (!targetValue.IsReadOnly)
              {
                try
                {
                  targetValue.StringValue = sourceValue.StringValue;
                }
                catch { }
              }
            }


            sourceValue = null;
            targetValue = null;

            if (strStartNode != "")
            {
              // Node instances are found by the ElemDesc pattern "Node: " plus the node name. For
              // example, a start node named A matches the instance whose ElemDesc is "Node: A".
              // The first match wins when there are duplicates.
              if (exItemTypes.Exists(x => x.ElemDesc == "Node: " + strStartNode))
              {
                var curnode = exItemTypes.Find(x => x.ElemDesc == "Node: " + strStartNode);

                try
                {
                  // The node instance is taken from the unfiltered list, so it need not be a
                  // geometry-model instance. If its ItemtypeValues is null, the indexer throws and
                  // the catch turns the value into null.
                  sourceValue = curnode.ItemtypeValues["Station"];
                }
                catch
                {
                  sourceValue = null;
                }

                try
                {
                  targetValue = presentationInstance.GetPropertyValue("Start_Station_SOLRIMEX");
                }
                catch
                {
                  targetValue = null;
                }

                if (sourceValue != null && targetValue != null)
                {
                  if (!targetValue.IsReadOnly)
                  {
                    try
                    {
                      // The station is copied as a string, while the offset below is copied as a
                      // double.
                      targetValue.StringValue = sourceValue.StringValue;
                    }
                    catch { }
                  }

                }

                try
                {
                  sourceValue = curnode.ItemtypeValues["Offset"];
                }
                catch
                {
                  sourceValue = null;
                }

                try
                {
                  targetValue = presentationInstance.GetPropertyValue("Start_Offset_SOLRIMEX");
                }
                catch
                {
                  targetValue = null;
                }

                if (sourceValue != null && targetValue != null)
                {
                  if (!targetValue.IsReadOnly)
                  {
                    try
                    {
                      // The offset is transferred through DoubleValue. If either side is not
                      // numeric, the conversion throws, the catch swallows it and the target keeps
                      // its old value.
                      targetValue.DoubleValue = sourceValue.DoubleValue;
                    }
                    catch { }
                  }

                }



                try
                {
                  sourceValue = curnode.ItemtypeValues["BaselineName"];
                }
                catch
                {
                  sourceValue = null;
                }

                try
                {
                  targetValue = presentationInstance.GetPropertyValue("Start_BLFeatureName_SOLRIMEX");
                }
                catch
                {
                  targetValue = null;
                }

                if (sourceValue != null && targetValue != null)
                {
                  if (!targetValue.IsReadOnly)
                  {
                    try
                    {
                      targetValue.StringValue = sourceValue.StringValue;
                    }
                    catch { }
                  }

                }

              }
            }

            sourceValue = null;
            targetValue = null;

            if (strStopNode != "")
            {
              if (exItemTypes.Exists(x => x.ElemDesc == "Node: " + strStopNode))
              {
                var curnode = exItemTypes.Find(x => x.ElemDesc == "Node: " + strStopNode);

                try
                {
                  // The stop-node block mirrors the start-node block, writing the same three node
                  // values into the Stop_ properties instead of the Start_ ones.
                  sourceValue = curnode.ItemtypeValues["Station"];
                }
                catch
                {
                  sourceValue = null;
                }

                try
                {
                  targetValue = presentationInstance.GetPropertyValue("Stop_Station_SOLRIMEX");
                }
                catch
                {
                  targetValue = null;
                }

                if (sourceValue != null && targetValue != null)
                {
                  if (!targetValue.IsReadOnly)
                  {
                    try
                    {
                      targetValue.StringValue = sourceValue.StringValue;
                    }
                    catch { }
                  }

                }

                try
                {
                  sourceValue = curnode.ItemtypeValues["Offset"];
                }
                catch
                {
                  sourceValue = null;
                }

                try
                {
                  targetValue = presentationInstance.GetPropertyValue("Stop_Offset_SOLRIMEX");
                }
                catch
                {
                  targetValue = null;
                }

                if (sourceValue != null && targetValue != null)
                {
                  if (!targetValue.IsReadOnly)
                  {
                    try
                    {
                      targetValue.DoubleValue = sourceValue.DoubleValue;
                    }
                    catch { }
                  }

                }



                try
                {
                  sourceValue = curnode.ItemtypeValues["BaselineName"];
                }
                catch
                {
                  sourceValue = null;
                }

                try
                {
                  targetValue = presentationInstance.GetPropertyValue("Stop_BLFeatureName_SOLRIMEX");
                }
                catch
                {
                  targetValue = null;
                }

                if (sourceValue != null && targetValue != null)
                {
                  if (!targetValue.IsReadOnly)
                  {
                    try
                    {
                      targetValue.StringValue = sourceValue.StringValue;
                    }
                    catch { }
                  }

                }
              }
            }
          }

        }
        else if (curITInstance.ItemtypeValues.ClassDefinition.DisplayLabel == "SOLRIMEX_StormSanNode")
        {

          try
          {
            // A catch basin presentation is tried first. The manhole presentation is used only
            // when no catch basin class is on the element.
            presentationInstance = eltProps.First(x => x.ClassDefinition.Name == "CatchBasinElementManager_Presentation");
          }
          catch
          {
            presentationInstance = null;
          }

          if(presentationInstance == null)
          {
            try
            {
              presentationInstance = eltProps.First(x => x.ClassDefinition.Name == "ManholeElementManager_Presentation");
            }
            catch
            {
              presentationInstance = null;
            }
          }

          if (presentationInstance != null)
          {

            sourceValue = null;
            targetValue = null;

            try
            {
              sourceValue = curITInstance.ItemtypeValues["Type"];
            }
            catch
            {
              sourceValue = null;
            }

            try
            {
              targetValue = presentationInstance.GetPropertyValue("Type_SOLRIMEX");
            }
            catch
            {
              targetValue = null;
            }

            if (sourceValue != null && targetValue != null)
            {
              if (!targetValue.IsReadOnly)
              {
                try
                {
                  targetValue.StringValue = sourceValue.StringValue;
                }
                catch { }
              }

            }

            sourceValue = null;
            targetValue = null;

            try
            {
              // Node action text comes from Existing_Action_Label, unlike conduits, which use
              // Suffix.
              sourceValue = curITInstance.ItemtypeValues["Existing_Action_Label"];
            }
            catch
            {
              sourceValue = null;
            }

            try
            {
              targetValue = presentationInstance.GetPropertyValue("Existing_Action_SOLRIMEX");
            }
            catch
            {
              targetValue = null;
            }

            if (sourceValue != null && targetValue != null)
            {
              if (!targetValue.IsReadOnly)
              {
                try
                {
                  targetValue.StringValue = sourceValue.StringValue;
                }
                catch { }
              }

            }

            sourceValue = null;
            targetValue = null;

            try
            {
              sourceValue = curITInstance.ItemtypeValues["BaselineName"];
            }
            catch
            {
              sourceValue = null;
            }

            try
            {
              targetValue = presentationInstance.GetPropertyValue("BaselineName_SOLRIMEX");
            }
            catch
            {
              targetValue = null;
            }

            if (sourceValue != null && targetValue != null)
            {
              if (!targetValue.IsReadOnly)
              {
                try
                {
                  targetValue.StringValue = sourceValue.StringValue;
                }
                catch { }
              }

            }

            sourceValue = null;
            targetValue = null;

            try
            {
              // Station, offset, absolute offset and offset side are all copied through
              // StringValue for nodes, including the offset that conduits copy as a double.
              sourceValue = curITInstance.ItemtypeValues["Station"];
            }
            catch
            {
              sourceValue = null;
            }

            try
            {
              targetValue = presentationInstance.GetPropertyValue("Baseline_Station_SOLRIMEX");
            }
            catch
            {
              targetValue = null;
            }

            if (sourceValue != null && targetValue != null)
            {
              if (!targetValue.IsReadOnly)
              {
                try
                {
                  targetValue.StringValue = sourceValue.StringValue;
                }
                catch { }
              }

            }


            sourceValue = null;
            targetValue = null;

            try
            {
              sourceValue = curITInstance.ItemtypeValues["Offset"];
            }
            catch
            {
              sourceValue = null;
            }

            try
            {
              targetValue = presentationInstance.GetPropertyValue("Baseline_Offset_SOLRIMEX");
            }
            catch
            {
              targetValue = null;
            }

            if (sourceValue != null && targetValue != null)
            {
              if (!targetValue.IsReadOnly)
              {
                try
                {
                  targetValue.StringValue = sourceValue.StringValue;
                }
                catch { }
              }

            }

            sourceValue = null;
            targetValue = null;

            try
            {
              sourceValue = curITInstance.ItemtypeValues["AbsOffset"];
            }
            catch
            {
              sourceValue = null;
            }

            try
            {
              targetValue = presentationInstance.GetPropertyValue("Baseline_Offset_Abs_SOLRIMEX");
            }
            catch
            {
              targetValue = null;
            }

            if (sourceValue != null && targetValue != null)
            {
              if (!targetValue.IsReadOnly)
              {
                try
                {
                  targetValue.StringValue = sourceValue.StringValue;
                }
                catch { }
              }

            }


            sourceValue = null;
            targetValue = null;

            try
            {
              sourceValue = curITInstance.ItemtypeValues["OffsetSide"];
            }
            catch
            {
              sourceValue = null;
            }

            try
            {
              targetValue = presentationInstance.GetPropertyValue("Baseline_Offset_Side_SOLRIMEX");
            }
            catch
            {
              targetValue = null;
            }

            if (sourceValue != null && targetValue != null)
            {
              if (!targetValue.IsReadOnly)
              {
                try
                {
                  targetValue.StringValue = sourceValue.StringValue;
                }
                catch { }
              }

            }
          }
        }
        else if (curITInstance.ItemtypeValues.ClassDefinition.DisplayLabel == "SOLRIMEX_UtilityConduit")
        {
          // Utility conduits skip the rest of the loop body, so no WriteChanges call is made for
          // them.
          continue;
        }

        // Saves the copied presentation values with the feature's element.
        if (presentationInstance != null)
          presentationInstance.WriteChanges();
      }
    }

    /// <summary>
    /// Returns false only when reading or parsing the configuration variables throws. On true,
    /// coordsinMeters carries the decision.
    /// </summary>
    public static bool getORDVersion(out bool coordsinMeters)
    {

      // A variable that is not defined leaves its number at 0. With both undefined, the method
      // returns true with coordsinMeters false.
      int verGen = 0;
      int verMaj = 0;
      try
      {
        if (ConfigurationManager.IsVariableDefined("_USTN_PRODUCT_VERSION_GENERATION"))
        {
          // Int32.Parse throws on a non-numeric value, and the catch below turns that into a false
          // return with coordsinMeters false.
          verGen = Int32.Parse(ConfigurationManager.GetVariable("_USTN_PRODUCT_VERSION_GENERATION"));
        }
        if (ConfigurationManager.IsVariableDefined("_USTN_PRODUCT_VERSION_MAJOR"))
        {
          verMaj = Int32.Parse(ConfigurationManager.GetVariable("_USTN_PRODUCT_VERSION_MAJOR"));
        }

        coordsinMeters = false;
        // Generation above 10 means meters regardless of major version. At generation 10 or below,
        // major 12 or higher means meters. For example, generation 10 with major 12 gives true,
        // and generation 10 with major 11 gives false.
        if (verGen > 10)
        {
          coordsinMeters = true;
        }
        else if (verGen <= 10)
        {
          if (verMaj >= 12)
          {
            coordsinMeters = true;
          }
          else
          {
            coordsinMeters = false;
          }
        }
        else
        {
          coordsinMeters = true;
        }


        return true;
      }
      catch (Exception)
      {
        coordsinMeters = false;
        return false;
      }
    }

    public static double getBearingAngle(double pt1x, double pt1y, double pt2x, double pt2y)
    {
      // Atan2 gives the angle of the vector from point 1 to point 2, counterclockwise from the
      // positive X axis, in the range -π to π.
      double at2 = Math.Atan2(pt2y - pt1y, pt2x - pt1x);
      // Negative angles are shifted into 0 to 2π. For example, a vector (0, -1) gives -π/2, which
      // becomes 3π/2 and is returned as 270 degrees.
      if (at2 < 0.0)
        at2 += 2 * Math.PI;
      return RadiansToDegrees(at2);
    }

    public static double getBearingAngleFromLatLong(double pt1Lat, double pt1Long, double pt2Lat, double pt2Long)
    {
      // X and Y are the components of the initial great-circle bearing from point 1 to point 2.
      // Latitudes and longitudes are expected in degrees.
      double X = Math.Cos(DegreesToRadians(pt1Lat)) * Math.Sin(DegreesToRadians(pt2Lat)) - Math.Sin(DegreesToRadians(pt1Lat)) * Math.Cos(DegreesToRadians(pt2Lat)) * Math.Cos(DegreesToRadians(pt2Long - pt1Long));
      double Y = Math.Sin(DegreesToRadians(pt2Long - pt1Long)) * Math.Cos(DegreesToRadians(pt2Lat));
      // Adding 2π before the modulo maps the atan2 result into 0 to 2π. The result stays in
      // radians, measured clockwise from north, unlike getBearingAngle, which returns degrees
      // counterclockwise from the X axis.
      double Bearing = (Math.Atan2(Y, X) + 2 * Math.PI) % (2 * Math.PI);

      return Bearing;
    }

    public static double DegreesToRadians(double angle)
    {
      return angle * Math.PI / 180;
    }

    public static double RadiansToDegrees(double radians)
    {
      return radians * 180 / Math.PI;
    }

    public static string AngleToDirection(double angle)
    {
      string strOrientation = "";

      // The angle is read in degrees counterclockwise from east, in 45-degree sectors centered on
      // each direction. For example, 300 falls in 292.5 to 337.5 and gives "SE", and both 350 and
      // 10 give "E". Negative input gives "NA", and values of 360 or more give "E".
      if (angle >= 337.5)
        strOrientation = "E";
      else if (angle >= 292.5)
        strOrientation = "SE";
      else if (angle >= 247.5)
        strOrientation = "S";
      else if (angle >= 202.5)
        strOrientation = "SW";
      else if (angle >= 157.5)
        strOrientation = "W";
      else if (angle >= 112.5)
        strOrientation = "NW";
      else if (angle >= 67.5)
        strOrientation = "N";
      else if (angle >= 22.5)
        strOrientation = "NE";
      else if (angle >= 0)
        strOrientation = "E";
      else
        strOrientation = "NA";

      return strOrientation;
    }



   

  }
}
