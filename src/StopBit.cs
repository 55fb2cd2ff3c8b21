/*
 * Holds the stop-bit settings as the strings "1" and "2".
 */
namespace ImuLib

{
    public static class StopBit
    {
        public const string StopBit1 = "1";
        public const string StopBit2 = "2";
    }
}
