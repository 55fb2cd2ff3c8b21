/*
 * Holds the parity setting names as the lowercase strings none, even and odd.
 */
namespace ImuLib

{
    public static class ParityString
    {
        public const string None = @"none";
        public const string Even = @"even";
        public const string Odd = @"odd";
    }
}
