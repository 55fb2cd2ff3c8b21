/*
 * Picks one of two Euler output modes; ModeAbsoluteInclinometer is 0 and ModeEulerAngle is 1.
 */
namespace ImuLib

{
    public enum LogEulerOutputModeType
    {
        ModeAbsoluteInclinometer,
        ModeEulerAngle
    }
}
