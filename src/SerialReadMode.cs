/*
 * Two serial read modes: Configuration is 0 and Sampling is 1.
 */
namespace ImuLib

{
    public enum SerialReadMode
    {
        Configuration,
        Sampling
    }
}
