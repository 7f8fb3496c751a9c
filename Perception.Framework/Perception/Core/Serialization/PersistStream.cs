/*
 * Exposes a growable in-memory byte buffer through the COM IStream interface. Each IStream call
 * maps onto the matching MemoryStream member, and counts or positions are written back only when
 * the caller passed a non-null pointer. Commit, Revert and the region locks do nothing, and Clone
 * returns an independent copy.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Perception.Core.Serialization
{
    /// <summary>A memory stream that is also a COM IStream, so storage streams can copy into it.</summary>
    public class PersistStream : MemoryStream, IStream
    {
        void IStream.Read(byte[] pv, int cb, IntPtr pcbRead)
        {
            // Reads from the current position, so fewer than cb bytes come back near the end of
            // the data.
            int read = Read(pv, 0, cb);
            if (pcbRead != IntPtr.Zero)
                Marshal.WriteInt32(pcbRead, read);
        }

        void IStream.Write(byte[] pv, int cb, IntPtr pcbWritten)
        {
            // MemoryStream grows to fit, so all cb bytes are written and cb is reported.
            Write(pv, 0, cb);
            if (pcbWritten != IntPtr.Zero)
                Marshal.WriteInt32(pcbWritten, cb);
        }

        void IStream.Seek(long dlibMove, int dwOrigin, IntPtr plibNewPosition)
        {
            // COM's seek origins 0, 1 and 2 (set, current, end) have the same values as
            // SeekOrigin's, so the cast carries them over.
            long position = Seek(dlibMove, (SeekOrigin)dwOrigin);
            if (plibNewPosition != IntPtr.Zero)
                Marshal.WriteInt64(plibNewPosition, position);
        }

        void IStream.SetSize(long libNewSize)
        {
            SetLength(libNewSize);
        }

        void IStream.CopyTo(IStream pstm, long cb, IntPtr pcbRead, IntPtr pcbWritten)
        {
            // Copies no more than is left: with 100 bytes left and cb 4096, the buffer is 100
            // bytes and both counts report 100.
            var buffer = new byte[Math.Min(cb, Length - Position)];
            int read = Read(buffer, 0, buffer.Length);
            pstm.Write(buffer, read, IntPtr.Zero);
            if (pcbRead != IntPtr.Zero)
                Marshal.WriteInt64(pcbRead, read);
            if (pcbWritten != IntPtr.Zero)
                Marshal.WriteInt64(pcbWritten, read);
        }

        void IStream.Commit(int grfCommitFlags)
        {
        }

        void IStream.Revert()
        {
        }

        void IStream.LockRegion(long libOffset, long cb, int dwLockType)
        {
        }

        void IStream.UnlockRegion(long libOffset, long cb, int dwLockType)
        {
        }

        void IStream.Stat(out System.Runtime.InteropServices.ComTypes.STATSTG pstatstg, int grfStatFlag)
        {
            pstatstg = new System.Runtime.InteropServices.ComTypes.STATSTG { cbSize = Length, type = 2 };
        }

        void IStream.Clone(out IStream ppstm)
        {
            var clone = new PersistStream();
            // WriteTo copies the whole buffer whatever the Position, so the clone's position is
            // set afterwards to match.
            WriteTo(clone);
            clone.Position = Position;
            ppstm = clone;
        }
    }
}
