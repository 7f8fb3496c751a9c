// Stand-in for the NSS structured-storage library (Perception.NSS): NSSStream, the stream behind
// INSSStream.
using System;

namespace Perception.NSS
{
    internal class NSSStream : INSSStream
    {
        private readonly NSSNode m_Node;
        private long m_Position;

        public NSSStream(NSSNode Node)
        {
            m_Node = Node;
        }

        public void GetInfo(out string FileBase, out nssFlags Flags, out long Size, out long TimeStamp)
        {
            FileBase = m_Node.Name;
            Flags = m_Node.Flags;
            Size = m_Node.Data.Count;
            TimeStamp = m_Node.TimeStamp;
        }

        public void Read(byte[] Buffer, int Count, out int Read)
        {
            Read = (int)Math.Max(0, Math.Min(Count, m_Node.Data.Count - m_Position));
            m_Node.Data.CopyTo((int)m_Position, Buffer, 0, Read);
            m_Position += Read;
        }

        public void Read(ref int Value)
        {
            if (m_Position + sizeof(int) > m_Node.Data.Count)
                return;
            byte[] bytes = new byte[sizeof(int)];
            int read;
            Read(bytes, bytes.Length, out read);
            Value = BitConverter.ToInt32(bytes, 0);
        }

        public void Write(byte[] Buffer, int Count, ref int Written)
        {
            for (int i = 0; i < Count; i++)
                m_Node.Data.Add(Buffer[i]);
            Written = Count;
        }

        public void Seek(long Offset, nssSeekFlags Origin, out long Position)
        {
            long origin = Origin == nssSeekFlags.NSS_SEEK_CUR ? m_Position : Origin == nssSeekFlags.NSS_SEEK_END ? m_Node.Data.Count : 0;
            m_Position = Math.Max(0, Math.Min(origin + Offset, m_Node.Data.Count));
            Position = m_Position;
        }

        public void GetProperties(out int Size, byte[] Properties)
        {
            Size = Math.Min(m_Node.Properties.Length, Properties.Length);
            Array.Copy(m_Node.Properties, Properties, Size);
        }

        public void SetProperties(int Size, byte[] Properties)
        {
            byte[] copy = new byte[Size];
            Array.Copy(Properties, copy, Size);
            m_Node.Properties = copy;
        }
    }
}
