// Stand-in for the structured storage COM library (Perception.NSS) type ZipStream: a storage file is read as a zip archive, a stream as one of its entries.
using System;

namespace Perception.NSS
{
    internal class ZipStream : INSSStream
    {
        private readonly string m_name;
        private readonly byte[] m_content;
        private int m_position;

        public ZipStream(string name, byte[] content)
        {
            m_name = name;
            m_content = content;
        }

        public void GetInfo(out string Name, out nssFlags Flags, out long Size, out long AllocatedSize)
        {
            Name = m_name;
            Flags = nssFlags.nssRead;
            Size = m_content.Length;
            AllocatedSize = m_content.Length;
        }

        public void Read(byte[] Buffer, int Count, out int Read)
        {
            Read = Math.Min(Count, m_content.Length - m_position);
            Array.Copy(m_content, m_position, Buffer, 0, Read);
            m_position += Read;
        }
    }
}
