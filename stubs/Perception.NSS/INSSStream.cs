// Stand-in for the structured storage COM library (Perception.NSS) type INSSStream: a storage file is read as a zip archive, a stream as one of its entries.
namespace Perception.NSS
{
    public interface INSSStream
    {
        void GetInfo(out string Name, out nssFlags Flags, out long Size, out long AllocatedSize);
        void Read(byte[] Buffer, int Count, out int Read);
    }
}
