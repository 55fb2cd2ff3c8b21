/*
 * Holds the two data-bit settings as the strings "7" and "8", not numbers.
 */
namespace ImuLib

{
    public static class DataBit
    {
        public const string DataBit7 = "7";
        public const string DataBit8 = "8";
    }
}
