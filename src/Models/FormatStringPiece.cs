namespace GaldaTo.Models
{
    /// <summary>
    /// One piece of a format string: plain text, a flow in/out marker, or a property reference,
    /// checked in that order by calcInfo.ToString.
    /// </summary>
    public class FormatStringPiece
    {
        //Property to hold the class definitionName
        public string ClassDefinition { get; set; } = "";

        //Property to hold property name.
        public string PropertyName { get; set; } = "";

        //holds unit name if applicable.
        public string unit { get; set; } = "";

        //holds Unit Rounding if applicable
        public int unitRounding { get; set; } = -1;

        //holds Unit Suffix name if applicable.
        public string unitSuffix { get; set; } = "";

        //plaintext to add to format.
        public string text { get; set; } = "";

        //boolean to signal, if this piece is plaintext.
        public bool isplainText { get; set; } = false;

        //boolean to signal, if this piece is flow in/out
        public bool isflowInOut { get; set; } = false;
    }
}
