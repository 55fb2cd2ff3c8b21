/*
 * Names the log header entries; each value is its zero-based position, from DateTime at 0 to
 * DataScaleA at 8.
 */
namespace ImuLib

{
    public enum LogHeaderType
    {
        DateTime,
        Condition_1,
        Condition_2,
        ProdID,
        Comment,
        DataDigit,
        DataScale,
        DataDigitA,
        DataScaleA
    }
}
