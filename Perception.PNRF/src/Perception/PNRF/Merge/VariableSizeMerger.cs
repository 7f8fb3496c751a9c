using Perception.NSS;
using Perception.NSS.Helper;

namespace Perception.PNRF.Merge
{
    /// <summary>
    /// Detailed methods on top of BinaryInfoMerger, such that we
    /// can handle a variable size of TORTERIOStreamList entries.
    ///
    /// For variable sized elements we provide support of unboxing
    /// 
    /// We need to understand the format of each type uniquely.
    /// </summary>
    internal abstract class VariableSizeMerger<T> : BinaryInfoMerger<T>
        where T: MergableElement, new()
    {
        public VariableSizeMerger(NSSStorageHelper adminStorage)
            :    base(adminStorage)
        {

        }
        
        /// <summary>
        /// Each element starts with a 4-byte length that counts itself. A prefix of 20 yields a
        /// 20-byte array: the prefix plus 16 bytes of body.
        /// </summary>
        internal override byte[] ReadBytes(INSSStream src)
        {
            int byteCount = 0;
            src.Read(ref byteCount);
            // The length prefix counts itself, which has already been read.
            if (byteCount < 0 || byteCount > RemainingBytes(src) + sizeof(int))
                return new byte[0];
            byte[] mem = new byte[byteCount];
            if (byteCount > 0)
            {
                // Stepping back over the prefix keeps it inside the returned element.
                src.Seek(-4, nssSeekFlags.NSS_SEEK_CUR, out long junk);
                src.Read(mem, mem.Length, out byteCount);
            }
            return mem;
        }

        /// <summary>
        /// Bytes left from the current position to the end of the stream.
        /// </summary>
        private static long RemainingBytes(INSSStream src)
        {
            src.GetInfo(out string fileBase, out nssFlags flags, out long size, out long timeStamp);
            src.Seek(0, nssSeekFlags.NSS_SEEK_CUR, out long position);
            return size - position;
        }
    }
}
