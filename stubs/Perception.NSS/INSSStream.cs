// Stand-in for the NSS structured-storage library (Perception.NSS): INSSStream, a named stream of
// bytes with a small property block. Reads start at the read position; writes append.
namespace Perception.NSS
{
    public interface INSSStream
    {
        void GetInfo(out string FileBase, out nssFlags Flags, out long Size, out long TimeStamp);

        /// <summary>Reads up to Count bytes into Buffer; Read tells how many were read.</summary>
        void Read(byte[] Buffer, int Count, out int Read);

        /// <summary>Reads an Int32; at the end of the stream Value stays as it was.</summary>
        void Read(ref int Value);

        /// <summary>Appends Count bytes of Buffer; Written tells how many were written.</summary>
        void Write(byte[] Buffer, int Count, ref int Written);

        void Seek(long Offset, nssSeekFlags Origin, out long Position);

        void GetProperties(out int Size, byte[] Properties);

        void SetProperties(int Size, byte[] Properties);
    }
}
