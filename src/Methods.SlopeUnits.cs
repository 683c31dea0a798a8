/*
 * Converts a slope value between 18 named slope units, all of it inside one static method that
 * matches the source unit string and then the target unit string and returns a precomputed
 * formula. Thirteen of the units express rise over run scaled by a fixed factor, such as 100 for
 * percentSlope, 5280 for footPerMile, 12 for inchPerFoot and 1 for meterPerMeter. The other five
 * express run over rise: oneOverSlope, the two horizontal-per-vertical foot and meter units,
 * horizontalPerVertical, and millimeterHorizontalPerMeterVertical with a factor of 1000. Between
 * two rise-over-run units the value is rescaled by a product, and across the two families the
 * value appears in a denominator. An unrecognised source or target unit returns the input
 * unchanged, with no exception.
 */
using System;

namespace GaldaTo {
    public partial class Methods {
        /// <summary>
        /// Convert the <c>curValue</c> from its current unit <c>curUnit</c> to the target unit <c>toUnit</c>, returns a <seealso cref="double"/>.
        /// </summary>
        public static double convertSlopeNum(double curValue, string curunit, string toUnit) {
            #region "percent"
            // Unit names are compared with the string == operator, which is ordinal and
            // case-sensitive, so "PercentSlope" or a name with spaces matches no branch. A null
            // curunit also fails every comparison and reaches the final return, which hands back
            // curValue unchanged. Each source block holds 18 target branches in the same order, so
            // adding a unit means adding one source block and one target branch inside every
            // existing block.
            if (curunit == "percentSlope") {  //percentSlope
                // Percent and centimeterPerMeter share a factor of 100 (rise per 100 of run), so
                // this block and the centimeterPerMeter block use identical formulas. For example,
                // 5 percent becomes 50 footPer1000Feet, 0.05 footPerFoot, 264 footPerMile, 0.6
                // inchPerFoot and 20 oneOverSlope.
                if (toUnit == "percentSlope") {
                    return curValue * 1;  //percentSlope
                } else if (toUnit == "oneOverSlope") {
                    // Moving to a run-over-rise unit inverts the ratio, so the value appears in
                    // the denominator: 5 percent gives 100 / 5 = 20, meaning 20 units of run for
                    // each unit of rise. Because curValue is a double, the int literal is promoted
                    // and the division is floating point. A zero slope gives positive infinity
                    // rather than an exception, and negative zero gives negative infinity.
                    return 100 / curValue;
                } else if (toUnit == "centimeterPerMeter") {
                    return curValue * 1;  //"centimeterPerMeter"
                } else if (toUnit == "footPer1000Feet") {
                    // Percent is rise per 100 of run and footPer1000Feet is rise per 1000, so the
                    // value scales by 1000 / 100 = 10; 2.5 percent becomes 25.
                    return curValue * 10;  //"footPer1000Feet"
                } else if (toUnit == "footPerFoot") {
                    return curValue * 0.01;  //"footPerFoot"
                } else if (toUnit == "footHorizontalPerFootVertical") {
                    return 100 / curValue;  //"footHorizontalPerFootVertical"
                } else if (toUnit == "footVerticalPerFootHorizontal") {
                    return curValue * 0.01;  //"footVerticalPerFootHorizontal"
                } else if (toUnit == "footPerMile") {
                    // A mile is 5280 feet, so the percent value is rescaled by 5280 / 100 = 52.8;
                    // 1 percent becomes 52.8 feet of rise per mile.
                    return curValue * 52.8;  //"footPerMile"
                } else if (toUnit == "horizontalPerVertical") {
                    return 100 / curValue;  //"horizontalPerVertical"
                } else if (toUnit == "inchPerFoot") {
                    // A foot is 12 inches, and 12 / 100 = 0.12, so 25 percent (a quarter foot per
                    // foot) becomes 3 inches per foot. The decimal factor 0.12 has no exact binary
                    // representation, so results can differ from the exact decimal in the last
                    // digits.
                    return curValue * 0.12;  //"inchPerFoot"
                } else if (toUnit == "meterPerKilometer") {
                    return curValue * 10;  //"meterPerKilometer"
                } else if (toUnit == "meterPerMeter") {
                    return curValue * 0.01;  //"meterPerMeter"
                } else if (toUnit == "meterHorizontalPerMeterVertical") {
                    return 100 / curValue;  //"meterHorizontalPerMeterVertical"
                } else if (toUnit == "meterVerticalPerMeterHorizontal") {
                    return curValue * 0.01;  //"meterVerticalPerMeterHorizontal"
                } else if (toUnit == "millimeterPerMeter") {
                    return curValue * 10;  //"millimeterPerMeter"
                } else if (toUnit == "millimeterHorizontalPerMeterVertical") {
                    // Converts to millimetres of run per metre of rise, which multiplies the
                    // run-over-rise ratio by 1000. The constant expression 1000 * 100 is evaluated
                    // as the int 100000 before the division promotes it to double, so 5 percent
                    // gives 100000 / 5 = 20000.
                    return (1000 * 100) / curValue;  //"millimeterHorizontalPerMeterVertical"
                } else if (toUnit == "millimeterVerticalPerMeterHorizontal") {
                    return curValue * 10;  //"millimeterVerticalPerMeterHorizontal"
                } else if (toUnit == "verticalPerHorizontal") {
                    return curValue * 0.01;  //"verticalPerHorizontal"
                }
                // Reached only when toUnit matches none of the 18 names above, including a null
                // toUnit; the caller gets the unscaled input back and cannot tell this from a
                // same-unit conversion.
                return curValue;
            #endregion
            #region "oneOverSlope"
            } else if (curunit == "oneOverSlope") {   //oneOverSlope
                // oneOverSlope is run per unit of rise, so every rise-over-run target takes the
                // reciprocal first and then applies the target factor, while every run-over-rise
                // target keeps the value as is or rescales it.
                if (toUnit == "percentSlope") {
                    // The expression evaluates left to right as (1 / curValue) * 100, so 20
                    // oneOverSlope gives 0.05 and then 5 percent. A value of 0 gives infinity here
                    // too, because 1 / 0.0 is infinite before the multiplication.
                    return 1 / curValue * 100;  //percentSlope
                } else if (toUnit == "oneOverSlope") {
                    return curValue * 1;  //"oneOverSlope"
                } else if (toUnit == "centimeterPerMeter") {
                    return 1 / curValue * 100;  //"centimeterPerMeter"
                } else if (toUnit == "footPer1000Feet") {
                    // 1 / 20 = 0.05 of rise per unit of run, times 1000, gives 50 footPer1000Feet.
                    return 1 / curValue * 1000;  //"footPer1000Feet"
                } else if (toUnit == "footPerFoot") {
                    return 1 / curValue;  //"footPerFoot"
                } else if (toUnit == "footHorizontalPerFootVertical") {
                    // oneOverSlope, footHorizontalPerFootVertical, horizontalPerVertical and
                    // meterHorizontalPerMeterVertical all carry a factor of 1, so the value passes
                    // through unchanged between them.
                    return curValue;  //"footHorizontalPerFootVertical"
                } else if (toUnit == "footVerticalPerFootHorizontal") {
                    return 1 / curValue;  //"footVerticalPerFootHorizontal"
                } else if (toUnit == "footPerMile") {
                    // For example, 20 oneOverSlope gives (1 / 20) * 5280 = 264 feet per mile.
                    return 1 / curValue * 5280;  //"footPerMile"
                } else if (toUnit == "horizontalPerVertical") {
                    return curValue;  //"horizontalPerVertical"
                } else if (toUnit == "inchPerFoot") {
                    return 1 / curValue * 12;  //"inchPerFoot"
                } else if (toUnit == "meterPerKilometer") {
                    return 1 / curValue * 1000;  //"meterPerKilometer"
                } else if (toUnit == "meterPerMeter") {
                    return 1 / curValue;  //"meterPerMeter"
                } else if (toUnit == "meterHorizontalPerMeterVertical") {
                    return curValue;  //"meterHorizontalPerMeterVertical"
                } else if (toUnit == "meterVerticalPerMeterHorizontal") {
                    return 1 / curValue;  //"meterVerticalPerMeterHorizontal"
                } else if (toUnit == "millimeterPerMeter") {
                    return 1 / curValue * 1000; //"millimeterPerMeter"
                } else if (toUnit == "millimeterHorizontalPerMeterVertical") {
                    // Both units are run over rise, so no reciprocal is taken; only the run is
                    // rescaled from units to millimetres per metre. For example, 20 becomes 20000.
                    return curValue * 1000; //"millimeterHorizontalPerMeterVertical"
                } else if (toUnit == "millimeterVerticalPerMeterHorizontal") {
                    return 1 / curValue * 1000; //"millimeterVerticalPerMeterHorizontal"
                } else if (toUnit == "verticalPerHorizontal") {
                    return 1 / curValue;    //"verticalPerHorizontal"
                }
                // Returns curValue unchanged when the target unit name is not one of the
                // recognised strings.
                return curValue;
            #endregion
            #region "centimeter"
            } else if (curunit == "centimeterPerMeter") {  //centimeterPerMeter
                // Centimetres per metre is rise per 100 of run, the same scale as percent, so
                // every formula in this block repeats the percent block; changing a factor in one
                // block without the other makes the two units disagree.
                if (toUnit == "percentSlope") {
                    return curValue * 1;  //percentSlope
                } else if (toUnit == "oneOverSlope") {
                    // 2 centimetres per metre is a 2 percent slope, so 100 / 2 = 50 units of run
                    // per unit of rise.
                    return 100 / curValue;  //"oneOverSlope"
                } else if (toUnit == "centimeterPerMeter") {
                    return curValue * 1;  //"centimeterPerMeter"
                } else if (toUnit == "footPer1000Feet") {
                    return curValue * 10;  //"footPer1000Feet"
                } else if (toUnit == "footPerFoot") {
                    return curValue * 0.01;  //"footPerFoot"
                } else if (toUnit == "footHorizontalPerFootVertical") {
                    return 100 / curValue;  //"footHorizontalPerFootVertical"
                } else if (toUnit == "footVerticalPerFootHorizontal") {
                    return curValue * 0.01;  //"footVerticalPerFootHorizontal"
                } else if (toUnit == "footPerMile") {
                    return curValue * 52.8;  //"footPerMile"
                } else if (toUnit == "horizontalPerVertical") {
                    return 100 / curValue;  //"horizontalPerVertical"
                } else if (toUnit == "inchPerFoot") {
                    return curValue * 0.12;  //"inchPerFoot"
                } else if (toUnit == "meterPerKilometer") {
                    return curValue * 10;  //"meterPerKilometer"
                } else if (toUnit == "meterPerMeter") {
                    return curValue * 0.01;  //"meterPerMeter"
                } else if (toUnit == "meterHorizontalPerMeterVertical") {
                    return 100 / curValue;  //"meterHorizontalPerMeterVertical"
                } else if (toUnit == "meterVerticalPerMeterHorizontal") {
                    return curValue * 0.01;  //"meterVerticalPerMeterHorizontal"
                } else if (toUnit == "millimeterPerMeter") {
                    return curValue * 10;  //"millimeterPerMeter"
                } else if (toUnit == "millimeterHorizontalPerMeterVertical") {
                    // The int constant 100000 is promoted to double for the division; 2
                    // centimetres per metre gives 50000 millimetres of run per metre of rise.
                    return (1000 * 100) / curValue;  //"millimeterHorizontalPerMeterVertical"
                } else if (toUnit == "millimeterVerticalPerMeterHorizontal") {
                    return curValue * 10;  //"millimeterVerticalPerMeterHorizontal"
                } else if (toUnit == "verticalPerHorizontal") {
                    return curValue * 0.01;  //"verticalPerHorizontal"
                }
                // Unknown target names fall through to this line and get back the value that was
                // passed in.
                return curValue;
            #endregion
            #region "foot1K"
            } else if (curunit == "footPer1000Feet") {   //footPer1000Feet
                // footPer1000Feet is rise per 1000 of run, the same scale as meterPerKilometer,
                // millimeterPerMeter and millimeterVerticalPerMeterHorizontal, so those four
                // source blocks share identical formulas and convert to one another with a factor
                // of 1.
                if (toUnit == "percentSlope") {
                    // Rescales from a base of 1000 to a base of 100, so 8 feet per 1000 feet
                    // becomes 0.8 percent.
                    return curValue * 0.1;  //percentSlope
                } else if (toUnit == "oneOverSlope") {
                    // The ratio is curValue / 1000, and its reciprocal is 1000 / curValue; 8 gives
                    // (1 / 8) * 1000 = 125 units of run per unit of rise.
                    return 1 / curValue * 1000;  //"oneOverSlope"
                } else if (toUnit == "centimeterPerMeter") {
                    return curValue * 0.1;  //"centimeterPerMeter"
                } else if (toUnit == "footPer1000Feet") {
                    return curValue * 1;  //"footPer1000Feet"
                } else if (toUnit == "footPerFoot") {
                    return curValue * 0.001;  //"footPerFoot"
                } else if (toUnit == "footHorizontalPerFootVertical") {
                    return 1 / curValue * 1000;  //"footHorizontalPerFootVertical"
                } else if (toUnit == "footVerticalPerFootHorizontal") {
                    return curValue * 0.001;  //"footVerticalPerFootHorizontal"
                } else if (toUnit == "footPerMile") {
                    // 5280 / 1000 = 5.28, so 8 feet per 1000 feet becomes 42.24 feet per mile.
                    return curValue * 5.28;  //"footPerMile"
                } else if (toUnit == "horizontalPerVertical") {
                    return 1 / curValue * 1000;  //"horizontalPerVertical"
                } else if (toUnit == "inchPerFoot") {
                    // 12 / 1000 = 0.012, so 8 feet per 1000 feet becomes 0.096 inches per foot.
                    return curValue * 0.012;  //"inchPerFoot"
                } else if (toUnit == "meterPerKilometer") {
                    return curValue * 1;  //"meterPerKilometer"
                } else if (toUnit == "meterPerMeter") {
                    return curValue * 0.001;  //"meterPerMeter"
                } else if (toUnit == "meterHorizontalPerMeterVertical") {
                    return 1 / curValue * 1000;  //"meterHorizontalPerMeterVertical"
                } else if (toUnit == "meterVerticalPerMeterHorizontal") {
                    return curValue * 0.001;  //"meterVerticalPerMeterHorizontal"
                } else if (toUnit == "millimeterPerMeter") {
                    return curValue * 1;  //"millimeterPerMeter"
                } else if (toUnit == "millimeterHorizontalPerMeterVertical") {
                    // The reciprocal of curValue / 1000 is 1000 / curValue, and the millimetre
                    // scale multiplies it by another 1000, which gives the 1000000 factor; 8 gives
                    // 125000.
                    return 1 / curValue * 1000000;  //"millimeterHorizontalPerMeterVertical"
                } else if (toUnit == "millimeterVerticalPerMeterHorizontal") {
                    return curValue * 1;  //"millimeterVerticalPerMeterHorizontal"
                } else if (toUnit == "verticalPerHorizontal") {
                    return curValue * 0.001;  //"verticalPerHorizontal"
                }
                // Returns the input unchanged for any unrecognised target name.
                return curValue;
            #endregion
            #region "footPerFoot"
            } else if (curunit == "footPerFoot") {    //footPerFoot
                // footPerFoot is a plain rise-over-run ratio with factor 1, like
                // footVerticalPerFootHorizontal, meterPerMeter, meterVerticalPerMeterHorizontal
                // and verticalPerHorizontal. All five source blocks hold the same formulas, and
                // converting between any two of them multiplies by 1.
                if (toUnit == "percentSlope") {
                    return curValue * 100;  //percentSlope
                } else if (toUnit == "oneOverSlope") {
                    // The plain reciprocal: 0.05 feet per foot is 20 feet of run per foot of rise.
                    // Zero gives infinity and does not throw.
                    return 1 / curValue;  //"oneOverSlope"
                } else if (toUnit == "centimeterPerMeter") {
                    return curValue * 100;  //"centimeterPerMeter"
                } else if (toUnit == "footPer1000Feet") {
                    return curValue * 1000;  //"footPer1000Feet"
                } else if (toUnit == "footPerFoot") {
                    return curValue * 1;  //"footPerFoot"
                } else if (toUnit == "footHorizontalPerFootVertical") {
                    return 1 / curValue;  //"footHorizontalPerFootVertical"
                } else if (toUnit == "footVerticalPerFootHorizontal") {
                    return curValue * 1;  //"footVerticalPerFootHorizontal"
                } else if (toUnit == "footPerMile") {
                    // Multiplies by the number of feet in a mile, so 0.05 feet per foot becomes
                    // 264 feet per mile.
                    return curValue * 5280;  //"footPerMile"
                } else if (toUnit == "horizontalPerVertical") {
                    return 1 / curValue;  //"horizontalPerVertical"
                } else if (toUnit == "inchPerFoot") {
                    return curValue * 12;  //"inchPerFoot"
                } else if (toUnit == "meterPerKilometer") {
                    return curValue * 1000;  //"meterPerKilometer"
                } else if (toUnit == "meterPerMeter") {
                    return curValue * 1;  //"meterPerMeter"
                } else if (toUnit == "meterHorizontalPerMeterVertical") {
                    return 1 / curValue;  //"meterHorizontalPerMeterVertical"
                } else if (toUnit == "meterVerticalPerMeterHorizontal") {
                    return curValue * 1;  //"meterVerticalPerMeterHorizontal"
                } else if (toUnit == "millimeterPerMeter") {
                    return curValue * 1000;  //"millimeterPerMeter"
                } else if (toUnit == "millimeterHorizontalPerMeterVertical") {
                    // The parentheses do not change the result, because left-to-right evaluation
                    // already divides first; 0.05 gives 20 * 1000 = 20000 millimetres of run per
                    // metre of rise.
                    return (1 / curValue) * 1000;  //"millimeterHorizontalPerMeterVertical"
                } else if (toUnit == "millimeterVerticalPerMeterHorizontal") {
                    return curValue * 1000;  //"millimeterVerticalPerMeterHorizontal"
                } else if (toUnit == "verticalPerHorizontal") {
                    return curValue * 1;  //"verticalPerHorizontal"
                }
                // Returns curValue unchanged when toUnit matches no branch.
                return curValue;
            #endregion
            #region "footHorizontal"
            } else if (curunit == "footHorizontalPerFootVertical") { //footHorizontalPerFootVertical
                // footHorizontalPerFootVertical is run over rise with factor 1, so this block has
                // the same formulas as the oneOverSlope, horizontalPerVertical and
                // meterHorizontalPerMeterVertical blocks.
                if (toUnit == "percentSlope") {
                    // 4 feet of run per foot of rise is a ratio of 0.25, which gives 25 percent.
                    return 1 / curValue * 100;  //percentSlope
                } else if (toUnit == "oneOverSlope") {
                    // Same scale on both sides, so the value is returned as is.
                    return curValue;  //"oneOverSlope"
                } else if (toUnit == "centimeterPerMeter") {
                    return 1 / curValue * 100;  //"centimeterPerMeter"
                } else if (toUnit == "footPer1000Feet") {
                    return 1 / curValue * 1000;  //"footPer1000Feet"
                } else if (toUnit == "footPerFoot") {
                    return 1 / curValue;  //"footPerFoot"
                } else if (toUnit == "footHorizontalPerFootVertical") {
                    return curValue;  //"footHorizontalPerFootVertical"
                } else if (toUnit == "footVerticalPerFootHorizontal") {
                    return 1 / curValue;  //"footVerticalPerFootHorizontal"
                } else if (toUnit == "footPerMile") {
                    return 1 / curValue * 5280;  //"footPerMile"
                } else if (toUnit == "horizontalPerVertical") {
                    return curValue;  //"horizontalPerVertical"
                } else if (toUnit == "inchPerFoot") {
                    return 1 / curValue * 12;  //"inchPerFoot"
                } else if (toUnit == "meterPerKilometer") {
                    return 1 / curValue * 1000;  //"meterPerKilometer"
                } else if (toUnit == "meterPerMeter") {
                    return 1 / curValue;  //"meterPerMeter"
                } else if (toUnit == "meterHorizontalPerMeterVertical") {
                    return curValue;  //"meterHorizontalPerMeterVertical"
                } else if (toUnit == "meterVerticalPerMeterHorizontal") {
                    return 1 / curValue;  //"meterVerticalPerMeterHorizontal"
                } else if (toUnit == "millimeterPerMeter") {
                    return 1 / curValue * 1000; //"millimeterPerMeter"
                } else if (toUnit == "millimeterHorizontalPerMeterVertical") {
                    // Both units are run over rise, so the value is scaled by 1000 and not
                    // inverted; 4 becomes 4000.
                    return curValue * 1000; //"millimeterHorizontalPerMeterVertical"
                } else if (toUnit == "millimeterVerticalPerMeterHorizontal") {
                    return 1 / curValue * 1000; //"millimeterVerticalPerMeterHorizontal"
                } else if (toUnit == "verticalPerHorizontal") {
                    return 1 / curValue;    //"verticalPerHorizontal"
                }
                // Returns the input unchanged for an unrecognised target unit.
                return curValue;
            #endregion
            #region "footVertical"
            } else if (curunit == "footVerticalPerFootHorizontal") {//footVerticalPerFootHorizontal
                // Foot vertical per foot horizontal is rise over run with factor 1, so this block
                // mirrors footPerFoot; 0.25 becomes 25 percent, 250 footPer1000Feet and 3
                // inchPerFoot.
                if (toUnit == "percentSlope") {
                    return curValue * 100;  //percentSlope
                } else if (toUnit == "oneOverSlope") {
                    // The reciprocal gives run per unit of rise; 0.25 becomes 4.
                    return 1 / curValue;  //"oneOverSlope"
                } else if (toUnit == "centimeterPerMeter") {
                    return curValue * 100;  //"centimeterPerMeter"
                } else if (toUnit == "footPer1000Feet") {
                    return curValue * 1000;  //"footPer1000Feet"
                } else if (toUnit == "footPerFoot") {
                    return curValue * 1;  //"footPerFoot"
                } else if (toUnit == "footHorizontalPerFootVertical") {
                    return 1 / curValue;  //"footHorizontalPerFootVertical"
                } else if (toUnit == "footVerticalPerFootHorizontal") {
                    return curValue * 1;  //"footVerticalPerFootHorizontal"
                } else if (toUnit == "footPerMile") {
                    // 0.25 feet of rise per foot of run is 1320 feet per mile.
                    return curValue * 5280;  //"footPerMile"
                } else if (toUnit == "horizontalPerVertical") {
                    return 1 / curValue;  //"horizontalPerVertical"
                } else if (toUnit == "inchPerFoot") {
                    return curValue * 12;  //"inchPerFoot"
                } else if (toUnit == "meterPerKilometer") {
                    return curValue * 1000;  //"meterPerKilometer"
                } else if (toUnit == "meterPerMeter") {
                    return curValue * 1;  //"meterPerMeter"
                } else if (toUnit == "meterHorizontalPerMeterVertical") {
                    return 1 / curValue;  //"meterHorizontalPerMeterVertical"
                } else if (toUnit == "meterVerticalPerMeterHorizontal") {
                    return curValue * 1;  //"meterVerticalPerMeterHorizontal"
                } else if (toUnit == "millimeterPerMeter") {
                    return curValue * 1000; //"millimeterPerMeter"
                } else if (toUnit == "millimeterHorizontalPerMeterVertical") {
                    // Inverts to run over rise and scales the run to millimetres; 0.25 gives 4 *
                    // 1000 = 4000.
                    return (1 / curValue) * 1000; //"millimeterHorizontalPerMeterVertical"
                } else if (toUnit == "millimeterVerticalPerMeterHorizontal") {
                    return curValue * 1000; //"millimeterVerticalPerMeterHorizontal"
                } else if (toUnit == "verticalPerHorizontal") {
                    return curValue * 1;    //"verticalPerHorizontal"
                }
                // Returns curValue unchanged when no target name matches.
                return curValue;
            #endregion
            #region "footPerMile"
            } else if (curunit == "footPerMile") { //"footPerMile"
                // Feet per mile is rise per 5280 of run, so the formulas here divide by the
                // factors the percent block multiplies by. Rise-over-run targets divide curValue,
                // and run-over-rise targets put curValue in the denominator.
                if (toUnit == "percentSlope") {
                    // 52.8 is 5280 / 100, so 264 feet per mile gives 264 / 52.8 = 5 percent.
                    return curValue / 52.8;  //percentSlope
                } else if (toUnit == "oneOverSlope") {
                    // The ratio is curValue / 5280, so its reciprocal is 5280 / curValue; 264 feet
                    // per mile gives 20. A value of 0 gives infinity.
                    return 5280 / curValue;  //"oneOverSlope"
                } else if (toUnit == "centimeterPerMeter") {
                    return curValue / 52.8;  //"centimeterPerMeter"
                } else if (toUnit == "footPer1000Feet") {
                    return curValue / 5.28;  //"footPer1000Feet"
                } else if (toUnit == "footPerFoot") {
                    return curValue / 5280;  //"footPerFoot"
                } else if (toUnit == "footHorizontalPerFootVertical") {
                    return 5280 / curValue;  //"footHorizontalPerFootVertical"
                } else if (toUnit == "footVerticalPerFootHorizontal") {
                    return curValue / 5280;  //"footVerticalPerFootHorizontal"
                } else if (toUnit == "footPerMile") {
                    return curValue * 1;  //"footPerMile"
                } else if (toUnit == "horizontalPerVertical") {
                    return 5280 / curValue;  //"horizontalPerVertical"
                } else if (toUnit == "inchPerFoot") {
                    // Evaluates as (curValue / 5280) * 12; 264 feet per mile gives 0.05 and then
                    // 0.6 inches per foot.
                    return curValue / 5280 * 12;  //"inchPerFoot"
                } else if (toUnit == "meterPerKilometer") {
                    return curValue / 5.28;  //"meterPerKilometer"
                } else if (toUnit == "meterPerMeter") {
                    return curValue / 5280;  //"meterPerMeter"
                } else if (toUnit == "meterHorizontalPerMeterVertical") {
                    return 5280 / curValue;  //"meterHorizontalPerMeterVertical"
                } else if (toUnit == "meterVerticalPerMeterHorizontal") {
                    return (curValue / 5280);  //"meterVerticalPerMeterHorizontal"
                } else if (toUnit == "millimeterPerMeter") {
                    return curValue / 5.28; //"millimeterPerMeter"
                } else if (toUnit == "millimeterHorizontalPerMeterVertical") {
                    // 5280 / curValue is run over rise, and scaling it to millimetres multiplies
                    // by 1000, which gives 5280000; 264 feet per mile gives 20000.
                    return 5280000 / curValue; //"millimeterHorizontalPerMeterVertical"
                } else if (toUnit == "millimeterVerticalPerMeterHorizontal") {
                    return curValue / 5.28; //"millimeterVerticalPerMeterHorizontal"
                } else if (toUnit == "verticalPerHorizontal") {
                    return curValue / 5280;     //"verticalPerHorizontal"
                }
                // Returns the input unchanged for an unrecognised target unit.
                return curValue;
            #endregion
            #region "horizontal_vertical"
            } else if (curunit == "horizontalPerVertical") {   //horizontalPerVertical
                // horizontalPerVertical is run over rise with factor 1; every formula in this
                // block matches the oneOverSlope block. For example, 50 becomes 2 percent, 0.02
                // footPerFoot and 20 footPer1000Feet.
                if (toUnit == "percentSlope") {
                    return 1 / curValue * 100;  //percentSlope
                } else if (toUnit == "oneOverSlope") {
                    return curValue;  //"oneOverSlope"
                } else if (toUnit == "centimeterPerMeter") {
                    return 1 / curValue * 100;  //"centimeterPerMeter"
                } else if (toUnit == "footPer1000Feet") {
                    return 1 / curValue * 1000;  //"footPer1000Feet"
                } else if (toUnit == "footPerFoot") {
                    return 1 / curValue;  //"footPerFoot"
                } else if (toUnit == "footHorizontalPerFootVertical") {
                    return curValue;  //"footHorizontalPerFootVertical"
                } else if (toUnit == "footVerticalPerFootHorizontal") {
                    return 1 / curValue;  //"footVerticalPerFootHorizontal"
                } else if (toUnit == "footPerMile") {
                    // 50 units of run per unit of rise is a ratio of 0.02, which gives 0.02 * 5280
                    // = 105.6 feet per mile.
                    return 1 / curValue * 5280;  //"footPerMile"
                } else if (toUnit == "horizontalPerVertical") {
                    return curValue;  //"horizontalPerVertical"
                } else if (toUnit == "inchPerFoot") {
                    return 1 / curValue * 12;  //"inchPerFoot"
                } else if (toUnit == "meterPerKilometer") {
                    return 1 / curValue * 1000;  //"meterPerKilometer"
                } else if (toUnit == "meterPerMeter") {
                    return 1 / curValue;  //"meterPerMeter"
                } else if (toUnit == "meterHorizontalPerMeterVertical") {
                    return curValue;  //"meterHorizontalPerMeterVertical"
                } else if (toUnit == "meterVerticalPerMeterHorizontal") {
                    return 1 / curValue;  //"meterVerticalPerMeterHorizontal"
                } else if (toUnit == "millimeterPerMeter") {
                    return 1 / curValue * 1000; //"millimeterPerMeter"
                } else if (toUnit == "millimeterHorizontalPerMeterVertical") {
                    // No inversion, only scaling to millimetres of run; 50 becomes 50000.
                    return curValue * 1000; //"millimeterHorizontalPerMeterVertical"
                } else if (toUnit == "millimeterVerticalPerMeterHorizontal") {
                    return 1 / curValue * 1000; //"millimeterVerticalPerMeterHorizontal"
                } else if (toUnit == "verticalPerHorizontal") {
                    return 1 / curValue;    //"verticalPerHorizontal"
                }
                // Returns curValue unchanged when toUnit matches nothing above.
                return curValue;
            #endregion
            #region "inchPerFoot"
            } else if (curunit == "inchPerFoot") {   //"inchPerFoot"
                // inchPerFoot is rise per 12 of run, so rise-over-run targets divide by the
                // factors the footPerFoot block multiplies with and scale by the target base,
                // while run-over-rise targets put curValue in the denominator.
                if (toUnit == "percentSlope") {
                    // 0.12 is 12 / 100, so 0.6 inches per foot gives 0.6 / 0.12 = 5 percent;
                    // because 0.12 is stored inexactly, results can differ from the exact decimal
                    // in the last digits.
                    return curValue / 0.12;  //percentSlope
                } else if (toUnit == "oneOverSlope") {
                    // The ratio is curValue / 12, so its reciprocal is 12 / curValue; 0.6 gives
                    // 20. Zero gives infinity.
                    return 12 / curValue;  //"oneOverSlope"
                } else if (toUnit == "centimeterPerMeter") {
                    return curValue / 0.12;  //"centimeterPerMeter"
                } else if (toUnit == "footPer1000Feet") {
                    return curValue / 0.012;  //"footPer1000Feet"
                } else if (toUnit == "footPerFoot") {
                    return curValue / 12;  //"footPerFoot"
                } else if (toUnit == "footHorizontalPerFootVertical") {
                    return 12 / curValue;  //"footHorizontalPerFootVertical"
                } else if (toUnit == "footVerticalPerFootHorizontal") {
                    return curValue / 12;  //"footVerticalPerFootHorizontal"
                } else if (toUnit == "footPerMile") {
                    // Evaluates as (curValue / 12) * 5280; 0.6 gives 0.05 and then 264 feet per
                    // mile.
                    return curValue / 12 * 5280;  //"footPerMile"
                } else if (toUnit == "horizontalPerVertical") {
                    return 12 / curValue;  //"horizontalPerVertical"
                } else if (toUnit == "inchPerFoot") {
                    return curValue * 1;  //"inchPerFoot"
                } else if (toUnit == "meterPerKilometer") {
                    return curValue / 0.012;  //"meterPerKilometer"
                } else if (toUnit == "meterPerMeter") {
                    return curValue / 12;  //"meterPerMeter"
                } else if (toUnit == "meterHorizontalPerMeterVertical") {
                    return 12 / curValue;  //"meterHorizontalPerMeterVertical"
                } else if (toUnit == "meterVerticalPerMeterHorizontal") {
                    return curValue / 12;  //"meterVerticalPerMeterHorizontal"
                } else if (toUnit == "millimeterPerMeter") {
                    return curValue / 0.012; //"millimeterPerMeter"
                } else if (toUnit == "millimeterHorizontalPerMeterVertical") {
                    // 12 / curValue is run over rise, and scaling it to millimetres multiplies by
                    // 1000, which gives 12000; 0.6 gives 20000.
                    return  12000 / curValue; //"millimeterHorizontalPerMeterVertical"
                } else if (toUnit == "millimeterVerticalPerMeterHorizontal") {
                    return curValue / 0.012; //"millimeterVerticalPerMeterHorizontal"
                } else if (toUnit == "verticalPerHorizontal") {
                    return curValue / 12;     //"verticalPerHorizontal"
                }
                // Returns the input unchanged for any unknown target unit.
                return curValue;
            #endregion
            #region "meterPerKilometer"
            } else if (curunit == "meterPerKilometer") {    //meterPerKilometer
                // Metres per kilometre is rise per 1000 of run, so this block repeats the
                // footPer1000Feet formulas; for example, 10 becomes 1 percent, 0.01 meterPerMeter
                // and 52.8 footPerMile.
                if (toUnit == "percentSlope") {
                    return curValue * 0.1;  //percentSlope
                } else if (toUnit == "oneOverSlope") {
                    // 10 metres per kilometre gives (1 / 10) * 1000 = 100 units of run per unit of
                    // rise.
                    return 1 / curValue * 1000;  //"oneOverSlope"
                } else if (toUnit == "centimeterPerMeter") {
                    return curValue * 0.1;  //"centimeterPerMeter"
                } else if (toUnit == "footPer1000Feet") {
                    return curValue * 1;  //"footPer1000Feet"
                } else if (toUnit == "footPerFoot") {
                    return curValue * 0.001;  //"footPerFoot"
                } else if (toUnit == "footHorizontalPerFootVertical") {
                    return 1 / curValue * 1000;  //"footHorizontalPerFootVertical"
                } else if (toUnit == "footVerticalPerFootHorizontal") {
                    return curValue * 0.001;  //"footVerticalPerFootHorizontal"
                } else if (toUnit == "footPerMile") {
                    return curValue * 5.28;  //"footPerMile"
                } else if (toUnit == "horizontalPerVertical") {
                    return 1 / curValue * 1000;  //"horizontalPerVertical"
                } else if (toUnit == "inchPerFoot") {
                    return curValue * 0.012;  //"inchPerFoot"
                } else if (toUnit == "meterPerKilometer") {
                    return curValue * 1;  //"meterPerKilometer"
                } else if (toUnit == "meterPerMeter") {
                    return curValue * 0.001;  //"meterPerMeter"
                } else if (toUnit == "meterHorizontalPerMeterVertical") {
                    return 1 / curValue * 1000;  //"meterHorizontalPerMeterVertical"
                } else if (toUnit == "meterVerticalPerMeterHorizontal") {
                    return curValue * 0.001;  //"meterVerticalPerMeterHorizontal"
                } else if (toUnit == "millimeterPerMeter") {
                    return curValue * 1; //"millimeterPerMeter"
                } else if (toUnit == "millimeterHorizontalPerMeterVertical") {
                    // The reciprocal is 1000 / curValue, and the millimetre scale adds another
                    // factor of 1000; 10 gives 100000.
                    return 1 / curValue * 1000000; //"millimeterHorizontalPerMeterVertical"
                } else if (toUnit == "millimeterVerticalPerMeterHorizontal") {
                    return curValue * 1; //"millimeterVerticalPerMeterHorizontal"
                } else if (toUnit == "verticalPerHorizontal") {
                    return curValue * 0.001;     //"verticalPerHorizontal"
                }
                // Returns curValue unchanged for an unrecognised target name.
                return curValue;
            #endregion
            #region "meter"
            } else if (curunit == "meterPerMeter") {  //"meterPerMeter"
                // Metres per metre is a plain ratio with factor 1, so this block matches the
                // footPerFoot block; 0.02 becomes 2 percent, 20 meterPerKilometer and 20
                // millimeterPerMeter.
                if (toUnit == "percentSlope") {
                    return curValue * 100;  //percentSlope
                } else if (toUnit == "oneOverSlope") {
                    // The reciprocal of a plain ratio; 0.02 gives 50. A zero slope gives infinity.
                    return 1 / curValue;  //"oneOverSlope"
                } else if (toUnit == "centimeterPerMeter") {
                    return curValue * 100;  //"centimeterPerMeter"
                } else if (toUnit == "footPer1000Feet") {
                    return curValue * 1000;  //"footPer1000Feet"
                } else if (toUnit == "footPerFoot") {
                    return curValue * 1;  //"footPerFoot"
                } else if (toUnit == "footHorizontalPerFootVertical") {
                    return 1 / curValue;  //"footHorizontalPerFootVertical"
                } else if (toUnit == "footVerticalPerFootHorizontal") {
                    return curValue * 1;  //"footVerticalPerFootHorizontal"
                } else if (toUnit == "footPerMile") {
                    return curValue * 5280;  //"footPerMile"
                } else if (toUnit == "horizontalPerVertical") {
                    return 1 / curValue;  //"horizontalPerVertical"
                } else if (toUnit == "inchPerFoot") {
                    return curValue * 12;  //"inchPerFoot"
                } else if (toUnit == "meterPerKilometer") {
                    return curValue * 1000;  //"meterPerKilometer"
                } else if (toUnit == "meterPerMeter") {
                    return curValue * 1;  //"meterPerMeter"
                } else if (toUnit == "meterHorizontalPerMeterVertical") {
                    return 1 / curValue;  //"meterHorizontalPerMeterVertical"
                } else if (toUnit == "meterVerticalPerMeterHorizontal") {
                    return curValue * 1;  //"meterVerticalPerMeterHorizontal"
                } else if (toUnit == "millimeterPerMeter") {
                    return curValue * 1000; //"millimeterPerMeter"
                } else if (toUnit == "millimeterHorizontalPerMeterVertical") {
                    // Inverts and then scales the run to millimetres; 0.02 gives 50 * 1000 =
                    // 50000.
                    return (1 / curValue) * 1000; //"millimeterHorizontalPerMeterVertical"
                } else if (toUnit == "millimeterVerticalPerMeterHorizontal") {
                    return curValue * 1000; //"millimeterVerticalPerMeterHorizontal"
                } else if (toUnit == "verticalPerHorizontal") {
                    return curValue * 1;    //"verticalPerHorizontal"
                }
                // Returns the input unchanged when the target name is unknown.
                return curValue;
            #endregion
            #region "meterHorizontal"
            } else if (curunit == "meterHorizontalPerMeterVertical") { //"meterHorizontalPerMeterVertical"
                // Metres of run per metre of rise, factor 1; the formulas match oneOverSlope, so
                // the metre and foot run-over-rise units convert to each other with no change.
                if (toUnit == "percentSlope") {
                    // 50 metres of run per metre of rise is a ratio of 0.02, which gives 2
                    // percent.
                    return 1 / curValue * 100;  //percentSlope
                } else if (toUnit == "oneOverSlope") {
                    return curValue;  //"oneOverSlope"
                } else if (toUnit == "centimeterPerMeter") {
                    return 1 / curValue * 100;  //"centimeterPerMeter"
                } else if (toUnit == "footPer1000Feet") {
                    return 1 / curValue * 1000;  //"footPer1000Feet"
                } else if (toUnit == "footPerFoot") {
                    return 1 / curValue;  //"footPerFoot"
                } else if (toUnit == "footHorizontalPerFootVertical") {
                    return curValue;  //"footHorizontalPerFootVertical"
                } else if (toUnit == "footVerticalPerFootHorizontal") {
                    return 1 / curValue;  //"footVerticalPerFootHorizontal"
                } else if (toUnit == "footPerMile") {
                    return 1 / curValue * 5280;  //"footPerMile"
                } else if (toUnit == "horizontalPerVertical") {
                    return curValue;  //"horizontalPerVertical"
                } else if (toUnit == "inchPerFoot") {
                    return 1 / curValue * 12;  //"inchPerFoot"
                } else if (toUnit == "meterPerKilometer") {
                    return 1 / curValue * 1000;  //"meterPerKilometer"
                } else if (toUnit == "meterPerMeter") {
                    return 1 / curValue;  //"meterPerMeter"
                } else if (toUnit == "meterHorizontalPerMeterVertical") {
                    return curValue;  //"meterHorizontalPerMeterVertical"
                } else if (toUnit == "meterVerticalPerMeterHorizontal") {
                    return 1 / curValue;  //"meterVerticalPerMeterHorizontal"
                } else if (toUnit == "millimeterPerMeter") {
                    return 1 / curValue * 1000; //"millimeterPerMeter"
                } else if (toUnit == "millimeterHorizontalPerMeterVertical") {
                    // Both units are run over rise, so the value is only rescaled; 50 becomes
                    // 50000.
                    return curValue * 1000; //"millimeterHorizontalPerMeterVertical"
                } else if (toUnit == "millimeterVerticalPerMeterHorizontal") {
                    return 1 / curValue * 1000; //"millimeterVerticalPerMeterHorizontal"
                } else if (toUnit == "verticalPerHorizontal") {
                    return 1 / curValue;    //"verticalPerHorizontal"
                }
                // Returns curValue unchanged for unrecognised target units.
                return curValue;
            #endregion
            #region "meterVertical"
            } else if (curunit == "meterVerticalPerMeterHorizontal") {    //meterVerticalPerMeterHorizontal
                // Metres of rise per metre of run, factor 1; every formula matches meterPerMeter,
                // so 0.02 becomes 2 percent, 0.24 inchPerFoot and 105.6 footPerMile.
                if (toUnit == "percentSlope") {
                    return curValue * 100;  //percentSlope
                } else if (toUnit == "oneOverSlope") {
                    // The reciprocal gives run per unit of rise; 0.02 becomes 50, and 0 becomes
                    // infinity.
                    return 1 / curValue;  //"oneOverSlope"
                } else if (toUnit == "centimeterPerMeter") {
                    return curValue * 100;  //"centimeterPerMeter"
                } else if (toUnit == "footPer1000Feet") {
                    return curValue * 1000;  //"footPer1000Feet"
                } else if (toUnit == "footPerFoot") {
                    return curValue * 1;  //"footPerFoot"
                } else if (toUnit == "footHorizontalPerFootVertical") {
                    return 1 / curValue;  //"footHorizontalPerFootVertical"
                } else if (toUnit == "footVerticalPerFootHorizontal") {
                    return curValue * 1;  //"footVerticalPerFootHorizontal"
                } else if (toUnit == "footPerMile") {
                    return curValue * 5280;  //"footPerMile"
                } else if (toUnit == "horizontalPerVertical") {
                    return 1 / curValue;  //"horizontalPerVertical"
                } else if (toUnit == "inchPerFoot") {
                    return curValue * 12;  //"inchPerFoot"
                } else if (toUnit == "meterPerKilometer") {
                    return curValue * 1000;  //"meterPerKilometer"
                } else if (toUnit == "meterPerMeter") {
                    return curValue * 1;  //"meterPerMeter"
                } else if (toUnit == "meterHorizontalPerMeterVertical") {
                    return 1 / curValue;  //"meterHorizontalPerMeterVertical"
                } else if (toUnit == "meterVerticalPerMeterHorizontal") {
                    return curValue * 1;  //"meterVerticalPerMeterHorizontal"
                } else if (toUnit == "millimeterPerMeter") {
                    return curValue * 1000; //"millimeterPerMeter"
                } else if (toUnit == "millimeterHorizontalPerMeterVertical") {
                    // Inverts and then scales the run to millimetres; 0.02 gives 50000.
                    return (1 / curValue) * 1000; //"millimeterHorizontalPerMeterVertical"
                } else if (toUnit == "millimeterVerticalPerMeterHorizontal") {
                    return curValue * 1000; //"millimeterVerticalPerMeterHorizontal"
                } else if (toUnit == "verticalPerHorizontal") {
                    return curValue * 1;    //"verticalPerHorizontal"
                }
                // Returns the input unchanged for an unknown target.
                return curValue;
            #endregion
            #region "millimeter1"
            } else if (curunit == "millimeterPerMeter") {  //"millimeterPerMeter"
                // Millimetres per metre is rise per 1000 of run, the same scale as footPer1000Feet
                // and meterPerKilometer, so the formulas repeat those blocks; 20 becomes 2 percent
                // and 0.02 meterPerMeter.
                if (toUnit == "percentSlope") {
                    return curValue * 0.1;  //percentSlope
                } else if (toUnit == "oneOverSlope") {
                    // 20 millimetres per metre gives (1 / 20) * 1000 = 50 units of run per unit of
                    // rise.
                    return 1 / curValue * 1000;  //"oneOverSlope"
                } else if (toUnit == "centimeterPerMeter") {
                    return curValue * 0.1;  //"centimeterPerMeter"
                } else if (toUnit == "footPer1000Feet") {
                    return curValue * 1;  //"footPer1000Feet"
                } else if (toUnit == "footPerFoot") {
                    return curValue * 0.001;  //"footPerFoot"
                } else if (toUnit == "footHorizontalPerFootVertical") {
                    return 1 / curValue * 1000;  //"footHorizontalPerFootVertical"
                } else if (toUnit == "footVerticalPerFootHorizontal") {
                    return curValue * 0.001;  //"footVerticalPerFootHorizontal"
                } else if (toUnit == "footPerMile") {
                    return curValue * 5.28;  //"footPerMile"
                } else if (toUnit == "horizontalPerVertical") {
                    return 1 / curValue * 1000;  //"horizontalPerVertical"
                } else if (toUnit == "inchPerFoot") {
                    return curValue * 0.012;  //"inchPerFoot"
                } else if (toUnit == "meterPerKilometer") {
                    return curValue * 1;  //"meterPerKilometer"
                } else if (toUnit == "meterPerMeter") {
                    return curValue * 0.001;  //"meterPerMeter"
                } else if (toUnit == "meterHorizontalPerMeterVertical") {
                    return 1 / curValue * 1000;  //"meterHorizontalPerMeterVertical"
                } else if (toUnit == "meterVerticalPerMeterHorizontal") {
                    return curValue * 0.001;  //"meterVerticalPerMeterHorizontal"
                } else if (toUnit == "millimeterPerMeter") {
                    return curValue * 1; //"millimeterPerMeter"
                } else if (toUnit == "millimeterHorizontalPerMeterVertical") {
                    // The reciprocal 1000 / curValue, rescaled to millimetres, gives 1000000 /
                    // curValue; 20 becomes 50000.
                    return 1 / curValue * 1000000; //"millimeterHorizontalPerMeterVertical"
                } else if (toUnit == "millimeterVerticalPerMeterHorizontal") {
                    return curValue * 1; //"millimeterVerticalPerMeterHorizontal"
                } else if (toUnit == "verticalPerHorizontal") {
                    return curValue * 0.001;     //"verticalPerHorizontal"
                }
                // Returns curValue unchanged when toUnit is not recognised.
                return curValue;
            #endregion
            #region "millimeterH"
            } else if (curunit == "millimeterHorizontalPerMeterVertical") {  //"millimeterHorizontalPerMeterVertical"
                // Millimetres of run per metre of rise is run over rise with factor 1000. Dividing
                // curValue by 1000 gives the plain run-over-rise ratio, so run-over-rise targets
                // multiply by 0.001 and rise-over-run targets use a constant over curValue.
                if (toUnit == "percentSlope") {
                    // The rise-over-run ratio is 1000 / curValue, and percent multiplies it by
                    // 100, which gives 100000 / curValue; 20000 becomes 5 percent. A zero value
                    // gives infinity.
                    return 100000 / curValue;  //percentSlope
                } else if (toUnit == "oneOverSlope") {
                    // 20000 millimetres per metre is 20 metres of run per metre of rise, so 20000
                    // * 0.001 = 20.
                    return curValue * 0.001;  //"oneOverSlope"
                } else if (toUnit == "centimeterPerMeter") {
                    return 100000 / curValue;  //"centimeterPerMeter"
                } else if (toUnit == "footPer1000Feet") {
                    return 1000000 / curValue;  //"footPer1000Feet"
                } else if (toUnit == "footPerFoot") {
                    return 1000 / curValue;  //"footPerFoot"
                } else if (toUnit == "footHorizontalPerFootVertical") {
                    return curValue * 0.001;  //"footHorizontalPerFootVertical"
                } else if (toUnit == "footVerticalPerFootHorizontal") {
                    return 1000 / curValue;  //"footVerticalPerFootHorizontal"
                } else if (toUnit == "footPerMile") {
                    // 1000 / curValue times 5280 gives 5280000 / curValue; 20000 becomes 264 feet
                    // per mile.
                    return 5280000 / curValue;  //"footPerMile"
                } else if (toUnit == "horizontalPerVertical") {
                    return curValue * 0.001;  //"horizontalPerVertical"
                } else if (toUnit == "inchPerFoot") {
                    return 12000 / curValue;  //"inchPerFoot"
                } else if (toUnit == "meterPerKilometer") {
                    return 1000000 / curValue;  //"meterPerKilometer"
                } else if (toUnit == "meterPerMeter") {
                    return 1000 / curValue;  //"meterPerMeter"
                } else if (toUnit == "meterHorizontalPerMeterVertical") {
                    return curValue * 0.001;  //"meterHorizontalPerMeterVertical"
                } else if (toUnit == "meterVerticalPerMeterHorizontal") {
                    return 1000 / curValue;  //"meterVerticalPerMeterHorizontal"
                } else if (toUnit == "millimeterPerMeter") {
                    // 1000 / curValue times 1000 gives 1000000 / curValue; 20000 becomes 50
                    // millimetres of rise per metre of run.
                    return 1000000 / curValue; //"millimeterPerMeter"
                } else if (toUnit == "millimeterHorizontalPerMeterVertical") {
                    return curValue * 1; //"millimeterHorizontalPerMeterVertical"
                } else if (toUnit == "millimeterVerticalPerMeterHorizontal") {
                    return 1000000 / curValue; //"millimeterVerticalPerMeterHorizontal"
                } else if (toUnit == "verticalPerHorizontal") {
                    return 1000 / curValue;     //"verticalPerHorizontal"
                }
                // Returns the input unchanged for an unrecognised target unit.
                return curValue;
            #endregion
            #region "millimeterV"
            } else if (curunit == "millimeterVerticalPerMeterHorizontal") {  //"millimeterVerticalPerMeterHorizontal"
                // Millimetres of rise per metre of run is rise per 1000 of run, so this block
                // repeats millimeterPerMeter and footPer1000Feet exactly; 50 becomes 5 percent,
                // 0.05 footPerFoot and 264 footPerMile.
                if (toUnit == "percentSlope") {
                    return curValue * 0.1;  //percentSlope
                } else if (toUnit == "oneOverSlope") {
                    // 50 millimetres per metre gives (1 / 50) * 1000 = 20 units of run per unit of
                    // rise.
                    return 1 / curValue * 1000;  //"oneOverSlope"
                } else if (toUnit == "centimeterPerMeter") {
                    return curValue * 0.1;  //"centimeterPerMeter"
                } else if (toUnit == "footPer1000Feet") {
                    return curValue * 1;  //"footPer1000Feet"
                } else if (toUnit == "footPerFoot") {
                    return curValue * 0.001;  //"footPerFoot"
                } else if (toUnit == "footHorizontalPerFootVertical") {
                    return 1 / curValue * 1000;  //"footHorizontalPerFootVertical"
                } else if (toUnit == "footVerticalPerFootHorizontal") {
                    return curValue * 0.001;  //"footVerticalPerFootHorizontal"
                } else if (toUnit == "footPerMile") {
                    return curValue * 5.28;  //"footPerMile"
                } else if (toUnit == "horizontalPerVertical") {
                    return 1 / curValue * 1000;  //"horizontalPerVertical"
                } else if (toUnit == "inchPerFoot") {
                    return curValue * 0.012;  //"inchPerFoot"
                } else if (toUnit == "meterPerKilometer") {
                    return curValue * 1;  //"meterPerKilometer"
                } else if (toUnit == "meterPerMeter") {
                    return curValue * 0.001;  //"meterPerMeter"
                } else if (toUnit == "meterHorizontalPerMeterVertical") {
                    return 1 / curValue * 1000;  //"meterHorizontalPerMeterVertical"
                } else if (toUnit == "meterVerticalPerMeterHorizontal") {
                    return curValue * 0.001;  //"meterVerticalPerMeterHorizontal"
                } else if (toUnit == "millimeterPerMeter") {
                    return curValue * 1; //"millimeterPerMeter"
                } else if (toUnit == "millimeterHorizontalPerMeterVertical") {
                    // The reciprocal 1000 / curValue, scaled again by 1000, gives 1000000 /
                    // curValue; 50 becomes 20000, the inverse of the conversion in the
                    // millimeterHorizontalPerMeterVertical block.
                    return 1 / curValue * 1000000; //"millimeterHorizontalPerMeterVertical"
                } else if (toUnit == "millimeterVerticalPerMeterHorizontal") {
                    return curValue * 1; //"millimeterVerticalPerMeterHorizontal"
                } else if (toUnit == "verticalPerHorizontal") {
                    return curValue * 0.001;     //"verticalPerHorizontal"
                }
                // Returns curValue unchanged when no target branch matches.
                return curValue;
            #endregion
            #region "verticalH"
            } else if (curunit == "verticalPerHorizontal") { //"verticalPerHorizontal"
                // verticalPerHorizontal is a plain rise-over-run ratio with factor 1, identical in
                // every formula to footPerFoot and meterPerMeter; 0.05 becomes 5 percent and 0.6
                // inchPerFoot.
                if (toUnit == "percentSlope") {
                    return curValue * 100;  //percentSlope
                } else if (toUnit == "oneOverSlope") {
                    // The reciprocal gives run per unit of rise; 0.05 becomes 20, and 0 becomes
                    // infinity.
                    return 1 / curValue;  //"oneOverSlope"
                } else if (toUnit == "centimeterPerMeter") {
                    return curValue * 100;  //"centimeterPerMeter"
                } else if (toUnit == "footPer1000Feet") {
                    return curValue * 1000;  //"footPer1000Feet"
                } else if (toUnit == "footPerFoot") {
                    return curValue * 1;  //"footPerFoot"
                } else if (toUnit == "footHorizontalPerFootVertical") {
                    return 1 / curValue;  //"footHorizontalPerFootVertical"
                } else if (toUnit == "footVerticalPerFootHorizontal") {
                    return curValue * 1;  //"footVerticalPerFootHorizontal"
                } else if (toUnit == "footPerMile") {
                    return curValue * 5280;  //"footPerMile"
                } else if (toUnit == "horizontalPerVertical") {
                    return 1 / curValue;  //"horizontalPerVertical"
                } else if (toUnit == "inchPerFoot") {
                    return curValue * 12;  //"inchPerFoot"
                } else if (toUnit == "meterPerKilometer") {
                    return curValue * 1000;  //"meterPerKilometer"
                } else if (toUnit == "meterPerMeter") {
                    return curValue * 1;  //"meterPerMeter"
                } else if (toUnit == "meterHorizontalPerMeterVertical") {
                    return 1 / curValue;  //"meterHorizontalPerMeterVertical"
                } else if (toUnit == "meterVerticalPerMeterHorizontal") {
                    return curValue * 1;  //"meterVerticalPerMeterHorizontal"
                } else if (toUnit == "millimeterPerMeter") {
                    return curValue * 1000; //"millimeterPerMeter"
                } else if (toUnit == "millimeterHorizontalPerMeterVertical") {
                    // Inverts and then scales the run to millimetres; 0.05 gives 20 * 1000 =
                    // 20000.
                    return (1 / curValue) * 1000; //"millimeterHorizontalPerMeterVertical"
                } else if (toUnit == "millimeterVerticalPerMeterHorizontal") {
                    return curValue * 1000; //"millimeterVerticalPerMeterHorizontal"
                } else if (toUnit == "verticalPerHorizontal") {
                    return curValue * 1;    //"verticalPerHorizontal"
                }
                // Returns the input unchanged when toUnit is not a recognised name.
                return curValue;
            #endregion
            }
            // Reached when curunit matches none of the 18 source names, including when it is null
            // or differs only in letter case; the value is returned unconverted whatever toUnit
            // is.
            return curValue;
        }
    }
}
