/*
 * Lists serial baud rates; each member's integer value is the rate itself, and None is zero.
 */
namespace ImuLib

{
    public enum ImuBaudrate
    {
        None = 0,
        Rate230400 = 230400,
        Rate460800 = 460800,
        Rate921600 = 921600
    }
}
