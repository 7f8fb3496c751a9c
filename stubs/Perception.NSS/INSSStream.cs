// Stand-in for the NSS library's stream interface (Perception.NSS.INSSStream); every stream is also a COM IStream.
using System.Runtime.InteropServices.ComTypes;

namespace Perception.NSS
{
    public interface INSSStream : IStream
    {
        long Length { get; }

        void GetInfo(out string fileBase, out nssFlags flags, out long size, out long time);

        /// <summary>Reads up to count bytes into buffer; read tells how many were read.</summary>
        void Read(byte[] buffer, int count, out int read);

        /// <summary>Reads an Int32; at the end of the stream value stays as it was.</summary>
        void Read(ref int value);

        void Write(byte[] buffer, int count, ref int written);

        void Seek(long offset, nssSeekFlags origin, out long position);

        /// <summary>The stream's property block (up to the buffer's length).</summary>
        void GetProperties(out int size, byte[] properties);

        void SetProperties(int size, byte[] properties);
    }
}
