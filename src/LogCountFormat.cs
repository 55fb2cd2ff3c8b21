/*
 * Selects between two log count formats, valued 0 and 1 by declaration order.
 */
namespace ImuLib

{
    public enum LogCountFormat
    {
        FormatSampling,
        FormatReset
    }
}
