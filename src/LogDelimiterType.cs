/*
 * Chooses a comma or a tab as the log delimiter, valued 0 and 1.
 */
namespace ImuLib

{
    public enum LogDelimiterType
    {
        Comma,
        Tab
    }
}
