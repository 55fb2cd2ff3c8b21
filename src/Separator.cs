/*
 * Holds the two separator strings, a comma and a tab character.
 */
namespace ImuLib

{
    public static class Separator
    {
        public const string Comma = ",";
        public const string Tab = "\t";
    }
}
