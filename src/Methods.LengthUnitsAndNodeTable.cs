/*
 * Converts lengths between named units and builds per-node lists of connected pipe records from
 * the drawing's features. convertLengthNum multiplies a value by a fixed factor chosen by a source
 * and target unit name. generateNodeTable reads each conduit's label, size, inverts, end-node
 * names and end bearings from its EC property instances, turning each length into inches or feet
 * through convertLengthNum. It then attaches one OUT record to the start node's feature and one IN
 * record to the stop node's feature. The same feature list is both walked for conduits and
 * returned carrying the records.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bentley.DgnPlatformNET.DgnEC;
using Bentley.ECObjects.Instance;
using Bentley.GeometryNET;
using GaldaTo.Models;

namespace GaldaTo
{
    public partial class Methods
    {
        /// <summary>
        /// Convert a number between units.
        /// </summary>
        /// <param name="curValue">The value to convert.</param>
        /// <param name="curunit">The unit it is currently in.</param>
        /// <param name="toUnit">The unit to convert it to.</param>
        static public double convertLengthNum(double curValue, string curunit, string toUnit)
        {
            // HaestadUnit: CentimeterLength
            if (curunit == "centimeters")
            {
                // Unit names are matched with exact, case-sensitive string equality, so
                // "Centimeters" or a null name matches no branch. Each branch is a single
                // multiplication by a factor from the source unit to the target, with no
                // intermediate base unit. For example, 10 centimeters to inches gives 10 *
                // 0.393701 = 3.93701.
                if (toUnit == "centimeters") return curValue * 1e0;
                if (toUnit == "decimeters") return curValue * 1e-1;
                if (toUnit == "feet") return curValue * 3.28084e-2;
                if (toUnit == "inches") return curValue * 3.93701e-1;
                if (toUnit == "kilometers") return curValue * 1e-5;
                if (toUnit == "meters") return curValue * 1e-2;
                // "mfeet" and "millifeet" take the same factor as each other in every source
                // block, so they give identical results as targets. From centimeters, 1 cm gives
                // 32.8084 of either.
                if (toUnit == "mfeet") return curValue * 32.8084;
                if (toUnit == "miles") return curValue * 6.2137e-6;
                if (toUnit == "millifeet") return curValue * 32.8084;
                if (toUnit == "millimeters") return curValue * 1e1;
                if (toUnit == "usSurveyFoot") return curValue * 0.0328084;
                if (toUnit == "yards") return curValue * 1.09361e-2;
                // An unknown target name returns the value unchanged rather than throwing, so
                // callers cannot tell a failed lookup from a same-unit conversion.
                return curValue;
            }

            // HaestadUnit: DecimeterLength
            else if (curunit == "decimeters")
            {
                if (toUnit == "centimeters") return curValue * 1e1;
                if (toUnit == "decimeters") return curValue * 1e0;
                if (toUnit == "feet") return curValue * 3.28084e-1;
                if (toUnit == "inches") return curValue * 3.93701;
                if (toUnit == "kilometers") return curValue * 1e-4;
                if (toUnit == "meters") return curValue * 1e-1;
                if (toUnit == "mfeet") return curValue * 3.28084e2;
                if (toUnit == "miles") return curValue * 6.2137e-5;
                if (toUnit == "millifeet") return curValue * 328.084;
                if (toUnit == "millimeters") return curValue * 1e2;
                if (toUnit == "usSurveyFoot") return curValue * 0.328084;
                if (toUnit == "yards") return curValue * 1.09361e-1;
                return curValue;
            }

            // HaestadUnit: FootLength
            else if (curunit == "feet")
            {
                if (toUnit == "centimeters") return curValue * 3.048e1;
                if (toUnit == "decimeters") return curValue * 3.048;
                // Within this method, feet and usSurveyFoot convert to each other with a factor of
                // 1 in both directions. Every source block also uses the same factor for both of
                // them as targets.
                if (toUnit == "feet") return curValue * 1e0;
                if (toUnit == "inches") return curValue * 12;
                if (toUnit == "kilometers") return curValue * 3.048e-4;
                if (toUnit == "meters") return curValue * 3.048e-1;
                if (toUnit == "mfeet") return curValue * 1e3;
                if (toUnit == "miles") return curValue * 0.000189394;
                if (toUnit == "millifeet") return curValue * 1e3;
                if (toUnit == "millimeters") return curValue * 3.048e2;
                if (toUnit == "usSurveyFoot") return curValue * 1e0;
                // The factor is rounded to six digits, so 3 feet gives 0.999999 yards, not exactly
                // 1.
                if (toUnit == "yards") return curValue * 0.333333;
                return curValue;
            }

            // HaestadUnit: InchLength
            else if (curunit == "inches")
            {
                if (toUnit == "centimeters") return curValue * 2.54;
                if (toUnit == "decimeters") return curValue * 2.54e-1;
                if (toUnit == "feet") return curValue * 0.0833333;
                if (toUnit == "inches") return curValue * 1e0;
                if (toUnit == "kilometers") return curValue * 2.54e-5;
                if (toUnit == "meters") return curValue * 2.54e-2;
                if (toUnit == "mfeet") return curValue * 8.33333e1;
                if (toUnit == "miles") return curValue * 1.5783e-5;
                if (toUnit == "millifeet") return curValue * 8.33333e1;
                if (toUnit == "millimeters") return curValue * 2.54e1;
                if (toUnit == "usSurveyFoot") return curValue * 0.0833333;
                if (toUnit == "yards") return curValue * 0.0277778;
                // Like every block, an unmatched target falls through to the unchanged value.
                return curValue;
            }

            // HaestadUnit: KilometerLength
            else if (curunit == "kilometers")
            {
                if (toUnit == "centimeters") return curValue * 1e5;
                if (toUnit == "decimeters") return curValue * 1e4;
                if (toUnit == "feet") return curValue * 3280.84;
                if (toUnit == "inches") return curValue * 3.93701e4;
                if (toUnit == "kilometers") return curValue * 1e0;
                if (toUnit == "meters") return curValue * 1e3;
                if (toUnit == "mfeet") return curValue * 3.28084e6;
                if (toUnit == "miles") return curValue * 0.621371;
                if (toUnit == "millifeet") return curValue * 3.28084e6;
                if (toUnit == "millimeters") return curValue * 1e6;
                if (toUnit == "usSurveyFoot") return curValue * 3280.84;
                if (toUnit == "yards") return curValue * 1.09361e3;
                return curValue;
            }

            // HaestadUnit: MeterLength
            else if (curunit == "meters")
            {
                if (toUnit == "centimeters") return curValue * 1e2;
                if (toUnit == "decimeters") return curValue * 1e1;
                if (toUnit == "feet") return curValue * 3.28084;
                if (toUnit == "inches") return curValue * 3.93701e1;
                if (toUnit == "kilometers") return curValue * 1e-3;
                if (toUnit == "meters") return curValue * 1e0;
                if (toUnit == "mfeet") return curValue * 3.28084e3;
                if (toUnit == "miles") return curValue * 0.000621371;
                if (toUnit == "millifeet") return curValue * 3.28084e3;
                if (toUnit == "millimeters") return curValue * 1e3;
                if (toUnit == "usSurveyFoot") return curValue * 3.28084;
                if (toUnit == "yards") return curValue * 1.09361;
                // As an example, 0.3048 meters to inches gives 0.3048 * 39.3701 = 12.0000, which
                // the round-pipe size code later shows as 12".
                return curValue;
            }

            // HaestadUnit: MillifeetLength
            else if (curunit == "mfeet")
            {
                if (toUnit == "centimeters") return curValue * 3.048e-2;
                if (toUnit == "decimeters") return curValue * 3.048e-3;
                if (toUnit == "feet") return curValue * 1e-3;
                if (toUnit == "inches") return curValue * 0.012;
                if (toUnit == "kilometers") return curValue * 3.048e-7;
                // This equals 0.3048 / 1000, the meters factor for feet scaled down by a thousand.
                if (toUnit == "meters") return curValue * 0.00030480000000000004;
                if (toUnit == "mfeet") return curValue * 1e0;
                if (toUnit == "miles") return curValue * 1.89394e-7;
                if (toUnit == "millifeet") return curValue * 1e0;
                if (toUnit == "millimeters") return curValue * 3.048e-1;
                if (toUnit == "usSurveyFoot") return curValue * 1e-3;
                if (toUnit == "yards") return curValue * 0.333333e-3;
                return curValue;
            }

            // HaestadUnit: MileLength
            else if (curunit == "miles")
            {
                if (toUnit == "centimeters") return curValue * 1.60934e5;
                if (toUnit == "decimeters") return curValue * 1.60934e4;
                if (toUnit == "feet") return curValue * 5280;
                if (toUnit == "inches") return curValue * 6.336e4;
                if (toUnit == "kilometers") return curValue * 1.60934;
                if (toUnit == "meters") return curValue * 1.60934e3;
                if (toUnit == "mfeet") return curValue * 5.28e6;
                if (toUnit == "miles") return curValue * 1e0;
                if (toUnit == "millifeet") return curValue * 5.28e6;
                if (toUnit == "millimeters") return curValue * 1.60934e6;
                if (toUnit == "usSurveyFoot") return curValue * 5280;
                if (toUnit == "yards") return curValue * 1.76e3;
                return curValue;
            }

            // HaestadUnit: MillifootLength
            else if (curunit == "millifeet")
            {
                // The "millifeet" source block repeats the "mfeet" block factor for factor, so
                // both source names behave identically.
                if (toUnit == "centimeters") return curValue * 3.048e-2;
                if (toUnit == "decimeters") return curValue * 3.048e-3;
                if (toUnit == "feet") return curValue * 1e-3;
                if (toUnit == "inches") return curValue * 0.012;
                if (toUnit == "kilometers") return curValue * 3.048e-7;
                if (toUnit == "meters") return curValue * 0.00030480000000000004;
                if (toUnit == "mfeet") return curValue * 1e0;
                if (toUnit == "miles") return curValue * 1.89394e-7;
                if (toUnit == "millifeet") return curValue * 1e0;
                if (toUnit == "millimeters") return curValue * 3.048e-1;
                if (toUnit == "usSurveyFoot") return curValue * 1e-3;
                if (toUnit == "yards") return curValue * 0.333333e-3;
                return curValue;
            }

            // HaestadUnit: MillimeterLength
            else if (curunit == "millimeters")
            {
                if (toUnit == "centimeters") return curValue * 0.1;
                if (toUnit == "decimeters") return curValue * 1e-2;
                if (toUnit == "feet") return curValue * 3.28084e-3;
                if (toUnit == "inches") return curValue * 3.93701e-2;
                if (toUnit == "kilometers") return curValue * 1e-6;
                if (toUnit == "meters") return curValue * 1e-3;
                if (toUnit == "mfeet") return curValue * 3.28084;
                if (toUnit == "miles") return curValue * 6.2137e-7;
                if (toUnit == "millifeet") return curValue * 3.28084;
                if (toUnit == "millimeters") return curValue * 1e0;
                if (toUnit == "usSurveyFoot") return curValue * 3.28084e-3;
                if (toUnit == "yards") return curValue * 0.00109361;
                return curValue;
            }

            // HaestadUnit: USSurveyFootLength
            else if (curunit == "usSurveyFoot")
            {
                // The "usSurveyFoot" source block repeats the "feet" block factor for factor.
                if (toUnit == "centimeters") return curValue * 3.048e1;
                if (toUnit == "decimeters") return curValue * 3.048;
                if (toUnit == "feet") return curValue * 1e0;
                if (toUnit == "inches") return curValue * 12;
                if (toUnit == "kilometers") return curValue * 3.048e-4;
                if (toUnit == "meters") return curValue * 3.048e-1;
                if (toUnit == "mfeet") return curValue * 1e3;
                if (toUnit == "miles") return curValue * 0.000189394;
                if (toUnit == "millifeet") return curValue * 1e3;
                if (toUnit == "millimeters") return curValue * 3.048e2;
                if (toUnit == "usSurveyFoot") return curValue * 1e0;
                if (toUnit == "yards") return curValue * 0.333333;
                return curValue;
            }

            // HaestadUnit: YardLength
            else if (curunit == "yards")
            {
                if (toUnit == "centimeters") return curValue * 9.144e1;
                if (toUnit == "decimeters") return curValue * 9.144;
                if (toUnit == "feet") return curValue * 3;
                if (toUnit == "inches") return curValue * 36;
                if (toUnit == "kilometers") return curValue * 9.144e-4;
                if (toUnit == "meters") return curValue * 9.144e-1;
                if (toUnit == "mfeet") return curValue * 3e3;
                if (toUnit == "miles") return curValue * 0.000568182;
                if (toUnit == "millifeet") return curValue * 3e3;
                if (toUnit == "millimeters") return curValue * 9.144e2;
                if (toUnit == "usSurveyFoot") return curValue * 3;
                if (toUnit == "yards") return curValue * 1e0;
                // The yards factors are exact multiples of the feet ones: 3 feet, 36 inches and
                // 0.9144 meters per yard.
                return curValue;
            }

            else return curValue;
        }
        




        #region "LookupTableGeneration"
        /// <summary>
        /// Collects pipe data from every conduit feature in the drawing. Each conduit produces two
        /// connection records, one for the node the pipe leaves ("OUT") and one for the node it
        /// enters ("IN"). Features of other item types are skipped. Every property read is wrapped
        /// so that a missing property or class leaves its default value ("" or 0) instead of
        /// stopping the loop. Each record is added to the connected pipes of its node's feature,
        /// and the features are returned.
        /// </summary>
        static public List<DUFeature> generateNodeTable()
        {

            // The list returned here serves two roles. It is walked to find conduits, and it is
            // searched to find the node features that receive the pipe records.
            List<DUFeature> dufeatures = GetDUFeatures();
            // Both locals are declared outside the loop and reused by every property read below.
            // Each section resets them before use, so a value from one section or one feature does
            // not leak into the next.
            IECPropertyValue ecpropCheck = null;
            IDgnECInstance InstanceToUse = null;
            // Records are added only to an element's ConnectedPipesInfo, never to dufeatures
            // itself, so the enumeration is not disturbed by the additions made at its end.
            foreach (DUFeature DUF in dufeatures)
            {
               // Find Info on Geometry
                DgnECInstanceCollection ec = DgnECManager.Manager.GetElementProperties(DUF.elem, ECQueryProcessFlags.SearchAllClasses);

                // COLLECT Conduit Info //
                if (DUF.ItemTypeName == "SOLRIMEX_StormSanConduit")
                {
                    // OutPipeInfo describes the start-node end and InPipeInfo the stop-node end.
                    // Both are filled at the bottom of this block.
                    DUConnectedPipeInfo OutPipeInfo = new DUConnectedPipeInfo();
                    // Every field below keeps its default ("" or 0) whenever its class or property
                    // cannot be read, and those defaults are written into the records as they
                    // stand.
                    DUConnectedPipeInfo InPipeInfo = new DUConnectedPipeInfo();
                    string PipeName = "";
                    string size = "";
                    // NodeIN and NodeOut hold the start and stop node IDs read from the segment
                    // presentation.
                    int NodeIN = 0;
                    string StartNodeName = "";
                    double NodeIN_Inv = 0;
                    string NIDirection = "";
                    int NodeOut = 0;
                    string StopNodeName = "";
                    double NodeOutInv = 0;
                    string ODirection = "";
                    // Conduit Labels //
                    ecpropCheck = null;
                    // First throws when no instance of the class exists, and the catch turns that
                    // into null. This same InstanceToUse is reused by the size code below, so the
                    // size must be read before InstanceToUse is reassigned to the segment class.
                    try { InstanceToUse = ec.First(x => x.ClassDefinition.Name == "ConduitElementManager_Presentation"); }
                    catch { InstanceToUse = null; }
                    if (InstanceToUse != null)
                    {
                        ecpropCheck = null;
                        // GetPropertyValue can throw for an unknown property name, so each read is
                        // wrapped and falls back to null.
                        try { ecpropCheck = InstanceToUse.GetPropertyValue("Label"); }
                        catch { ecpropCheck = null; }
                        if (ecpropCheck != null)
                        {
                            PipeName = ecpropCheck.StringValue;
                        }
                    }

                    // Conduit Sizes //
                    ecpropCheck = null;
                    // ConduitShape stays null only if StringValue throws. It becomes "" when the
                    // property is missing, or when InstanceToUse is null and the read above throws
                    // and is caught. In all of these cases neither size branch runs and size stays
                    // "".
                    string ConduitShape = null;
                    try { ecpropCheck = InstanceToUse.GetPropertyValue("ConduitShape"); }
                    catch { ecpropCheck = null; }
                    if (ecpropCheck != null) {  try { ConduitShape = ecpropCheck.StringValue; } catch { } }
                    else { ConduitShape = ""; }
                    #region "Size- Round"
                    // The shape code "2" takes the single-diameter path of the "Size- Round"
                    // region.
                    if (ConduitShape == "2")
                    {
                        // GET PROPERTY VALUE
                        try { ecpropCheck = InstanceToUse.GetPropertyValue("ConduitDiameter"); }
                        catch { ecpropCheck = null; }
                        // GET UNITS FROM PROPERTYVALUES OBJ
                        if (ecpropCheck != null)
                        {
                            // The unit of the stored number is not fixed. It comes from the
                            // HaestadUnitSpecification custom attribute on the property
                            // definition, and its HaestadUnit string must match one of
                            // convertLengthNum's unit names.
                            IList<IECInstance> IECPropCheckCA = ecpropCheck.Property.GetLocalPrimaryCustomAttributes();
                            IECInstance attribs = IECPropCheckCA.FirstOrDefault(x => x.ClassDefinition.Name == "HaestadUnitSpecification");

                            // Without the attribute or its HaestadUnit value, no conversion is
                            // attempted and size stays "".
                            if (attribs != null)
                            {
                                IECPropertyValue check = attribs.GetPropertyValue("HaestadUnit");

                                if (check != null)
                                {
                                    // SET VALUE TO INCHES
                                    try
                                    {
                                        // For example, a diameter of 0.3048 with unit "meters"
                                        // gives 12.0000 inches.
                                        double IPDia = convertLengthNum(ecpropCheck.DoubleValue, check.StringValue, "inches");

                                        // ROUND TO NEAREST WHOLE NUMBER AND SET SIZE VARIABLE
                                        string roundedPipeDia = "";
                                        // Math.Round with no mode uses banker's rounding, so 12.5
                                        // becomes "12" and 13.5 becomes "14". The trailing quote
                                        // character marks inches, giving a text such as 12".
                                        try { roundedPipeDia = Math.Round(IPDia, 0).ToString() + "\""; size = roundedPipeDia; }
                                        catch { }
                                    }
                                    catch { }
                                }
                            }
                        }

                    }
                    #endregion

                    #region "Size- Box"
                    // The shape code "5" takes the rise-by-span path of the "Size- Box" region.
                    if (ConduitShape == "5")
                    {
                        IECPropertyValue ecSpan = null;
                        // ecpropCheck holds the rise and ecSpan the span; the rise comes first in
                        // the text.
                        try { ecpropCheck = InstanceToUse.GetPropertyValue("ConduitRise"); }
                        catch { ecpropCheck = null; }

                        // A failure here resets ecpropCheck, not ecSpan. A missing span therefore
                        // also throws away the rise value that was already read.
                        try { ecSpan = InstanceToUse.GetPropertyValue("ConduitSpan"); }
                        catch { ecpropCheck = null; }

                        // Both values must be present before anything is built. If either is
                        // missing, size keeps whatever it held before, which is "" here.
                        if (ecpropCheck != null && ecSpan != null)
                        {
                            string RiseString = "";
                            string SpanString = "";
                            // Rise and span are converted independently, each with the unit
                            // attribute found on its own property.
                            IList<IECInstance> IECPropCheckCA = ecpropCheck.Property.GetLocalPrimaryCustomAttributes();
                            IECInstance attribs = IECPropCheckCA.FirstOrDefault(x => x.ClassDefinition.Name == "HaestadUnitSpecification");

                            if (attribs != null)
                            {
                                IECPropertyValue check = attribs.GetPropertyValue("HaestadUnit");

                                if (check != null)
                                {
                                    // SET VALUE TO INCHES
                                    try
                                    {
                                        // For example, a rise of 0.9144 "meters" gives 36.0000
                                        // inches, stored as 36".
                                        double IPDia = convertLengthNum(ecpropCheck.DoubleValue, check.StringValue, "inches");

                                        // ROUND TO NEAREST WHOLE NUMBER AND SET RISE STRING
                                        RiseString = Math.Round(IPDia, 0).ToString() + "\"";

                                    }
                                    catch { }
                                }
                            }
                            // The span is processed even if the rise had no unit attribute. In
                            // that case RiseString stays "" and the size starts with "x".
                            IList<IECInstance> IECPropCheckCA2 = ecSpan.Property.GetLocalPrimaryCustomAttributes();
                            IECInstance attribs2 = IECPropCheckCA2.FirstOrDefault(x => x.ClassDefinition.Name == "HaestadUnitSpecification");
                            if (attribs2 != null)
                            {
                                IECPropertyValue check2 = attribs2.GetPropertyValue("HaestadUnit");
                                if (check2 != null)
                                {
                                    // SET VALUE TO INCHES
                                    try
                                    {
                                        // For example, a span of 1.2192 "meters" gives 48.0001
                                        // inches, which rounds to 48".
                                        double IPDia = convertLengthNum(ecSpan.DoubleValue, check2.StringValue, "inches");

                                        // ROUND TO NEAREST WHOLE NUMBER AND SET SPAN STRING
                                        SpanString = Math.Round(IPDia, 0).ToString() + "\"";
                                    }
                                    catch { }
                                }
                            }

                            // With the examples above, size becomes 36"x48". This one string is
                            // shared by both the IN and the OUT record of the pipe.
                            try { size = RiseString + "x" + SpanString; }
                            catch { }
                        }
                    }
                    #endregion

                    // NODE IN and OUT
                    try { InstanceToUse = ec.First(x => x.ClassDefinition.Name == "StormWaterSegment_Presentation"); }
                    catch { InstanceToUse = null; }
                    // The storm segment class is tried first and the waste segment class only as a
                    // fallback. When both exist, only the storm one is read.
                    if (InstanceToUse == null)
                    {
                        try { InstanceToUse = ec.First(x => x.ClassDefinition.Name == "WasteWaterSegment_Presentation"); }
                        catch { InstanceToUse = null; }
                    }
                    // If neither segment class exists, both inverts stay 0 and are later written
                    // as "0".
                    if (InstanceToUse != null)
                    {
                        // NODE GEOMETRY INFO //
                        ecpropCheck = null;
                        try { ecpropCheck = InstanceToUse.GetPropertyValue("HMITopologyStartNodeID"); }
                        catch { ecpropCheck = null; }
                        if (ecpropCheck != null)
                        {
                            // IntValue may throw for a value that is not an integer, and NodeIN
                            // then stays 0.
                            try { NodeIN = ecpropCheck.IntValue; }
                            catch { }
                        }
                        ecpropCheck = null;
                        try { ecpropCheck = InstanceToUse.GetPropertyValue("Physical_UpstreamInvert"); }
                        catch { ecpropCheck = null; }
                        if (ecpropCheck != null)
                        {
                            // The invert's unit is found the same way as the conduit sizes,
                            // through the property's HaestadUnitSpecification attribute.
                            IList<IECInstance> IECPropCheckCA = ecpropCheck.Property.GetLocalPrimaryCustomAttributes();
                            IECInstance attribs = IECPropCheckCA.FirstOrDefault(x => x.ClassDefinition.Name == "HaestadUnitSpecification");

                            if (attribs != null)
                            {
                                IECPropertyValue check = attribs.GetPropertyValue("HaestadUnit");
                                if (check != null)
                                {
                                    // SET VALUE TO FEET
                                    try
                                    {
                                        // Inverts are expressed in feet, not inches. For example,
                                        // 100 "meters" gives 328.084.
                                        double invert = convertLengthNum(ecpropCheck.DoubleValue, check.StringValue, "feet");

                                        // Two decimals are kept, so 328.084 becomes 328.08, which
                                        // is later written into the OUT record.
                                        invert = Math.Round(invert, 2);
                                        NodeIN_Inv = invert;
                                    }
                                    catch { }
                                }
                            }
                        }


                        ecpropCheck = null;
                        // The stop end mirrors the start end: the stop node ID, then the
                        // downstream invert in feet.
                        try { ecpropCheck = InstanceToUse.GetPropertyValue("HMITopologyStopNodeID"); }
                        catch { ecpropCheck = null; }
                        if (ecpropCheck != null)
                        {
                            try { NodeOut = ecpropCheck.IntValue; }
                            catch { }
                        }
                        ecpropCheck = null;
                        try { ecpropCheck = InstanceToUse.GetPropertyValue("Physical_DownstreamInvert"); }
                        catch { ecpropCheck = null; }
                        if (ecpropCheck != null)
                        {
                            IList<IECInstance> IECPropCheckCA = ecpropCheck.Property.GetLocalPrimaryCustomAttributes();
                            IECInstance attribs = IECPropCheckCA.FirstOrDefault(x => x.ClassDefinition.Name == "HaestadUnitSpecification");

                            if (attribs != null)
                            {
                                IECPropertyValue check = attribs.GetPropertyValue("HaestadUnit");
                                if (check != null)
                                {
                                    // SET VALUE TO FEET
                                    try
                                    {
                                        double invert = convertLengthNum(ecpropCheck.DoubleValue, check.StringValue, "feet");

                                        // Like the upstream invert, this rounds to two decimals
                                        // and goes into the IN record.
                                        invert = Math.Round(invert, 2);
                                        NodeOutInv = invert;
                                    }
                                    catch { }

                                }
                            }
                        }
                    }
                    // LINK STUFF / PIPE NAME NEEDED //
                    try { InstanceToUse = ec.First(x => x.ClassDefinition.Name == "CLASS_SU_Link_Presentation"); }
                    catch { InstanceToUse = null; }
                    // If the link class is missing, both node names stay "". The lookups at the
                    // end then search for "Node: " alone.
                    if (InstanceToUse != null)
                    {
                        ecpropCheck = null;
                        try { ecpropCheck = InstanceToUse.GetPropertyValue("PROP_SU_StartNode"); }
                        catch { ecpropCheck = null; }
                        if (ecpropCheck != null)
                        {
                            // The start-node label from the link presentation; the OUT record is
                            // stored on that node.
                            try { StartNodeName = ecpropCheck.StringValue; }
                            catch
                            {
                            }
                        }
                        ecpropCheck = null;
                        try { ecpropCheck = InstanceToUse.GetPropertyValue("PROP_SU_StopNode"); }
                        catch { ecpropCheck = null; }
                        if (ecpropCheck != null)
                        {
                            // The stop-node label; the IN record is stored on that node.
                            try { StopNodeName = ecpropCheck.StringValue; }
                            catch
                            {
                            }
                        }
                    }

                    // BEARING ANGLES //
                    ecpropCheck = null;
                    // The pipe's geometry comes as an array of segment structs. Only the first and
                    // last entries are used for the two end bearings.
                    try { InstanceToUse = ec.First(x => x.ClassDefinition.Name == "LinkGeometry"); }
                    catch { InstanceToUse = null; }
                    if (InstanceToUse != null)
                    {
                        ecpropCheck = null;
                        try { ecpropCheck = InstanceToUse.GetPropertyValue("Segments"); }
                        catch { ecpropCheck = null; }
                        if (ecpropCheck != null)
                        {
                            // check if prop val obj is an array //
                            if (ecpropCheck.IsArray)
                            {
                                IECStructArrayValue MainArray = (IECStructArrayValue)ecpropCheck;
                                // An empty array leaves both directions "".
                                int ArraySize = MainArray.Count;

                                // continue if there is something in the segment array //
                                if (ArraySize > 0)
                                {
                                    // One try covers both ends, and NIDirection is assigned before
                                    // the last segment is read. A failure on the last segment
                                    // therefore keeps the first bearing and leaves ODirection "".
                                    try
                                    {
                                        // STORE THE FIRST STRUCT //
                                        IECStructValue FirstSegment = (IECStructValue)MainArray[0];
                                        // GET START POINT //
                                        IECStructValue aStartPoint = FirstSegment.GetStruct("StartPoint");
                                        IECPropertyValue ecStart = aStartPoint.GetPropertyValue("Coordinates");
                                        object objStartPoint;
                                        // The return value of TryGetNativeValue is ignored. If the
                                        // conversion fails, the object stays null, and the cast
                                        // below throws into the catch.
                                        ecStart.TryGetNativeValue(out objStartPoint);
                                        DPoint3d SP1 = (Bentley.GeometryNET.DPoint3d)objStartPoint;
                                        // GET END POINT //
                                        IECStructValue aEndPoint = FirstSegment.GetStruct("EndPoint");
                                        IECPropertyValue ecEnd = aEndPoint.GetPropertyValue("Coordinates");
                                        object objEndPoint;
                                        ecEnd.TryGetNativeValue(out objEndPoint);
                                        DPoint3d EP1 = (Bentley.GeometryNET.DPoint3d)objEndPoint;
                                        // CALCULATE DIRECTION //
                                        double angle1 = getBearingAngle(SP1.X, SP1.Y, EP1.X, EP1.Y);
                                        // getBearingAngle receives only X and Y, so the elevation
                                        // of the points has no effect on the direction. A result
                                        // of "NA" from AngleToDirection is stored as "".
                                        string Direction1 = AngleToDirection(angle1);
                                        if (Direction1 == "NA") { NIDirection = ""; } else { NIDirection = Direction1; }
                                        // STORE LAST SEGMENT //
                                        IECStructValue LastSegment = (IECStructValue)MainArray[ArraySize - 1];
                                        // GET START POINT //
                                        IECStructValue aStartPoint2 = LastSegment.GetStruct("EndPoint");
                                        // The last segment is read end first. Its EndPoint is
                                        // passed as the start and its StartPoint as the end, so
                                        // the bearing points from the pipe's final vertex back
                                        // along the pipe.
                                        IECPropertyValue ecStart2 = aStartPoint2.GetPropertyValue("Coordinates");
                                        object objStartPoint2;
                                        ecStart2.TryGetNativeValue(out objStartPoint2);
                                        // With a single segment, the first and last entries are
                                        // the same struct, so the two bearings run along the same
                                        // line in opposite senses.
                                        DPoint3d SP2 = (Bentley.GeometryNET.DPoint3d)objStartPoint2;
                                        // GET END POINT //
                                        IECStructValue aEndPoint2 = LastSegment.GetStruct("StartPoint");
                                        IECPropertyValue ecEnd2 = aEndPoint2.GetPropertyValue("Coordinates");
                                        object objEndPoint2;
                                        ecEnd2.TryGetNativeValue(out objEndPoint2);
                                        DPoint3d EP2 = (Bentley.GeometryNET.DPoint3d)objEndPoint2;
                                        // CALCULATE DIRECTION //
                                        double angle2 = getBearingAngle(SP2.X, SP2.Y, EP2.X, EP2.Y);
                                        string Direction2 = AngleToDirection(angle2);
                                        // This reversed bearing goes into the IN record at the
                                        // stop node.
                                        if (Direction2 == "NA") { ODirection = ""; } else { ODirection = Direction2; }
                                    }
                                    catch { }

                                }

                            }
                        }
                    }

                    // STORE CONNECTED PIPE INFO //
                    OutPipeInfo.strDirection = NIDirection;
                    // The OUT record belongs to the start node and carries the start-end bearing
                    // and the upstream invert. The IN record belongs to the stop node and carries
                    // the reversed end bearing and the downstream invert.
                    OutPipeInfo.strInOut = "OUT";
                    // The invert is formatted with double.ToString, so 328.08 gives "328.08", and
                    // a missing invert gives "0".
                    OutPipeInfo.strpipeInvert = NodeIN_Inv.ToString();
                    OutPipeInfo.strPipeName = PipeName;
                    OutPipeInfo.strSize = size;
                    InPipeInfo.strDirection = ODirection;
                    InPipeInfo.strInOut = "IN";
                    InPipeInfo.strpipeInvert = NodeOutInv.ToString();
                    InPipeInfo.strPipeName = PipeName;
                    InPipeInfo.strSize = size;
                    // Find returns only the first feature whose ElemDesc equals "Node: " plus the
                    // name. With duplicate names, only that first feature gets the record. With no
                    // match, the null-conditional operator drops the record without an error.
                    dufeatures.Find(x => x.ElemDesc == "Node: " + StartNodeName)?.ConnectedPipesInfo.Add(OutPipeInfo);
                    dufeatures.Find(x => x.ElemDesc == "Node: " + StopNodeName)?.ConnectedPipesInfo.Add(InPipeInfo);
                }
            }
            // Features are returned in the order GetDUFeatures produced them. Node features now
            // hold one record per conduit end that named them, and features of other item types
            // are returned unchanged.
            return dufeatures;
        }
        #endregion
    }
}
