/*
 * Chooses 16-bit or 32-bit log data, with implicit values 0 and 1.
 */
namespace ImuLib

{
    public enum LogDataFormat
    {
        Format16Bit,
        Format32Bit
    }
}
