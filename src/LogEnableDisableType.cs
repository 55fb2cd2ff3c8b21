/*
 * A two-state log switch; TypeDisable is 0 and TypeEnable is 1, by declaration order.
 */
namespace ImuLib

{
    public enum LogEnableDisableType
    {
        TypeDisable,
        TypeEnable
    }
}
