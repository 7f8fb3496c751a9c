// Stand-in for a stream of the NSS library: bytes held in memory, read and written through COM IStream.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Perception.NSS
{
    internal class NssStream : INSSStream
    {
        private MemoryStream _data;
        private long _position;

        internal NssStream(nssFlags flags)
        {
            Flags = flags & (nssFlags.COMPRESS | nssFlags.ECC);
            _data = new MemoryStream();
        }

        internal NssStream(nssFlags flags, byte[] bytes, long time)
        {
            Flags = flags;
            _data = new MemoryStream();
            _data.Write(bytes, 0, bytes.Length);
            Time = time;
        }

        internal nssFlags Flags { get; private set; }
        internal long Time { get; private set; } = DateTime.UtcNow.ToFileTimeUtc();
        public long Length { get { return _data.Length; } }

        internal byte[] ToArray()
        {
            return _data.ToArray();
        }

        /// <summary>The same bytes, read from the start.</summary>
        internal NssStream Reopen()
        {
            _position = 0;
            return this;
        }

        public void Read(byte[] pv, int cb, IntPtr pcbRead)
        {
            _data.Position = _position;
            int read = _data.Read(pv, 0, cb);
            _position += read;
            if (pcbRead != IntPtr.Zero)
                Marshal.WriteInt32(pcbRead, read);
        }

        public void Write(byte[] pv, int cb, IntPtr pcbWritten)
        {
            _data.Position = _position;
            _data.Write(pv, 0, cb);
            _position += cb;
            Time = DateTime.UtcNow.ToFileTimeUtc();
            if (pcbWritten != IntPtr.Zero)
                Marshal.WriteInt32(pcbWritten, cb);
        }

        public void Seek(long dlibMove, int dwOrigin, IntPtr plibNewPosition)
        {
            long basePos = dwOrigin == 1 ? _position : dwOrigin == 2 ? _data.Length : 0;
            // A negative position is accepted here; IStream fails a seek before the start.
            _position = basePos + dlibMove;
            if (plibNewPosition != IntPtr.Zero)
                Marshal.WriteInt64(plibNewPosition, _position);
        }

        internal byte[] Properties { get; set; } = new byte[0];

        public void GetInfo(out string fileBase, out nssFlags flags, out long size, out long time)
        {
            fileBase = string.Empty;
            flags = Flags;
            size = _data.Length;
            time = Time;
        }

        public void Read(byte[] buffer, int count, out int read)
        {
            _data.Position = Math.Min(_position, _data.Length);
            read = _data.Read(buffer, 0, count);
            _position += read;
        }

        public void Read(ref int value)
        {
            if (_position + sizeof(int) > _data.Length)
                return;
            var bytes = new byte[sizeof(int)];
            Read(bytes, bytes.Length, out int read);
            value = BitConverter.ToInt32(bytes, 0);
        }

        public void Write(byte[] buffer, int count, ref int written)
        {
            Write(buffer, count, IntPtr.Zero);
            written = count;
        }

        public void Seek(long offset, nssSeekFlags origin, out long position)
        {
            Seek(offset, (int)origin, IntPtr.Zero);
            position = _position;
        }

        public void GetProperties(out int size, byte[] properties)
        {
            size = Math.Min(Properties.Length, properties.Length);
            Array.Copy(Properties, properties, size);
        }

        public void SetProperties(int size, byte[] properties)
        {
            Properties = new byte[size];
            Array.Copy(properties, Properties, size);
        }

        public void SetSize(long libNewSize)
        {
            _data.SetLength(libNewSize);
        }

        /// <summary>Copies cb bytes from the current position to the target stream.</summary>
        public void CopyTo(IStream pstm, long cb, IntPtr pcbRead, IntPtr pcbWritten)
        {
            long count = Math.Min(cb, _data.Length - _position);
            var buffer = new byte[count];
            Read(buffer, (int)count, IntPtr.Zero);
            pstm.Write(buffer, (int)count, IntPtr.Zero);
            if (pcbRead != IntPtr.Zero)
                Marshal.WriteInt64(pcbRead, count);
            if (pcbWritten != IntPtr.Zero)
                Marshal.WriteInt64(pcbWritten, count);
        }

        public void Commit(int grfCommitFlags)
        {
        }

        public void Revert()
        {
        }

        public void LockRegion(long libOffset, long cb, int dwLockType)
        {
        }

        public void UnlockRegion(long libOffset, long cb, int dwLockType)
        {
        }

        public void Stat(out System.Runtime.InteropServices.ComTypes.STATSTG pstatstg, int grfStatFlag)
        {
            pstatstg = new System.Runtime.InteropServices.ComTypes.STATSTG { cbSize = _data.Length, type = 2 };
        }

        public void Clone(out IStream ppstm)
        {
            // The clone copies the bytes, so writes stay apart; an IStream clone shares the data
            // and keeps only its own seek pointer.
            ppstm = new NssStream(Flags, _data.ToArray(), Time);
        }
    }
}
