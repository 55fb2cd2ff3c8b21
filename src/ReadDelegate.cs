/*
 * Callback signature that takes an integer id, a byte buffer and a length.
 */
namespace ImuLib

{
    public delegate void ReadDelegate(int id, byte[] msg, int length);
}
