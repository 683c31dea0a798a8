/*
 * Groups two nested enums; units pins FEET, METRE and INCH to 0, 1 and 2.
 */
namespace GaldaTo.Models
{
    public static class CustomEnums
    {

        public enum ITTypes
        {
            Bool,
            str
        }
        public enum units
        {
            FEET = 0,
            METRE = 1,
            INCH = 2,
        }
    }
}
