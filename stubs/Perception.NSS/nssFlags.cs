// Stand-in for the structured storage COM library (Perception.NSS) type nssFlags: a storage file is read as a zip archive, a stream as one of its entries.
namespace Perception.NSS
{
    [System.Flags]
    public enum nssFlags
    {
        nssRead = 0x01
    }
}
