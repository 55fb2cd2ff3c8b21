/*
 * Chooses between Digit and Scale log units, valued 0 and 1.
 */
namespace ImuLib

{
    public enum LogUnitType
    {
        Digit,
        Scale
    }
}
