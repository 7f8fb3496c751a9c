using System;

namespace Perception.PNRF.Merge
{
    /// <summary>
    /// Encapsulation of an element which is "mergable" as within the engine
    /// context.  May be variable length, or fixed length (via MaxElementSize()).
    ///
    /// Various specializations are implemented.
    /// </summary>
    internal class MergableElement : IComparable
    {
        /// <summary>
        /// Memory of this single element
        /// </summary>
        internal byte[] Data { get; set; }

        /// <summary>
        /// Get a double from the array a given offset !
        /// </summary>
        /// <param name="offset"></param>
        /// <returns></returns>
        internal double GetDouble(int offset) { return BitConverter.ToDouble(Data, offset); }

        /// <summary>
        /// Grab an int right there
        /// </summary>
        /// <param name="offset"></param>
        /// <returns></returns>
        internal int GetInt32(int offset) { return BitConverter.ToInt32(Data, offset); }

        /// <summary>
        /// Grab an long right there
        /// </summary>
        /// <param name="offset"></param>
        /// <returns></returns>
        internal long GetInt64(int offset) { return BitConverter.ToInt64(Data, offset); }

        /// <summary>
        /// Grab a boolean
        /// </summary>
        /// <param name="offset"></param>
        /// <returns></returns>
        internal bool GetBoolean(int offset) { return BitConverter.ToBoolean(Data, offset); }

        /// <summary>
        /// Compares by length first, then byte by byte
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public virtual int CompareTo(object other)
        {
            MergableElement element = other as MergableElement;
            int comparison = Data.Length.CompareTo(element.Data.Length);
            for (int index = 0, count = Data.Length; comparison == 0 && index < count; index++)
            {
                comparison = Data[index].CompareTo(element.Data[index]);
            }
            return comparison;
        }

    }
}
