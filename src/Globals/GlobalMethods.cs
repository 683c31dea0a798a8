/*
 * Collects a geometry model's final, named alignments, reads a model's linear precision, turns a
 * point into a formatted station on an alignment, and supplies angle, bearing, slope and length
 * arithmetic. The class keeps no state of its own. Station formatting and ConvertUORToMeter read
 * the active model from Session, and ConvertUORToMeter also reads a flag from GlobalVariables. For
 * unit conversion, convertUnit is the front door: it checks that both unit names belong to the
 * same family and then hands off to convertSlopeNum or convertLengthNum, which look up a factor
 * for each pair. The three bearing helpers use different conventions, so their results cannot be
 * mixed without converting.
 */
using Bentley.CifNET.GeometryModel.SDK;
using Bentley.CifNET.LinearGeometry;
using Bentley.CifNET.SDK;
using Bentley.DgnPlatformNET;
using Bentley.GeometryNET;
using Bentley.MstnPlatformNET;
using System;
using System.Collections.Generic;

namespace GaldaTo.Globals
{
    /// <summary>
    /// Static helpers with no fields. Every method works only from its arguments, the active model
    /// reached through Session, and the GlobalVariables flag used by ConvertUORToMeter.
    /// </summary>
    public static class GlobalMethods
    {
        #region alignmentReading
        /// <summary>
        /// Opens a connection on dgnModel and walks the alignments of its active geometric model.
        /// An alignment is kept only if it has a FeatureDefinition, is flagged as a final element,
        /// and has a non-null, non-empty name. The result keeps the model's enumeration order. It
        /// is empty when no geometric model is returned or when nothing passes the filters.
        /// </summary>
        public static List<Alignment> ReadAlignments(DgnModel dgnModel)
        {
            // Created before the connection so the method always returns a list, never null, even
            // when every check below fails.
            List<Alignment> alignments = new List<Alignment>();
            // The using block disposes the connection as soon as the loop finishes, which is
            // before the list is returned to the caller.
            using (ConsensusConnection connection = new ConsensusConnection(dgnModel))
            {
                if (connection != null)
                {
                    // A null result here means there is nothing to enumerate, so the method falls
                    // through and returns the empty list.
                    GeometricModel geometricModel = connection.GetActiveGeometricModel();

                    if (geometricModel != null)
                    {
                        foreach (Alignment al in geometricModel.Alignments)
                        {
                            // Alignments without a feature definition are skipped before any other
                            // property is read.
                            if (al.FeatureDefinition != null)
                            {
                                // Only alignments whose IsFinalElement is true go on to the name
                                // checks.
                                if (al.IsFinalElement == true)
                                {
                                    // A null name and an empty name both lead to the alignment
                                    // being left out, by different routes. The comparison with ""
                                    // is exact, so a name made only of spaces is still added.
                                    if (al.Name == null)
                                    {
                                        continue;
                                    }
                                    else
                                    {
                                        if (al.Name != "")
                                        {
                                            alignments.Add(al);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

            }

            // Holds only the alignments that passed every filter, in the order the geometric model
            // listed them.
            return alignments;
        }
        #endregion
        #region model precision
        /// <summary>
        /// Derives a decimal-place count from the model's linear precision setting. It does this by
        /// parsing the text of the PrecisionFormat enum value rather than by mapping each enum
        /// member, and it returns 3 whenever that text yields no positive number. Callers always
        /// receive an integer of at least 1.
        /// </summary>
        public static int GetModelPrecision(DgnModel model)
        {
            int modelPrecision = 0;

            // GetModelInfo is called on the model that is passed in, not on the active model, so
            // precision follows whatever model the caller supplies.
            PrecisionFormat linearPrecision = model.GetModelInfo().LinearPrecision;

            // Splits the enum's name at underscores. For a name shaped like A_4 this gives ["A",
            // "4"]. A name with no underscore gives a single element.
            string[] precisionArray = linearPrecision.ToString().Split('_');

            // Only the second token is parsed, and any further tokens are ignored. If there is no
            // second token, or the token is not an integer, TryParse leaves modelPrecision at 0.
            if (precisionArray.Length >= 2)
                int.TryParse(precisionArray[1], out modelPrecision);


            // A result of 0 or less, whether from a failed parse, a missing token or a parsed "0",
            // is replaced by the default of 3. For example, a token of "4" returns 4 and a token
            // of "0" returns 3.
            if (modelPrecision > 0)
                return modelPrecision;
            else
                return 3;

        }
        #endregion

        #region Item type methods
        #region Alignment
        /// <summary>
        /// Converts a design-file point into the station text of alignment al. The point is first
        /// projected perpendicularly onto the alignment's linear geometry, and the distance along
        /// that projection is then formatted by GetStationFromPoint. The point does not have to lie
        /// on the alignment; only its perpendicular foot matters.
        /// </summary>
        public static string GetStation(Alignment al, DPoint3d point)
        {
            // The projection result carries both the distance along the geometry and any distance
            // along an extension. GetStationFromPoint needs both of them.
            LinearPoint lp = al.LinearGeometry.ProjectPointOnPerpendicular(point);

            string station = GetStationFromPoint(al, lp);

            return station;
        }
        /// <summary>
        /// Formats a LinearPoint already located on al as station text, using the alignment's own
        /// stationing through StationingFormatter. The display settings come from the active model.
        /// </summary>
        private static string GetStationFromPoint(Alignment al, LinearPoint point)
        {
            string station = "";

            // Adds the part lying on an extension to the part along the geometry, so a projection
            // that lands on an extension still yields one distance. For example, 0 on the
            // extension plus 125.5 along gives 125.5.
            double dist = point.DistanceOnExtension + point.DistanceAlong;

            // The formatter is bound to al, so the station reflects that alignment's stationing,
            // not a generic running distance.
            StationingFormatter formatter = new StationingFormatter(al);


            // Settings are taken from Session's active model, not from the model holding al. The
            // same alignment can therefore format differently depending on which model is active
            // when this runs.
            StationFormatSettings formatSettings =
                StationFormatSettings.GetStationFormatSettingsForModel(Session.Instance.GetActiveDgnModel());

            // FormatStation writes its text into station through the ref parameter. That text is
            // what the method returns.
            formatter.FormatStation(ref station, dist, formatSettings);

            return station;
        }
        #endregion
        #endregion
        #region calculations
        #region degrees
        /// <summary>
        /// Returns the direction from point 1 to point 2 in degrees, measured counterclockwise from
        /// the +X axis and kept in [0, 360). For example, (0,0) to (1,1) gives 45, and (0,0) to
        /// (0,-1) gives 270. Identical points give Atan2(0, 0), which is 0.
        /// </summary>
        public static double getBearingAngle(double pt1x, double pt1y, double pt2x, double pt2y)
        {

            // Atan2 takes the y difference first. Its result lies in (-π, π] and tells the four
            // quadrants apart by the signs of the differences.
            var angleRadian = Math.Atan2((pt2y - pt1y), (pt2x - pt1x)); // get radian
            // Negative angles point below the +X axis. Adding a full turn maps them into [π, 2π),
            // so -π/2 becomes 3π/2, which is 270 degrees.
            if (angleRadian < 0.0)
            {
                angleRadian = angleRadian + 2 * Math.PI;
            }

            // Returned in degrees, unlike getBearingAngleFromLatLong, which returns radians.
            return RadiansToDegrees(angleRadian);
        }
        /// <summary>
        /// Computes the initial great-circle bearing from point 1 to point 2 on a sphere, using
        /// latitude and longitude in degrees. The result is in radians, measured clockwise from
        /// north, and lies in [0, 2π). For example, moving due north returns 0, and moving due east
        /// along the equator returns π/2.
        /// </summary>
        public static double getBearingAngleFromLatLong(double pt1Lat, double pt1Long, double pt2Lat, double pt2Long)
        {
            // This is the north component of the bearing. In the due-north example Δlong is 0 and
            // the term reduces to sin(lat2 - lat1), which is positive for a northward move.
            double y = Math.Cos(DegreesToRadians(pt1Lat)) * Math.Sin(DegreesToRadians(pt2Lat)) - 
                Math.Sin(DegreesToRadians(pt1Lat)) * Math.Cos(DegreesToRadians(pt2Lat)) * Math.Cos(DegreesToRadians(pt2Long - pt1Long));
            // This is the east component, which depends on the longitude difference. It is 0
            // whenever both points share a longitude.
            double x = Math.Sin(DegreesToRadians(pt2Long - pt1Long)) * Math.Cos(DegreesToRadians(pt2Lat));

            // Atan2 takes the east component first, so 0 means north and angles grow clockwise.
            // Adding 2π and then taking the remainder by 2π maps the (-π, π] result into [0, 2π);
            // for example, -π/2 (west) becomes 3π/2.
            return (Math.Atan2(x, y) + 2 * Math.PI) % (2 * Math.PI);
        }
        /// <summary>
        /// Shared by the lat/long bearing. Every trigonometric call there passes its degree input
        /// through this first.
        /// </summary>
        public static double DegreesToRadians(double angle)
        {
            return angle * Math.PI / 180.0;
        }
        /// <summary>
        /// Used by getBearingAngle to turn its radian result into degrees. For example, π/2 gives
        /// 90.
        /// </summary>
        public static double RadiansToDegrees(double radians)
        {

            return radians * 180 / Math.PI;
        }
        /// <summary>
        /// Maps an angle in degrees to one of eight compass labels in 45-degree sectors centred on
        /// the axes. 0 means east and 90 means north, matching the counterclockwise-from-+X output
        /// of getBearingAngle. A clockwise bearing from GetBearingFromPoints of 90 would therefore
        /// be labelled "N" here. Lower bounds are inclusive, so 22.5 gives "NE" and 67.5 gives "N".
        /// </summary>
        public static string AngleToDirection(double angle)
        {
            // Each branch assigns this label, so exactly one is returned.
            string direction;
            //east 337.5 – 22.5
            if (angle >= 337.5)
            {
                // Checked first because the east sector wraps past 360. Any value of 337.5 or
                // more, including 360 and larger, ends up as "E".
                direction = "E";
            }
            // southeast 292.5 – 337.5
            else if (angle >= 292.5)
            {
                direction = "SE";
            }
            // south 247.5 – 292.5
            else if (angle >= 247.5)
            {
                direction = "S";
            }
            // southwest 202.5 – 247.5
            else if (angle >= 202.5)
            {
                direction = "SW";
            }
            // west 157.5 – 202.5
            else if (angle >= 157.5)
            {
                // Covers [157.5, 202.5). For example, 180 from getBearingAngle for a move toward
                // -X gives "W".
                direction = "W";
            }
            // northwest 112.5 – 157.5
            else if (angle >= 112.5)
            {
                direction = "NW";
            }
            // north 67.5 – 112.5
            else if (angle >= 67.5)
            {
                // Covers [67.5, 112.5), which includes 90, the +Y direction.
                direction = "N";
            }
            // northeast 22.5 – 67.5
            else if (angle >= 22.5)
            {
                direction = "NE";
            }
            // east 337.5 – 22.5
            else if (angle >= 0)
            {
                // Covers the other half of the east sector, [0, 22.5). Together with the first
                // branch it spans the wrap at 0 and 360.
                direction = "E";
            }
            else
            {
                // Reached by negative angles and by NaN, since every comparison with NaN is false.
                // Both give the label "NA".
                direction = "NA";
            }

            return direction;
        }
        /// <summary>
        /// Converts curValue between two units given by name. It converts only when both names
        /// belong to the same family: the slope family goes to convertSlopeNum and the length
        /// family goes to convertLengthNum. Any mix of families, or any unknown or null name,
        /// returns curValue unchanged. Name comparison is exact and case-sensitive. For example, 2
        /// from "percentSlope" to "meterPerMeter" gives 0.02, while 5 from "meters" to
        /// "percentSlope" gives 5.
        /// </summary>
        public static double convertUnit(double curValue, string curunit, string toUnit)
        {
            //angle
            if (curunit == "percentSlope"
                || curunit == "oneOverSlope"
                || curunit == "centimeterPerMeter"
                || curunit == "footPer1000Feet"
                || curunit == "footPerFoot"
                || curunit == "footHorizontalPerFootVertical"
                || curunit == "footVerticalPerFootHorizontal"
                || curunit == "footPerMile"
                || curunit == "horizontalPerVertical"
                || curunit == "inchPerFoot"
                || curunit == "meterPerKilometer"
                || curunit == "meterPerMeter"
                || curunit == "meterHorizontalPerMeterVertical"
                || curunit == "meterVerticalPerMeterHorizontal"
                || curunit == "millimeterPerMeter"
                || curunit == "millimeterHorizontalPerMeterVertical"
                || curunit == "millimeterVerticalPerMeterHorizontal"
                || curunit == "verticalPerHorizontal")
            {
                // This target list must match the source list above and the branches of
                // convertSlopeNum. A name added to only one of these places passes through
                // unconverted.
                if (toUnit == "percentSlope"
                    || toUnit == "oneOverSlope"
                    || toUnit == "centimeterPerMeter"
                    || toUnit == "footPer1000Feet"
                    || toUnit == "footPerFoot"
                    || toUnit == "footHorizontalPerFootVertical"
                    || toUnit == "footVerticalPerFootHorizontal"
                    || toUnit == "footPerMile"
                    || toUnit == "horizontalPerVertical"
                    || toUnit == "inchPerFoot"
                    || toUnit == "meterPerKilometer"
                    || toUnit == "meterPerMeter"
                    || toUnit == "meterHorizontalPerMeterVertical"
                    || toUnit == "meterVerticalPerMeterHorizontal"
                    || toUnit == "millimeterPerMeter"
                    || toUnit == "millimeterHorizontalPerMeterVertical"
                    || toUnit == "millimeterVerticalPerMeterHorizontal"
                    || toUnit == "verticalPerHorizontal")
                {
                    // Both names are slope units, so the pair is looked up in the slope table.
                    return convertSlopeNum(curValue, curunit, toUnit);
                }
                else
                {
                    // A slope source with a non-slope target, such as "percentSlope" to "meters",
                    // returns the value as it is and gives no error.
                    return curValue;
                }
            }
            //distance
            else if (curunit == "centimeters"
                || curunit == "decimeters"
                || curunit == "feet"
                || curunit == "inches"
                || curunit == "kilometers"
                || curunit == "meters"
                || curunit == "mfeet"
                || curunit == "miles"
                || curunit == "millifeet"
                || curunit == "millimeters"
                || curunit == "usSurveyFoot"
                || curunit == "yards")
            {
                // The twelve length names must match the branches of convertLengthNum. Otherwise
                // the pair is accepted here but falls through there as unchanged.
                if (toUnit == "centimeters"
                    || toUnit == "decimeters"
                    || toUnit == "feet"
                    || toUnit == "inches"
                    || toUnit == "kilometers"
                    || toUnit == "meters"
                    || toUnit == "mfeet"
                    || toUnit == "miles"
                    || toUnit == "millifeet"
                    || toUnit == "millimeters"
                    || toUnit == "usSurveyFoot"
                    || toUnit == "yards")
                {
                    // Both names are length units, so the per-pair length factors apply.
                    return convertLengthNum(curValue, curunit, toUnit);
                }
                else
                {
                    // A length source with a non-length target, for example a slope name, passes
                    // the value through unchanged.
                    return curValue;
                }
            }
            else
            {
                // Reached for any curunit outside both families, including null. Since == on
                // strings does not throw on null, the value simply comes back unchanged.
                return curValue;
            }

        }
        /// <summary>
        /// Converts a slope value between eighteen named slope forms. The outer branch picks the
        /// source unit and the inner chain picks the target. Rise-over-run forms, such as percent
        /// or per-mille, scale by a constant factor. Run-over-rise forms, such as oneOverSlope and
        /// the horizontalPerVertical names, use reciprocals. Because curValue is a double, a
        /// reciprocal of 0 gives infinity rather than an exception. An unknown source or target
        /// returns curValue unchanged.
        /// </summary>
        public static double convertSlopeNum(double curValue, string curunit, string toUnit)
        {
            if (curunit == "percentSlope")
            {
                // Percent branch, where rise is per 100 of run. Worked with 2: footPerFoot gives
                // 0.02, oneOverSlope gives 100/2 = 50, footPerMile gives 52.8 × 2 = 105.6,
                // inchPerFoot gives 0.12 × 2 = 0.24, and millimeterHorizontalPerMeterVertical
                // gives 100000/2 = 50000.
                if (toUnit == "percentSlope")
                    return 1 * curValue;
                else if (toUnit == "oneOverSlope")
                    return (100 / curValue);
                else if (toUnit == "centimeterPerMeter")
                    return (1 * curValue);
                else if (toUnit == "footPer1000Feet")
                    return (10 * curValue);
                else if (toUnit == "footPerFoot")
                    return (0.01 * curValue);
                else if (toUnit == "footHorizontalPerFootVertical")
                    return (100 / curValue);
                else if (toUnit == "footVerticalPerFootHorizontal")
                    return (0.01 * curValue);
                else if (toUnit == "footPerMile")
                    return (52.8 * curValue);
                else if (toUnit == "horizontalPerVertical")
                    return (100 / curValue);
                else if (toUnit == "inchPerFoot")
                    return (0.12 * curValue);
                else if (toUnit == "meterPerKilometer")
                    return (10 * curValue);
                else if (toUnit == "meterPerMeter")
                    return (0.01 * curValue);
                else if (toUnit == "meterHorizontalPerMeterVertical")
                    return (100 / curValue);
                else if (toUnit == "meterVerticalPerMeterHorizontal")
                    return (0.01 * curValue);
                else if (toUnit == "millimeterPerMeter")
                    return (10 * curValue);
                else if (toUnit == "millimeterHorizontalPerMeterVertical")
                    return (100000 / curValue);
                else if (toUnit == "millimeterVerticalPerMeterHorizontal")
                    return (10 * curValue);
                else if (toUnit == "verticalPerHorizontal")
                    return (0.01 * curValue);
                else
                    return curValue;
            }
            else if (curunit == "oneOverSlope")
            {
                // Source is horizontal run per unit of rise, so rise-based targets take its
                // reciprocal. Worked with 50: percent gives (1/50) × 100 = 2, footPerMile gives
                // 5280/50 = 105.6, and millimeterHorizontalPerMeterVertical gives 50 × 1000 =
                // 50000. Targets that are also run over rise keep 50 unchanged.
                if (toUnit == "percentSlope")
                    return ((1 / curValue) * 100);
                else if (toUnit == "oneOverSlope")
                    return 1 * curValue;
                else if (toUnit == "centimeterPerMeter")
                    return ((1 / curValue) * 100);
                else if (toUnit == "footPer1000Feet")
                    return ((1 / curValue) * 1000);
                else if (toUnit == "footPerFoot")
                    return (1 / curValue);
                else if (toUnit == "footHorizontalPerFootVertical")
                    return (curValue);
                else if (toUnit == "footVerticalPerFootHorizontal")
                    return ((1 / curValue));
                else if (toUnit == "footPerMile")
                    return (1 / curValue) * 5280;
                else if (toUnit == "horizontalPerVertical")
                    return (curValue);
                else if (toUnit == "inchPerFoot")
                    return ((1 / curValue) * 12);
                else if (toUnit == "meterPerKilometer")
                    return ((1 / curValue) * 1000);
                else if (toUnit == "meterPerMeter")
                    return ((1 / curValue));
                else if (toUnit == "meterHorizontalPerMeterVertical")
                    return (curValue);
                else if (toUnit == "meterVerticalPerMeterHorizontal")
                    return ((1 / curValue));
                else if (toUnit == "millimeterPerMeter")
                    return ((1 / curValue) * 1000);
                else if (toUnit == "millimeterHorizontalPerMeterVertical")
                    return (curValue * 1000);
                else if (toUnit == "millimeterVerticalPerMeterHorizontal")
                    return ((1 / curValue) * 1000);
                else if (toUnit == "verticalPerHorizontal")
                    return ((1 / curValue));
                else
                    return curValue;
            }
            else if (curunit == "centimeterPerMeter")
            {
                // Uses the same factors as the percent branch, since centimetres per metre is rise
                // per 100 of run. For example, 2 gives 0.02 meterPerMeter and 50 oneOverSlope.
                if (toUnit == "percentSlope")
                    return 1 * curValue;
                else if (toUnit == "oneOverSlope")
                    return (100 / curValue);
                else if (toUnit == "centimeterPerMeter")
                    return (1 * curValue);
                else if (toUnit == "footPer1000Feet")
                    return (10 * curValue);
                else if (toUnit == "footPerFoot")
                    return (0.01 * curValue);
                else if (toUnit == "footHorizontalPerFootVertical")
                    return (100 / curValue);
                else if (toUnit == "footVerticalPerFootHorizontal")
                    return (0.01 * curValue);
                else if (toUnit == "footPerMile")
                    return (52.8 * curValue);
                else if (toUnit == "horizontalPerVertical")
                    return (100 / curValue);
                else if (toUnit == "inchPerFoot")
                    return (0.12 * curValue);
                else if (toUnit == "meterPerKilometer")
                    return (10 * curValue);
                else if (toUnit == "meterPerMeter")
                    return (0.01 * curValue);
                else if (toUnit == "meterHorizontalPerMeterVertical")
                    return (100 / curValue);
                else if (toUnit == "meterVerticalPerMeterHorizontal")
                    return (0.01 * curValue);
                else if (toUnit == "millimeterPerMeter")
                    return (10 * curValue);
                else if (toUnit == "millimeterHorizontalPerMeterVertical")
                    return (100000 / curValue);
                else if (toUnit == "millimeterVerticalPerMeterHorizontal")
                    return (10 * curValue);
                else if (toUnit == "verticalPerHorizontal")
                    return (0.01 * curValue);
                else
                    return curValue;
            }
            else if (curunit == "footPer1000Feet")
            {
                // Per-mille branch. Worked with 20: percent gives 0.1 × 20 = 2, oneOverSlope gives
                // 1000/20 = 50, footPerMile gives 5.28 × 20 = 105.6, and meterPerKilometer and
                // millimeterPerMeter both keep 20.
                if (toUnit == "percentSlope")
                    return (0.1 * curValue);
                else if (toUnit == "oneOverSlope")
                    return (1 / curValue) * 1000;
                else if (toUnit == "centimeterPerMeter")
                    return (0.1 * curValue);
                else if (toUnit == "footPer1000Feet")
                    return (1 * curValue);
                else if (toUnit == "footPerFoot")
                    return (0.001 * curValue);
                else if (toUnit == "footHorizontalPerFootVertical")
                    return (1 / curValue) * 1000;
                else if (toUnit == "footVerticalPerFootHorizontal")
                    return (0.001 * curValue);
                else if (toUnit == "footPerMile")
                    return (5.28 * curValue);
                else if (toUnit == "horizontalPerVertical")
                    return (1 / curValue) * 1000;
                else if (toUnit == "inchPerFoot")
                    return (0.012 * curValue);
                else if (toUnit == "meterPerKilometer")
                    return (1 * curValue);
                else if (toUnit == "meterPerMeter")
                    return (0.001 * curValue);
                else if (toUnit == "meterHorizontalPerMeterVertical")
                    return (1 / curValue) * 1000;
                else if (toUnit == "meterVerticalPerMeterHorizontal")
                    return (0.001 * curValue);
                else if (toUnit == "millimeterPerMeter")
                    return (1 * curValue);
                else if (toUnit == "millimeterHorizontalPerMeterVertical")
                    return (1 / curValue) * 1000000;
                else if (toUnit == "millimeterVerticalPerMeterHorizontal")
                    return (1 * curValue);
                else if (toUnit == "verticalPerHorizontal")
                    return (curValue * 0.001);
                else
                    return curValue;
            }
            else if (curunit == "footPerFoot")
            {
                // Plain rise-over-run ratio, the base that the other linear forms scale from.
                // Worked with 0.02: percent gives 100 × 0.02 = 2, inchPerFoot gives 0.24,
                // footPerMile gives 105.6, and oneOverSlope gives 1/0.02 = 50. The integer
                // expression 100 / 1 evaluates to 100.
                if (toUnit == "percentSlope")
                    return ((100 / 1) * curValue);
                else if (toUnit == "oneOverSlope")
                    return (1 / curValue);
                else if (toUnit == "centimeterPerMeter")
                    return ((100 / 1) * curValue);
                else if (toUnit == "footPer1000Feet")
                    return (1000 * curValue);
                else if (toUnit == "footPerFoot")
                    return (1 * curValue);
                else if (toUnit == "footHorizontalPerFootVertical")
                    return (1 / curValue);
                else if (toUnit == "footVerticalPerFootHorizontal")
                    return (curValue);
                else if (toUnit == "footPerMile")
                    return (1 * curValue) * 5280;
                else if (toUnit == "horizontalPerVertical")
                    return (1 / curValue);
                else if (toUnit == "inchPerFoot")
                    return (1 * curValue) * 12;
                else if (toUnit == "meterPerKilometer")
                    return (1 * curValue) * 1000;
                else if (toUnit == "meterPerMeter")
                    return (1 * curValue);
                else if (toUnit == "meterHorizontalPerMeterVertical")
                    return (1 / curValue);
                else if (toUnit == "meterVerticalPerMeterHorizontal")
                    return (curValue);
                else if (toUnit == "millimeterPerMeter")
                    return (1 * curValue) * 1000;
                else if (toUnit == "millimeterHorizontalPerMeterVertical")
                    return (1 / curValue) * 1000;
                else if (toUnit == "millimeterVerticalPerMeterHorizontal")
                    return (curValue) * 1000;
                else if (toUnit == "verticalPerHorizontal")
                    return (curValue);
                else
                    return curValue;
            }
            else if (curunit == "footHorizontalPerFootVertical")
            {
                // Run over rise, with the same factors as the oneOverSlope branch. 50 gives 2
                // percent, 0.02 meterPerMeter and 50000 millimeterHorizontalPerMeterVertical.
                if (toUnit == "percentSlope")
                    return ((1 / curValue) * 100);
                else if (toUnit == "oneOverSlope")
                    return (curValue);
                else if (toUnit == "centimeterPerMeter")
                    return ((1 / curValue) * 100);
                else if (toUnit == "footPer1000Feet")
                    return ((1 / curValue) * 1000);
                else if (toUnit == "footPerFoot")
                    return (1 / curValue);
                else if (toUnit == "footHorizontalPerFootVertical")
                    return (curValue);
                else if (toUnit == "footVerticalPerFootHorizontal")
                    return ((1 / curValue));
                else if (toUnit == "footPerMile")
                    return ((1 / curValue) * 5280);
                else if (toUnit == "horizontalPerVertical")
                    return (curValue);
                else if (toUnit == "inchPerFoot")
                    return ((1 / curValue) * 12);
                else if (toUnit == "meterPerKilometer")
                    return ((1 / curValue) * 1000);
                else if (toUnit == "meterPerMeter")
                    return ((1 / curValue));
                else if (toUnit == "meterHorizontalPerMeterVertical")
                    return (curValue);
                else if (toUnit == "meterVerticalPerMeterHorizontal")
                    return ((1 / curValue));
                else if (toUnit == "millimeterPerMeter")
                    return ((1 / curValue) * 1000);
                else if (toUnit == "millimeterHorizontalPerMeterVertical")
                    return (curValue) * 1000;
                else if (toUnit == "millimeterVerticalPerMeterHorizontal")
                    return ((1 / curValue) * 1000);
                else if (toUnit == "verticalPerHorizontal")
                    return ((1 / curValue));
                else
                    return curValue;
            }
            else if (curunit == "footVerticalPerFootHorizontal")
            {
                // Rise over run, with the same factors as footPerFoot. The integer 1 / 1 is 1, so
                // percent is 100 × curValue; for example, 0.02 gives 2.
                if (toUnit == "percentSlope")
                    return ((1 / 1) * curValue) * 100;
                else if (toUnit == "oneOverSlope")
                    return (1 / curValue);
                else if (toUnit == "centimeterPerMeter")
                    return ((1 / 1) * curValue) * 100;
                else if (toUnit == "footPer1000Feet")
                    return (curValue) * 1000;
                else if (toUnit == "footPerFoot")
                    return (curValue * 1);
                else if (toUnit == "footHorizontalPerFootVertical")
                    return (1 / curValue);
                else if (toUnit == "footVerticalPerFootHorizontal")
                    return (curValue * 1);
                else if (toUnit == "footPerMile")
                    return (curValue) * 5280;
                else if (toUnit == "horizontalPerVertical")
                    return (1 / curValue);
                else if (toUnit == "inchPerFoot")
                    return (curValue) * 12;
                else if (toUnit == "meterPerKilometer")
                    return (curValue) * 1000;
                else if (toUnit == "meterPerMeter")
                    return (curValue);
                else if (toUnit == "meterHorizontalPerMeterVertical")
                    return (1 / curValue);
                else if (toUnit == "meterVerticalPerMeterHorizontal")
                    return (curValue) * 1;
                else if (toUnit == "millimeterPerMeter")
                    return (curValue) * 1000;
                else if (toUnit == "millimeterHorizontalPerMeterVertical")
                    return ((1 / curValue)) * 1000;
                else if (toUnit == "millimeterVerticalPerMeterHorizontal")
                    return (curValue) * 1000;
                else if (toUnit == "verticalPerHorizontal")
                    return (curValue * 1);
                else
                    return curValue;
            }
            else if (curunit == "footPerMile")
            {
                // Source is feet of rise per 5280 feet of run. Worked with 105.6: percent gives
                // 105.6/52.8 = 2, oneOverSlope gives 5280/105.6 = 50, inchPerFoot gives
                // (105.6/5280) × 12 = 0.24, and millimeterHorizontalPerMeterVertical gives
                // 5280000/105.6 = 50000.
                if (toUnit == "percentSlope")
                    return (curValue / 52.8);
                else if (toUnit == "oneOverSlope")
                    return (5280 / curValue);
                else if (toUnit == "centimeterPerMeter")
                    return (curValue / 52.8);
                else if (toUnit == "footPer1000Feet")
                    return (curValue / 5.28);
                else if (toUnit == "footPerFoot")
                    return (curValue / 5280);
                else if (toUnit == "footHorizontalPerFootVertical")
                    return (5280 / curValue);
                else if (toUnit == "footVerticalPerFootHorizontal")
                    return (curValue / 5280);
                else if (toUnit == "footPerMile")
                    return (1 * curValue);
                else if (toUnit == "horizontalPerVertical")
                    return (5280 / curValue);
                else if (toUnit == "inchPerFoot")
                    return (curValue / 5280) * 12;
                else if (toUnit == "meterPerKilometer")
                    return (curValue / 5.28);
                else if (toUnit == "meterPerMeter")
                    return (curValue / 5280);
                else if (toUnit == "meterHorizontalPerMeterVertical")
                    return (5280 / curValue);
                else if (toUnit == "meterVerticalPerMeterHorizontal")
                    return (curValue / 5280);
                else if (toUnit == "millimeterPerMeter")
                    return (curValue / 5.28);
                else if (toUnit == "millimeterHorizontalPerMeterVertical")
                    return (5280000 / curValue);
                else if (toUnit == "millimeterVerticalPerMeterHorizontal")
                    return (curValue / 5.28);
                else if (toUnit == "verticalPerHorizontal")
                    return (curValue / 5280);
                else
                    return curValue;
            }
            else if (curunit == "horizontalPerVertical")
            {
                // Run over rise, with the same factors as oneOverSlope. A value of 0 here makes
                // every rise-based target infinite.
                if (toUnit == "percentSlope")
                    return ((1 / curValue) * 100);
                else if (toUnit == "oneOverSlope")
                    return (curValue);
                else if (toUnit == "centimeterPerMeter")
                    return ((1 / curValue) * 100);
                else if (toUnit == "footPer1000Feet")
                    return ((1 / curValue) * 1000);
                else if (toUnit == "footPerFoot")
                    return ((1 / curValue));
                else if (toUnit == "footHorizontalPerFootVertical")
                    return (curValue);
                else if (toUnit == "footVerticalPerFootHorizontal")
                    return ((1 / curValue));
                else if (toUnit == "footPerMile")
                    return ((1 / curValue) * 5280);
                else if (toUnit == "horizontalPerVertical")
                    return (curValue);
                else if (toUnit == "inchPerFoot")
                    return ((1 / curValue) * 12);
                else if (toUnit == "meterPerKilometer")
                    return ((1 / curValue) * 1000);
                else if (toUnit == "meterPerMeter")
                    return ((1 / curValue));
                else if (toUnit == "meterHorizontalPerMeterVertical")
                    return (curValue);
                else if (toUnit == "meterVerticalPerMeterHorizontal")
                    return ((1 / curValue));
                else if (toUnit == "millimeterPerMeter")
                    return ((1 / curValue) * 1000);
                else if (toUnit == "millimeterHorizontalPerMeterVertical")
                    return (curValue * 1000);
                else if (toUnit == "millimeterVerticalPerMeterHorizontal")
                    return ((1 / curValue) * 1000);
                else if (toUnit == "verticalPerHorizontal")
                    return ((1 / curValue));
                else
                    return curValue;
            }
            else if (curunit == "inchPerFoot")
            {
                // Source is inches of rise per 12 inches of run. Worked with 0.24: percent gives
                // 0.24/0.12 = 2, oneOverSlope gives 12/0.24 = 50, footPerMile gives (0.24/12) ×
                // 5280 = 105.6, and millimeterHorizontalPerMeterVertical gives 12000/0.24 = 50000.
                if (toUnit == "percentSlope")
                    return (curValue / 0.12);
                else if (toUnit == "oneOverSlope")
                    return (12 / curValue);
                else if (toUnit == "centimeterPerMeter")
                    return (curValue / 0.12);
                else if (toUnit == "footPer1000Feet")
                    return (curValue / 0.012);
                else if (toUnit == "footPerFoot")
                    return (curValue / 12);
                else if (toUnit == "footHorizontalPerFootVertical")
                    return (12 / curValue);
                else if (toUnit == "footVerticalPerFootHorizontal")
                    return (curValue / 12);
                else if (toUnit == "footPerMile")
                    return (curValue / 12) * 5280;
                else if (toUnit == "horizontalPerVertical")
                    return (12 / curValue);
                else if (toUnit == "inchPerFoot")
                    return (1 * curValue);
                else if (toUnit == "meterPerKilometer")
                    return (curValue / 0.012);
                else if (toUnit == "meterPerMeter")
                    return (curValue / 12);
                else if (toUnit == "meterHorizontalPerMeterVertical")
                    return (12 / curValue);
                else if (toUnit == "meterVerticalPerMeterHorizontal")
                    return (curValue / 12);
                else if (toUnit == "millimeterPerMeter")
                    return (curValue / 0.012);
                else if (toUnit == "millimeterHorizontalPerMeterVertical")
                    return (12000 / curValue);
                else if (toUnit == "millimeterVerticalPerMeterHorizontal")
                    return (curValue / 0.012);
                else if (toUnit == "verticalPerHorizontal")
                    return (curValue / 12);
                else
                    return curValue;
            }
            else if (curunit == "meterPerKilometer")
            {
                // Per-mille branch, with the same factors as footPer1000Feet. 20 gives 2 percent
                // and 5.28 × 20 = 105.6 footPerMile.
                if (toUnit == "percentSlope")
                    return (0.1 * curValue);
                else if (toUnit == "oneOverSlope")
                    return ((1 / curValue) * 1000);
                else if (toUnit == "centimeterPerMeter")
                    return (0.1 * curValue);
                else if (toUnit == "footPer1000Feet")
                    return ((1 / 1) * curValue);
                else if (toUnit == "footPerFoot")
                    return (0.001 * curValue);
                else if (toUnit == "footHorizontalPerFootVertical")
                    return (1 / curValue) * 1000;
                else if (toUnit == "footVerticalPerFootHorizontal")
                    return (0.001 * curValue);
                else if (toUnit == "footPerMile")
                    return (curValue / 1) * 5.28;
                else if (toUnit == "horizontalPerVertical")
                    return (1 / curValue) * 1000;
                else if (toUnit == "inchPerFoot")
                    return (0.012 * curValue);
                else if (toUnit == "meterPerKilometer")
                    return ((1 / 1) * curValue);
                else if (toUnit == "meterPerMeter")
                    return (0.001 * curValue);
                else if (toUnit == "meterHorizontalPerMeterVertical")
                    return (1 / curValue) * 1000;
                else if (toUnit == "meterVerticalPerMeterHorizontal")
                    return (0.001 * curValue);
                else if (toUnit == "millimeterPerMeter")
                    return ((1 / 1) * curValue);
                else if (toUnit == "millimeterHorizontalPerMeterVertical")
                    return (1 / curValue) * 1000000;
                else if (toUnit == "millimeterVerticalPerMeterHorizontal")
                    return ((1 / 1) * curValue);
                else if (toUnit == "verticalPerHorizontal")
                    return (0.001 * curValue);
                else
                    return curValue;
            }
            else if (curunit == "meterPerMeter")
            {
                // Rise over run, with the same factors as footPerFoot. 0.02 gives 2 percent, 20
                // millimeterPerMeter and 50 horizontalPerVertical.
                if (toUnit == "percentSlope")
                    return (100 * curValue);
                else if (toUnit == "oneOverSlope")
                    return ((1 / curValue));
                else if (toUnit == "centimeterPerMeter")
                    return (100 * curValue);
                else if (toUnit == "footPer1000Feet")
                    return (1000 * curValue);
                else if (toUnit == "footPerFoot")
                    return (1 * curValue);
                else if (toUnit == "footHorizontalPerFootVertical")
                    return ((1 / curValue));
                else if (toUnit == "footVerticalPerFootHorizontal")
                    return (1 * curValue);
                else if (toUnit == "footPerMile")
                    return (1 * curValue) * 5280;
                else if (toUnit == "horizontalPerVertical")
                    return ((1 / curValue));
                else if (toUnit == "inchPerFoot")
                    return (1 * curValue) * 12;
                else if (toUnit == "meterPerKilometer")
                    return (1 * curValue) * 1000;
                else if (toUnit == "meterPerMeter")
                    return (1 * curValue);
                else if (toUnit == "meterHorizontalPerMeterVertical")
                    return ((1 / curValue));
                else if (toUnit == "meterVerticalPerMeterHorizontal")
                    return (1 * curValue);
                else if (toUnit == "millimeterPerMeter")
                    return (1 * curValue) * 1000;
                else if (toUnit == "millimeterHorizontalPerMeterVertical")
                    return (1 / curValue) * 1000;
                else if (toUnit == "millimeterVerticalPerMeterHorizontal")
                    return (curValue) * 1000;
                else if (toUnit == "verticalPerHorizontal")
                    return (curValue * 1);
                else
                    return curValue;
            }
            else if (curunit == "meterHorizontalPerMeterVertical")
            {
                // Run over rise, with the same factors as oneOverSlope. 50 gives 2 percent and 20
                // meterPerKilometer.
                if (toUnit == "percentSlope")
                    return ((1 / curValue) * 100);
                else if (toUnit == "oneOverSlope")
                    return (curValue);
                else if (toUnit == "centimeterPerMeter")
                    return ((1 / curValue) * 100);
                else if (toUnit == "footPer1000Feet")
                    return ((1 / curValue) * 1000);
                else if (toUnit == "footPerFoot")
                    return ((1 / curValue));
                else if (toUnit == "footHorizontalPerFootVertical")
                    return (curValue);
                else if (toUnit == "footVerticalPerFootHorizontal")
                    return ((1 / curValue));
                else if (toUnit == "footPerMile")
                    return ((1 / curValue) * 5280);
                else if (toUnit == "horizontalPerVertical")
                    return (curValue);
                else if (toUnit == "inchPerFoot")
                    return ((1 / curValue) * 12);
                else if (toUnit == "meterPerKilometer")
                    return ((1 / curValue) * 1000);
                else if (toUnit == "meterPerMeter")
                    return ((1 / curValue));
                else if (toUnit == "meterHorizontalPerMeterVertical")
                    return (curValue);
                else if (toUnit == "meterVerticalPerMeterHorizontal")
                    return ((1 / curValue));
                else if (toUnit == "millimeterPerMeter")
                    return ((1 / curValue) * 1000);
                else if (toUnit == "millimeterHorizontalPerMeterVertical")
                    return (curValue * 1000);
                else if (toUnit == "millimeterVerticalPerMeterHorizontal")
                    return ((1 / curValue) * 1000);
                else if (toUnit == "verticalPerHorizontal")
                    return ((1 / curValue));
                else
                    return curValue;
            }
            else if (curunit == "meterVerticalPerMeterHorizontal")
            {
                // Rise over run, with the same factors as footPerFoot and meterPerMeter. 0.02
                // gives 20 footPer1000Feet.
                if (toUnit == "percentSlope")
                    return ((1 / 1) * curValue) * 100;
                else if (toUnit == "oneOverSlope")
                    return (1 / curValue);
                else if (toUnit == "centimeterPerMeter")
                    return ((1 / 1) * curValue) * 100;
                else if (toUnit == "footPer1000Feet")
                    return (curValue * 1) * 1000;
                else if (toUnit == "footPerFoot")
                    return (1 * curValue);
                else if (toUnit == "footHorizontalPerFootVertical")
                    return (1 / curValue);
                else if (toUnit == "footVerticalPerFootHorizontal")
                    return (1 * curValue);
                else if (toUnit == "footPerMile")
                    return (1 * curValue) * 5280;
                else if (toUnit == "horizontalPerVertical")
                    return (1 / curValue);
                else if (toUnit == "inchPerFoot")
                    return (1 * curValue) * 12;
                else if (toUnit == "meterPerKilometer")
                    return (1 * curValue) * 1000;
                else if (toUnit == "meterPerMeter")
                    return (1 * curValue);
                else if (toUnit == "meterHorizontalPerMeterVertical")
                    return ((1 / curValue));
                else if (toUnit == "meterVerticalPerMeterHorizontal")
                    return (1 * curValue);
                else if (toUnit == "millimeterPerMeter")
                    return (1 * curValue) * 1000;
                else if (toUnit == "millimeterHorizontalPerMeterVertical")
                    return (1 / curValue) * 1000;
                else if (toUnit == "millimeterVerticalPerMeterHorizontal")
                    return (curValue) * 1000;
                else if (toUnit == "verticalPerHorizontal")
                    return (curValue * 1);
                else
                    return curValue;
            }
            else if (curunit == "millimeterPerMeter")
            {
                // Per-mille branch, with the same factors as footPer1000Feet and
                // meterPerKilometer. 20 gives 0.02 meterPerMeter.
                if (toUnit == "percentSlope")
                    return (0.1 * curValue);
                else if (toUnit == "oneOverSlope")
                    return ((1 / curValue) * 1000);
                else if (toUnit == "centimeterPerMeter")
                    return (0.1 * curValue);
                else if (toUnit == "footPer1000Feet")
                    return ((1 / 1) * curValue);
                else if (toUnit == "footPerFoot")
                    return (0.001 * curValue);
                else if (toUnit == "footHorizontalPerFootVertical")
                    return (1 / curValue) * 1000;
                else if (toUnit == "footVerticalPerFootHorizontal")
                    return (0.001 * curValue);
                else if (toUnit == "footPerMile")
                    return (curValue / 1) * 5.28;
                else if (toUnit == "horizontalPerVertical")
                    return (1 / curValue) * 1000;
                else if (toUnit == "inchPerFoot")
                    return (0.012 * curValue);
                else if (toUnit == "meterPerKilometer")
                    return ((1 / 1) * curValue);
                else if (toUnit == "meterPerMeter")
                    return (0.001 * curValue);
                else if (toUnit == "meterHorizontalPerMeterVertical")
                    return (1 / curValue) * 1000;
                else if (toUnit == "meterVerticalPerMeterHorizontal")
                    return (0.001 * curValue);
                else if (toUnit == "millimeterPerMeter")
                    return ((1 / 1) * curValue);
                else if (toUnit == "millimeterHorizontalPerMeterVertical")
                    return (1 / curValue) * 1000000;
                else if (toUnit == "millimeterVerticalPerMeterHorizontal")
                    return ((1 / 1) * curValue);
                else if (toUnit == "verticalPerHorizontal")
                    return (0.001 * curValue);
                else
                    return curValue;
            }
            else if (curunit == "millimeterHorizontalPerMeterVertical")
            {
                // Run over rise, expressed as millimetres of run per metre of rise, so its value
                // is 1000 times the plain ratio. Worked with 50000: percent gives 100000/50000 =
                // 2, oneOverSlope gives 0.001 × 50000 = 50, footPerMile gives 5280000/50000 =
                // 105.6, and inchPerFoot gives 12000/50000 = 0.24.
                if (toUnit == "percentSlope")
                    return (100000 / curValue);
                else if (toUnit == "oneOverSlope")
                    return (0.001 * curValue);
                else if (toUnit == "centimeterPerMeter")
                    return (100000 / curValue);
                else if (toUnit == "footPer1000Feet")
                    return (1000000 / curValue);
                else if (toUnit == "footPerFoot")
                    return (1000 / curValue);
                else if (toUnit == "footHorizontalPerFootVertical")
                    return (0.001 * curValue);
                else if (toUnit == "footVerticalPerFootHorizontal")
                    return (1000 / curValue);
                else if (toUnit == "footPerMile")
                    return (5280000 / curValue);
                else if (toUnit == "horizontalPerVertical")
                    return (0.001 * curValue);
                else if (toUnit == "inchPerFoot")
                    return (12000 / curValue);
                else if (toUnit == "meterPerKilometer")
                    return (1000000 / curValue);
                else if (toUnit == "meterPerMeter")
                    return (1000 / curValue);
                else if (toUnit == "meterHorizontalPerMeterVertical")
                    return (0.001 * curValue);
                else if (toUnit == "meterVerticalPerMeterHorizontal")
                    return (1000 / curValue);
                else if (toUnit == "millimeterPerMeter")
                    return (1000000 / curValue);
                else if (toUnit == "millimeterHorizontalPerMeterVertical")
                    return ((curValue * 1));
                else if (toUnit == "millimeterVerticalPerMeterHorizontal")
                    return (1000000 / curValue);
                else if (toUnit == "verticalPerHorizontal")
                    return (1000 / curValue);
                else
                    return curValue;
            }
            else if (curunit == "millimeterVerticalPerMeterHorizontal")
            {
                // Per-mille rise over run, with the same factors as millimeterPerMeter. 20 gives 2
                // percent and 50 oneOverSlope.
                if (toUnit == "percentSlope")
                    return (0.1 * curValue);
                else if (toUnit == "oneOverSlope")
                    return ((1 / curValue) * 1000);
                else if (toUnit == "centimeterPerMeter")
                    return (0.1 * curValue);
                else if (toUnit == "footPer1000Feet")
                    return ((1 / 1) * curValue);
                else if (toUnit == "footPerFoot")
                    return (0.001 * curValue);
                else if (toUnit == "footHorizontalPerFootVertical")
                    return (1 / curValue) * 1000;
                else if (toUnit == "footVerticalPerFootHorizontal")
                    return (0.001 * curValue);
                else if (toUnit == "footPerMile")
                    return (curValue / 1) * 5.28;
                else if (toUnit == "horizontalPerVertical")
                    return (1 / curValue) * 1000;
                else if (toUnit == "inchPerFoot")
                    return (0.012 * curValue);
                else if (toUnit == "meterPerKilometer")
                    return ((1 / 1) * curValue);
                else if (toUnit == "meterPerMeter")
                    return (0.001 * curValue);
                else if (toUnit == "meterHorizontalPerMeterVertical")
                    return (1 / curValue) * 1000;
                else if (toUnit == "meterVerticalPerMeterHorizontal")
                    return (0.001 * curValue);
                else if (toUnit == "millimeterPerMeter")
                    return ((1 / 1) * curValue);
                else if (toUnit == "millimeterHorizontalPerMeterVertical")
                    return (1 / curValue) * 1000000;
                else if (toUnit == "millimeterVerticalPerMeterHorizontal")
                    return ((1 / 1) * curValue);
                else if (toUnit == "verticalPerHorizontal")
                    return (0.001 * curValue);
                else
                    return curValue;
            }
            else if (curunit == "verticalPerHorizontal")
            {
                // Rise over run, with the same factors as footPerFoot. 0.02 gives 105.6
                // footPerMile and 0.24 inchPerFoot.
                if (toUnit == "percentSlope")
                    return ((1 / 1) * curValue) * 100;
                else if (toUnit == "oneOverSlope")
                    return (1 / curValue);
                else if (toUnit == "centimeterPerMeter")
                    return ((1 / 1) * curValue) * 100;
                else if (toUnit == "footPer1000Feet")
                    return (curValue * 1) * 1000;
                else if (toUnit == "footPerFoot")
                    return (1 * curValue);
                else if (toUnit == "footHorizontalPerFootVertical")
                    return (1 / curValue);
                else if (toUnit == "footVerticalPerFootHorizontal")
                    return (1 * curValue);
                else if (toUnit == "footPerMile")
                    return (1 * curValue) * 5280;
                else if (toUnit == "horizontalPerVertical")
                    return (1 / curValue);
                else if (toUnit == "inchPerFoot")
                    return (1 * curValue) * 12;
                else if (toUnit == "meterPerKilometer")
                    return (1 * curValue) * 1000;
                else if (toUnit == "meterPerMeter")
                    return (1 * curValue);
                else if (toUnit == "meterHorizontalPerMeterVertical")
                    return ((1 / curValue));
                else if (toUnit == "meterVerticalPerMeterHorizontal")
                    return (1 * curValue);
                else if (toUnit == "millimeterPerMeter")
                    return (1 * curValue) * 1000;
                else if (toUnit == "millimeterHorizontalPerMeterVertical")
                    return ((1 / curValue)) * 1000;
                else if (toUnit == "millimeterVerticalPerMeterHorizontal")
                    return (curValue) * 1000;
                else if (toUnit == "verticalPerHorizontal")
                    return (curValue * 1);
                else
                    return curValue;
            }
            else
                return curValue;
        }
        /// <summary>
        /// Converts a length between twelve named units, using one multiplying factor for each
        /// source and target pair. Factors are rounded constants, so a round trip is not exact: 1
        /// meter goes to 3.28084 feet and back to 1.000000032 meters. Unknown source or target
        /// names return curValue unchanged. In this table, feet and usSurveyFoot share the same
        /// factors, and mfeet and millifeet share the same factors.
        /// </summary>
        public static double convertLengthNum(double curValue, string curunit, string toUnit)
        {
            if (curunit == "centimeters")
            {
                // Centimetre branch. For example, 100 gives 1 meter, 3.28084 feet, 1000
                // millimeters, and 3280.84 for either thousandth-of-a-foot name.
                if (toUnit == "centimeters")
                    return 1 * curValue;
                else if (toUnit == "decimeters")
                    return (0.1 * curValue);
                else if (toUnit == "feet")
                    return (0.0328084 * curValue);
                else if (toUnit == "inches")
                    return (0.393701 * curValue);
                else if (toUnit == "kilometers")
                    return (0.00001 * curValue);
                else if (toUnit == "meters")
                    return (0.01 * curValue);
                else if (toUnit == "mfeet")
                    return (32.8084 * curValue);
                else if (toUnit == "miles")
                    return (0.0000062137 * curValue);
                else if (toUnit == "millifeet")
                    return (32.8084 * curValue);
                else if (toUnit == "millimeters")
                    return (10 * curValue);
                else if (toUnit == "usSurveyFoot")
                    return (0.0328084 * curValue);
                else if (toUnit == "yards")
                    return (0.0109361 * curValue);
                else
                    return curValue;
            }
            else if (curunit == "decimeters")
            {
                // Decimetre branch, with ten times the centimetre factors. For example, 10 gives 1
                // meter and 3.28084 feet.
                if (toUnit == "centimeters")
                    return (10 * curValue);
                else if (toUnit == "decimeters")
                    return 1 * curValue;
                else if (toUnit == "feet")
                    return (0.328084 * curValue);
                else if (toUnit == "inches")
                    return (3.93701 * curValue);
                else if (toUnit == "kilometers")
                    return (0.0001 * curValue);
                else if (toUnit == "meters")
                    return (0.1 * curValue);
                else if (toUnit == "mfeet")
                    return (328.084 * curValue);
                else if (toUnit == "miles")
                    return (0.000062137 * curValue);
                else if (toUnit == "millifeet")
                    return (328.084 * curValue);
                else if (toUnit == "millimeters")
                    return (100 * curValue);
                else if (toUnit == "usSurveyFoot")
                    return (0.328084 * curValue);
                else if (toUnit == "yards")
                    return (0.109361 * curValue);
                else
                    return curValue;

            }
            else if (curunit == "feet")
            {
                // Feet branch. For example, 1 gives 0.3048 meters, 12 inches and 1000 mfeet or
                // millifeet. The usSurveyFoot target keeps the value unchanged.
                if (toUnit == "centimeters")
                    return (30.48 * curValue);
                else if (toUnit == "decimeters")
                    return (3.048 * curValue);
                else if (toUnit == "feet")
                    return 1 * curValue;
                else if (toUnit == "inches")
                    return (12 * curValue);
                else if (toUnit == "kilometers")
                    return (0.0003048 * curValue);
                else if (toUnit == "meters")
                    return (0.3048 * curValue);
                else if (toUnit == "mfeet")
                    return (1000 * curValue);
                else if (toUnit == "miles")
                    return (0.000189394 * curValue);
                else if (toUnit == "millifeet")
                    return (1000 * curValue);
                else if (toUnit == "millimeters")
                    return (304.8 * curValue);
                else if (toUnit == "usSurveyFoot")
                    return 1 * curValue;
                else if (toUnit == "yards")
                    return (0.333333 * curValue);
                else
                    return curValue;
            }
            else if (curunit == "inches")
            {
                // Inch branch. 12 inches gives 0.0833333 × 12 = 0.9999996 feet rather than exactly
                // 1, because the factor is rounded.
                if (toUnit == "centimeters")
                    return (2.54 * curValue);
                else if (toUnit == "decimeters")
                    return (0.254 * curValue);
                else if (toUnit == "feet")
                    return (0.0833333 * curValue);
                else if (toUnit == "inches")
                    return 1 * curValue;
                else if (toUnit == "kilometers")
                    return (0.0000254 * curValue);
                else if (toUnit == "meters")
                    return (0.0254 * curValue);
                else if (toUnit == "mfeet")
                    return (83.3333 * curValue);
                else if (toUnit == "miles")
                    return (0.000015783 * curValue);
                else if (toUnit == "millifeet")
                    return (83.3333 * curValue);
                else if (toUnit == "millimeters")
                    return (25.4 * curValue);
                else if (toUnit == "usSurveyFoot")
                    return (0.0833333 * curValue);
                else if (toUnit == "yards")
                    return (0.0277778 * curValue);
                else
                    return curValue;
            }
            else if (curunit == "kilometers")
            {
                // Kilometre branch. For example, 1 gives 1000 meters, 0.621371 miles and 3280.84
                // feet.
                if (toUnit == "centimeters")
                    return (100000 * curValue);
                else if (toUnit == "decimeters")
                    return (10000 * curValue);
                else if (toUnit == "feet")
                    return (3280.84 * curValue);
                else if (toUnit == "inches")
                    return (39370.1 * curValue);
                else if (toUnit == "kilometers")
                    return 1 * curValue;
                else if (toUnit == "meters")
                    return (1000 * curValue);
                else if (toUnit == "mfeet")
                    return (3280840 * curValue);
                else if (toUnit == "miles")
                    return (0.621371 * curValue);
                else if (toUnit == "millifeet")
                    return (3280840 * curValue);
                else if (toUnit == "millimeters")
                    return (1000000 * curValue);
                else if (toUnit == "usSurveyFoot")
                    return (3280.84 * curValue);
                else if (toUnit == "yards")
                    return (1093.61 * curValue);
                else
                    return curValue;
            }
            else if (curunit == "meters")
            {
                // Metre branch, the base that most other factors are scaled from. For example, 1
                // gives 3.28084 feet, 39.3701 inches, 1.09361 yards and 0.000621371 miles.
                if (toUnit == "centimeters")
                    return (100 * curValue);
                else if (toUnit == "decimeters")
                    return (10 * curValue);
                else if (toUnit == "feet")
                    return (3.28084 * curValue);
                else if (toUnit == "inches")
                    return (39.3701 * curValue);
                else if (toUnit == "kilometers")
                    return (0.001 * curValue);
                else if (toUnit == "meters")
                    return 1 * curValue;
                else if (toUnit == "mfeet")
                    return (3280.84 * curValue);
                else if (toUnit == "miles")
                    return (0.000621371 * curValue);
                else if (toUnit == "millifeet")
                    return (3280.84 * curValue);
                else if (toUnit == "millimeters")
                    return (1000 * curValue);
                else if (toUnit == "usSurveyFoot")
                    return (3.28084 * curValue);
                else if (toUnit == "yards")
                    return (1.09361 * curValue);
                else
                    return curValue;
            }
            else if (curunit == "mfeet")
            {
                // Thousandth-of-a-foot branch. For example, 1000 gives 1 foot, 12 inches and
                // 0.3048 meters. The meters factor carries a long floating-point tail,
                // 0.00030480000000000004.
                if (toUnit == "centimeters")
                    return (0.03048 * curValue);
                else if (toUnit == "decimeters")
                    return (0.003048 * curValue);
                else if (toUnit == "feet")
                    return (0.001 * curValue);
                else if (toUnit == "inches")
                    return (0.012 * curValue);
                else if (toUnit == "kilometers")
                    return (0.0000003048 * curValue);
                else if (toUnit == "meters")
                    return (0.00030480000000000004 * curValue);
                else if (toUnit == "mfeet")
                    return 1 * curValue;
                else if (toUnit == "miles")
                    return (0.000000189394 * curValue);
                else if (toUnit == "millifeet")
                    return 1 * curValue;
                else if (toUnit == "millimeters")
                    return (0.3048 * curValue);
                else if (toUnit == "usSurveyFoot")
                    return (0.001 * curValue);
                else if (toUnit == "yards")
                    return (0.000333333 * curValue);
                else
                    return curValue;
            }
            else if (curunit == "miles")
            {
                // Mile branch. For example, 1 gives 5280 feet, 1760 yards and 1609.34 meters.
                if (toUnit == "centimeters")
                    return (160934 * curValue);
                else if (toUnit == "decimeters")
                    return (16093.4 * curValue);
                else if (toUnit == "feet")
                    return (5280 * curValue);
                else if (toUnit == "inches")
                    return (63360 * curValue);
                else if (toUnit == "kilometers")
                    return (1.60934 * curValue);
                else if (toUnit == "meters")
                    return (1609.34 * curValue);
                else if (toUnit == "mfeet")
                    return (5280000 * curValue);
                else if (toUnit == "miles")
                    return 1 * curValue;
                else if (toUnit == "millifeet")
                    return (5280000 * curValue);
                else if (toUnit == "millimeters")
                    return (1609340 * curValue);
                else if (toUnit == "usSurveyFoot")
                    return (5280 * curValue);
                else if (toUnit == "yards")
                    return (1760 * curValue);
                else
                    return curValue;
            }
            else if (curunit == "millifeet")
            {
                // Uses the same factors as the mfeet branch. 1000 gives 1 foot and 304.8
                // millimeters.
                if (toUnit == "centimeters")
                    return (0.03048 * curValue);
                else if (toUnit == "decimeters")
                    return (0.003048 * curValue);
                else if (toUnit == "feet")
                    return (0.001 * curValue);
                else if (toUnit == "inches")
                    return (0.012 * curValue);
                else if (toUnit == "kilometers")
                    return (0.0000003048 * curValue);
                else if (toUnit == "meters")
                    return (0.00030480000000000004 * curValue);
                else if (toUnit == "mfeet")
                    return 1 * curValue;
                else if (toUnit == "miles")
                    return (0.000000189394 * curValue);
                else if (toUnit == "millifeet")
                    return 1 * curValue;
                else if (toUnit == "millimeters")
                    return (0.3048 * curValue);
                else if (toUnit == "usSurveyFoot")
                    return (0.001 * curValue);
                else if (toUnit == "yards")
                    return (0.000333333 * curValue);
                else
                    return curValue;
            }
            else if (curunit == "millimeters")
            {
                // Millimetre branch. For example, 1000 gives 1 meter, 100 centimeters and 3.28084
                // feet.
                if (toUnit == "centimeters")
                    return (0.1 * curValue);
                else if (toUnit == "decimeters")
                    return (0.01 * curValue);
                else if (toUnit == "feet")
                    return (0.00328084 * curValue);
                else if (toUnit == "inches")
                    return (0.0393701 * curValue);
                else if (toUnit == "kilometers")
                    return (0.000001 * curValue);
                else if (toUnit == "meters")
                    return (0.001 * curValue);
                else if (toUnit == "mfeet")
                    return (3.28084 * curValue);
                else if (toUnit == "miles")
                    return (0.00000062137 * curValue);
                else if (toUnit == "millifeet")
                    return (3.28084 * curValue);
                else if (toUnit == "millimeters")
                    return 1 * curValue;
                else if (toUnit == "usSurveyFoot")
                    return (0.00328084 * curValue);
                else if (toUnit == "yards")
                    return (0.00109361 * curValue);
                else
                    return curValue;
            }
            else if (curunit == "usSurveyFoot")
            {
                // Uses the same factors as the feet branch. 1 gives 0.3048 meters and 12 inches.
                if (toUnit == "centimeters")
                    return (30.48 * curValue);
                else if (toUnit == "decimeters")
                    return (3.048 * curValue);
                else if (toUnit == "feet")
                    return 1 * curValue;
                else if (toUnit == "inches")
                    return (12 * curValue);
                else if (toUnit == "kilometers")
                    return (0.0003048 * curValue);
                else if (toUnit == "meters")
                    return (0.3048 * curValue);
                else if (toUnit == "mfeet")
                    return (1000 * curValue);
                else if (toUnit == "miles")
                    return (0.000189394 * curValue);
                else if (toUnit == "millifeet")
                    return (1000 * curValue);
                else if (toUnit == "millimeters")
                    return (304.8 * curValue);
                else if (toUnit == "usSurveyFoot")
                    return 1 * curValue;
                else if (toUnit == "yards")
                    return (0.333333 * curValue);
                else
                    return curValue;
            }
            else if (curunit == "yards")
            {
                // Yard branch. For example, 1 gives 3 feet, 36 inches and 0.9144 meters.
                if (toUnit == "centimeters")
                    return (91.44 * curValue);
                else if (toUnit == "decimeters")
                    return (9.144 * curValue);
                else if (toUnit == "feet")
                    return (3 * curValue);
                else if (toUnit == "inches")
                    return (36 * curValue);
                else if (toUnit == "kilometers")
                    return (0.0009144 * curValue);
                else if (toUnit == "meters")
                    return (0.9144 * curValue);
                else if (toUnit == "mfeet")
                    return (3000 * curValue);
                else if (toUnit == "miles")
                    return (0.000568182 * curValue);
                else if (toUnit == "millifeet")
                    return (3000 * curValue);
                else if (toUnit == "millimeters")
                    return (914.4 * curValue);
                else if (toUnit == "usSurveyFoot")
                    return (3 * curValue);
                else if (toUnit == "yards")
                    return 1 * curValue;
                else
                    return curValue;
            }
            else
                return curValue;
        }
        #endregion
        #region bearings
        /// <summary>
        /// Returns the bearing from point1 to point2 in degrees, measured clockwise from the +Y
        /// axis and kept in [0, 360). Only X and Y are used; Z is ignored. Coincident points in
        /// plan return NaN. The convention differs from getBearingAngle, which measures
        /// counterclockwise from +X.
        /// </summary>
        public static double GetBearingFromPoints(DPoint3d point1, DPoint3d point2)
        {
            // Plan differences only, so two points that differ only in Z count as coincident.
            var deltaX = point2.X - point1.X;
            var deltaY = point2.Y - point1.Y;

            // Atan2(0, 0) would quietly return 0, which is a valid bearing. NaN marks the
            // degenerate case instead, and any later arithmetic on it also yields NaN.
            if (deltaX == 0 && deltaY == 0)
                return double.NaN;

            // Gives the standard math angle in (-π, π], counterclockwise from +X.
            double angleRadian = Math.Atan2(deltaY, deltaX); // get radian

            // Gives the angle in degrees, in (-180, 180].
            double angle = angleRadian * 180.0 / Math.PI;// convert it to degree

            //// this section calculate bearing (so angle 0 will become north and so on)
            // >> note : angle is rotated counterclockwise but bearing calculated clockwise
            double bearing = (450 - angle) % 360;
            // 450 - angle turns counterclockwise-from-X into clockwise-from-Y, and % 360 brings
            // the result from [270, 630) into [0, 360). For example, a move toward +Y has angle
            // 90, giving 360 % 360 = 0; toward +X gives 450 % 360 = 90; toward -X gives 270;
            // toward -Y has angle -90, giving 540 % 360 = 180.
            return bearing;
        }
        #endregion
        #endregion
        #region unit converts
        /// <summary>
        /// Converts a distance in the model's working units to meters. It divides by the active
        /// model's UorPerMeter unless the global coordsinMeters flag says values are already in
        /// meters. For example, with UorPerMeter of 1000, an input of 2500 gives 2.5.
        /// </summary>
        public static double ConvertUORToMeter(double num)
        {
          
            // When the shared flag is set, the value is returned untouched and the active model is
            // not consulted at all.
            if (GlobalVariables.coordsinMeters)
            {
                return num;
            }

            // Reads the active model through Session, not a model passed by the caller, so the
            // result depends on which model is active at call time.
            ModelInfo modelInfo = Session.Instance.GetActiveDgnModel().GetModelInfo();

            // Plain floating-point division. A UorPerMeter of 0 would give infinity or NaN rather
            // than an exception.
            return (double)(num / modelInfo.UorPerMeter);

        }
        #endregion
    }
}
