using Perception.NSS;
using Perception.NSS.Helper;
using System;
using System.Collections.Generic;

namespace Perception.PNRF.Merge
{
    /// <summary>
    /// Based on PNRF structure, we support merging of a variety of
    /// info streams into a single stream via this object.  This 
    /// template merges GenericElement objects, but each needs 
    /// slightly different treatment.  As a result, we specialize
    /// this for special cases...which keeps this relatively 
    /// simpler in nature.
    /// 
    /// This templized base class provides a DOM of the script
    /// merge as well.  Template children classes need to be fleshed out
    /// for elements that are unique to the storage under relevance.  One
    /// (i.e. fixed length) is derived from this class (ContinuousDataMerger),
    /// while the other (i.e. unknown length) is derived from the VariableSizeMerger
    /// class below.  If we find a way to templatize this further, we should
    /// consider simplyfying this design, in favor of more parsimonious likenesses.
    /// 
    /// This is loosely based on the design found in PNRF.pas.  In that relative
    /// story, we maintain the same channel *indices* for Continuous Data and by 
    /// consequence for most other items in the PNRF file.  The original PNRF merge
    /// script does not guarantee this however.
    /// </summary>
    internal abstract class BinaryInfoMerger<T>
        where T: MergableElement, new()
    {
        private NSSStorageHelper _storage = null;

        /// <summary>
        /// Derived classes need to provide stream file name to replicate
        /// the same file structure within the newly created PNRF merge file.
        /// </summary>
        internal abstract string StreamName { get; }

        /// <summary>
        /// Each sub class needs to implement the method which knows how to read
        /// merge-able elements from file uniquely for that specific merge-able 
        /// item type.
        /// </summary>
        /// <param name="src"></param>
        /// <returns></returns>
        internal abstract byte[] ReadBytes(INSSStream src);

        /// <summary>
        /// A sorted set, so duplicates are judged by T's own comparison, and they are caught across
        /// every source concatenated into this merger, not just within one stream.
        /// </summary>
        private SortedSet<T> _list = new SortedSet<T>();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="adminStorage"></param>
        public BinaryInfoMerger(NSSStorageHelper adminStorage)
        {
            _storage = adminStorage;
        }

        /// <summary>
        /// Appends the named stream (if it exists) to our PNRF storage, by providing
        /// a source Admin storage in which to locate the named file in question
        /// </summary>
        /// <param name="srcAdmin"></param>
        internal void Concatenate(NSSStorageHelper srcAdmin)
        {
            // When the source has no such stream, nothing is created in the merge storage for it.
            INSSStream src = srcAdmin.OpenStream(StreamName);

            if (src == null)
                return;
            Concatenate(src);
        }

        /// <summary>
        /// This is the hub of it all !!
        ///
        /// This is a *strict* version of a concatenation, determined
        /// by the authoritative element declared in subclasses.  Read the
        /// comments within, to discern how this method works.
        /// </summary>
        /// <param name="src">The source stream.</param>
        internal virtual void Concatenate(INSSStream src)
        {            
            //
            // Read stream attributes from the source stream
            //
            nssFlags flags;
            long byteCount;
            int propSize;
            // GetProperties fills this fixed 24-byte buffer, and the size it reports is passed on
            // unchanged, so the destination gets exactly the source's properties.
            byte[] propMem = new byte[24];            
            src.GetInfo(out string fileBase, out flags, out byteCount, out long timeStamp);

            //
            // Open and assign the stream onto my merge storage, along with
            // source stream attributes
            //
            INSSStream destination = _storage.CreateStream(StreamName, flags);
            src.GetProperties(out propSize, propMem);
            destination.SetProperties(propSize, propMem);

            //
            // Move along the contents, reading one element at a time
            // 
            int written = 0;
            // The loop ends once the source's byte count is consumed, or earlier when ReadBytes
            // returns null or an empty array.
            for (long bytesRead = 0; bytesRead < byteCount; /*nothing*/)
            {
                byte[] mem = ReadBytes(src);
                if (mem == null || mem.Length == 0)
                    break;

                T element = new T();
                element.Data = mem;
                            
                // Only the first occurrence of an element is written; later equal elements are
                // read and dropped.
                if (!_list.Contains(element))
                {
                    //
                    // VNorms are special, as it has an IsValid flag, so skip and not add INVALID vnorms
                    //
                    if (element is PNRFMerge.VNormMerger.VNormElement vnorm)
                    {
                        // Invalid VNorms are neither recorded nor written.
                        if (!vnorm.IsValid)
                            continue;
                    }


                    _list.Add(element);
                    destination.Write(mem, mem.Length, ref written);
                }
                // Dropped duplicates still count here, because the bound is the size of the
                // source, not the output.
                bytesRead += mem.Length;
            }
        }
    }
}
