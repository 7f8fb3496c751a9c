/*
 * Holds a snapshot of a sequence: the constructor copies the source into a private array, which is
 * only read afterwards.
 */
namespace PRIROLOR.Platform.Presentation.Contour
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// A read-only list whose items are fixed when it is created.
    /// </summary>
    public class FixedCollection<T> : IReadOnlyList<T>
    {
        private readonly T[] items;

        public FixedCollection()
            : this(null)
        {
        }

        public FixedCollection(IEnumerable<T> items)
        {
            // ToArray copies the items, so later changes to the source do not show, and a null
            // source gives an empty list.
            this.items = items == null ? new T[0] : items.ToArray();
        }

        public int Count { get { return this.items.Length; } }

        /// <summary>
        /// An index outside 0 to Count - 1 throws IndexOutOfRangeException from the array.
        /// </summary>
        public T this[int index] { get { return this.items[index]; } }

        public IEnumerator<T> GetEnumerator()
        {
            // The cast selects the array's generic enumerator.
            return ((IEnumerable<T>)this.items).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
