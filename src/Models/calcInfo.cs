/*
 * Describes one configured calculation: calcOption picks the formula, and the other properties
 * supply the class definitions, property names, unit settings, lookups and format pieces that
 * formula reads. Only ToString has behavior. It builds a one-line summary that starts with the
 * valid flag, then the option's label, then only the fields that option uses. ConduitSize and
 * ConnectedPipeITCombine also walk customCalcFormatPieces in list order, so that order is the
 * order of the rendered format.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Text;
using System.Linq;

namespace GaldaTo.Models
{
    public class calcInfo
    {

        /// <summary>
        /// Enum to inform which formula is to be used for calculating a property
        /// </summary>
        public enum CustomCalcOptions
        {
            FromLinkIT,
            FromNodeIT,
            NodeStation,
            NodeStationOffset,
            NodeStationAbsOffset,
            NodeStationOffsetSide,
            AngleToCompassDirection,
            CompassDirection,

            ConnectedPipeITCombine,
            ConduitSize,

            PropertyPull,
            AlignmentITPropertyPull,

            /// <summary>
            /// ToString prints only the valid flag and the word Unknown for this option.
            /// </summary>
            Unknown
        }


        //Holds the formula to be used
        public CustomCalcOptions calcOption { get; set; } = CustomCalcOptions.PropertyPull;

        //Property to hold the class definitionName
        public string ClassDefinition { get; set; } = "";

        //Property to hold property name.
        public string PropertyName { get; set; } = "";

        //for Property Pulll - holds unit name if applicable.
        public string unit { get; set; } = "";

        //for Property Pull - holds Unit Rounding if applicable
        public int unitRounding { get; set; } = -1;

        //for Property Pull - holds Unit Suffix name if applicable.
        public string unitSuffix { get; set; } = "";

        //for use with Link/Node IT and Angle to Direction
        public string customCalcControlClassDefinition { get; set; } = "";

        //Property name that informs what node/link to grab property from
        public string customCalcControlPropertyName { get; set; } = "";

        //for use with Conduit/Line Size
        public string customCalcSizeLookupClassDefinition { get; set; } = "";

        //for use with Conduit/Line Size
        public string customCalcSizeLookupPropertyName { get; set; } = "";

        //for use with Conduit/Line Size
        public string customCalcSizeLookupQualifier { get; set; } = "";

        /// <summary>
        /// ToString shows this flag only for CompassDirection, where it is labelled isPipeOutgoing.
        /// </summary>
        public bool customCalcboolValue { get; set; } = false;

        //property that will hold the formula.
        //list of Class Definition and Properties that will be used.
        public List<FormatStringPiece> customCalcFormatPieces { get; set; } = new List<FormatStringPiece>();

        //Property name for left station side
        public string offsetLeftName { get; set; } = "LT";

        //Property name for right station side
        public string offsetRightName {get;set;} = "RT";

        //list of values to replace for the conduitnames property.
        public List<string>ConnectedPipeReplaceNames {  get; set; } = new List<string>();

        /// <summary>
        /// ToString shows this only for ConnectedPipeITCombine, labelled as the check property
        /// name.
        /// </summary>
        public string connectedPipeControlPropertyName { get; set;  } = "";

        /// <summary>
        /// Defaults to false, and every summary from ToString begins with this flag.
        /// </summary>
        public bool isValid { get; set; } = false;

        /// <summary>
        /// Returns an empty string if calcOption holds a value outside the defined enum members,
        /// because no branch matches and calc keeps its initial value.
        /// </summary>
        public override string  ToString()
        {
            string calc = "";

            if (calcOption == CustomCalcOptions.PropertyPull)
            {
                calc = "Valid:" + isValid.ToString() + " | Property Pull" + " | " + ClassDefinition + "." + PropertyName;
                // Rounding and suffix are printed only inside this check, so they never appear
                // when unit is empty. For example, unit "ft", rounding 2 and suffix "'" give "
                // Unit: ft Rounding: 2 Suffix: '".
                if(unit != "")
                {
                    calc = calc + " Unit: " + unit;
                    // -1 is the default meaning no rounding is set, so rounding 0 is still
                    // printed.
                    if(unitRounding != -1)
                    {
                        calc = calc + " Rounding: " + unitRounding.ToString();
                    }
                    if(unitSuffix != "")
                    {
                        calc = calc + " Suffix: " + unitSuffix;
                    }

                }
            }
            else if(calcOption == CustomCalcOptions.FromLinkIT)
            {
                // The control property names the conduit label on the node, and
                // ClassDefinition.PropertyName is the property read from the link item type.
                calc = "Valid:" + isValid.ToString() + " | From Link IT | Conduit Label Prop on Node:" + customCalcControlClassDefinition + "." + customCalcControlPropertyName + " | Link IT Prop: " + ClassDefinition+ "."+ PropertyName;
            }
            else if (calcOption == CustomCalcOptions.FromNodeIT) //From Node IT
            {
                // The reverse of FromLinkIT: the control property is the node label on the link,
                // and the second pair is read from the node item type.
                calc = "Valid:" + isValid.ToString() + " | From Node IT | Node Label Prop on Link:" + customCalcControlClassDefinition + "." + customCalcControlPropertyName + " | Node IT Prop: " + ClassDefinition+ "."+ PropertyName;
            }
            else if (calcOption == CustomCalcOptions.ConduitSize)
            {
                calc = "Valid:" + isValid.ToString() + " | Conduit Size | Lookup Prop: " + customCalcSizeLookupClassDefinition + "." + customCalcSizeLookupPropertyName + " = " + customCalcSizeLookupQualifier + " Format: ";
                // Each piece is rendered by the first flag that matches. Plain text wins over
                // isflowInOut, and a piece with neither flag is shown as a bracketed
                // ClassDefinition.PropertyName with its unit settings.
                foreach (FormatStringPiece p in customCalcFormatPieces)
                {
                    if (p.isplainText)
                    {
                        calc = calc + p.text;
                    }
                    else if (p.isflowInOut)
                    {
                        calc = calc + "(IN/OUT)";
                    }
                    else
                    {
                        calc = calc + "[" + p.ClassDefinition + "." + p.PropertyName;
                        if (p.unit != "")
                        {
                            calc = calc + " Unit: " + p.unit;
                            // These follow the same rule as the property-pull branch: rounding and
                            // suffix show only when the piece has a unit.
                            if (p.unitRounding != -1)
                            {
                                calc = calc + " Rounding: " + p.unitRounding.ToString();
                            }
                            if (p.unitSuffix != "")
                            {
                                calc = calc + " Suffix: " + p.unitSuffix;
                            }

                        }
                        calc = calc + "]";
                    }
                }
            }
            else if (calcOption == CustomCalcOptions.AlignmentITPropertyPull)
            {
                calc = "Valid:" + isValid.ToString() + " | Alignment Item Type Property Pull" + " | " + ClassDefinition + "." + PropertyName;

            }
            else if (calcOption == CustomCalcOptions.NodeStation)
            {
                calc = "Valid:" + isValid.ToString() + " | Node Station";

            }
            else if (calcOption == CustomCalcOptions.NodeStationAbsOffset)
            {
                calc = "Valid:" + isValid.ToString() + " | Node Station Abs Offset";

            }
            else if (calcOption == CustomCalcOptions.NodeStationOffset)
            {
                calc = "Valid:" + isValid.ToString() + " | Node Station Offset";

            }
            else if (calcOption == CustomCalcOptions.NodeStationOffsetSide)
            {
                calc = "Valid:" + isValid.ToString() + " | Node Station Offset Side";

            }
            else if (calcOption == CustomCalcOptions.ConnectedPipeITCombine)
            {
                // Each name is written with a trailing ", " so the separator can be trimmed once
                // after the loop.
                calc = "Valid:" + isValid.ToString() + " | Connect Pipe IT Properties" + " | Lookup Conduit Names: ";
                foreach(string name in ConnectedPipeReplaceNames)
                {
                    calc = calc + name + ", ";
                }
                // The spaces are trimmed first, then the commas. For example, names A and B give
                // "A, B, ", which becomes "A, B". With an empty list, the space after "Names:" is
                // also removed.
                calc = calc.TrimEnd(' ').TrimEnd(',');
                calc  = calc + " | Check Property Name: " + connectedPipeControlPropertyName + " | Format: ";
                foreach (FormatStringPiece p in customCalcFormatPieces)
                {
                    if (p.isplainText)
                    {
                        calc = calc + p.text;
                    }
                    else if (p.isflowInOut)
                    {
                        calc = calc = calc + "(IN/OUT)";
                    }
                    else
                    {
                        // Unlike ConduitSize, property pieces here show only the property name,
                        // with no class definition or unit settings.
                        calc = calc + "[" + p.PropertyName;
                        calc = calc + "]";
                    }
                }

            }
            else if (calcOption == CustomCalcOptions.AngleToCompassDirection)
            {
                // Only the control class definition and property are shown, as the property
                // holding the angle.
                calc = "Valid:" + isValid.ToString() + " | Angle To Direction " + " | Angle Prop: " + customCalcControlClassDefinition + "." + customCalcControlPropertyName;
            }
            else if (calcOption == CustomCalcOptions.CompassDirection)
            {
                // The control property here is labelled as the conduit name property, unlike
                // AngleToCompassDirection, which treats it as an angle.
                calc = "Valid:" + isValid.ToString() + " | Direction " + " | Conduit Name Prop: " + customCalcControlClassDefinition + "." + customCalcControlPropertyName + " | isPipeOutgoing: " + customCalcboolValue.ToString();
            }
            else if (calcOption == CustomCalcOptions.Unknown)
            {
                calc = "Valid:" + isValid.ToString() + " | Unknown";
            }

            return calc;
        }
    }
}
