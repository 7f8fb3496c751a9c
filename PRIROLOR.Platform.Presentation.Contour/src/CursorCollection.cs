/*
 * Holds an ordered list of cursors and tracks one of them as Current. Removing that cursor, or
 * clearing the list, resets Current to null so it never points at a removed item; assigning
 * Current directly does not check membership. Instances come only from the static factories: an
 * empty list, clones of the stock cursors, or the given plot or graph cursors added as they are.
 */
namespace PRIROLOR.Platform.Presentation.Contour
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    public sealed class CursorCollection : Collection<ICursor>
    {
        private ICursor current;

        private CursorCollection()
        {
        }

        //----

        public static CursorCollection Empty()
        {
            return new CursorCollection();
        }

        //----

        protected override void ClearItems()
        {
            this.current = null;
            base.ClearItems();
        }

        protected override void RemoveItem(int index)
        {
            // The comparison is by reference, so only the exact instance held as Current clears
            // it.
            if (base[index] == this.current)
                this.current = null;

            base.RemoveItem(index);
        }

        //----

        public bool IsEmpty
        {
            get { return this.Count() == 0; }
        }

        //----

        public T FindFirstOfType<T>() where T : class
        {
            // Returns the first cursor of type T, or null if there is none.
            return this.FirstOrDefault(x => { return x is T; }) as T;
        }

        public ICursor FindFirstWithName(string name)
        {
            return this[name];
        }

        public ICursor this[string name]
        {
            get
            {
                if (string.IsNullOrEmpty(name)) return null;
                // Name matching is exact and case-sensitive, and the first match wins; a null or
                // empty name returns null.
                return this.FirstOrDefault(x => { return x.Name.Equals(name); });
            }
        }

        //---

        public static CursorCollection CreateFromPlotCursorStock()
        {
            var cursors = new CursorCollection();

            // Stock cursors are cloned so that each collection gets its own instances. Entries
            // that are not IPlotCursor, or whose clone is not an ICursor, are skipped.
            foreach (var plotCursor in StockCursors.Collection)
            {
                var plotCursorBase = plotCursor as IPlotCursor;
                if (plotCursorBase != null)
                {
                    var clone = plotCursorBase.Clone() as ICursor;
                    if (clone != null)
                        cursors.Add(clone);
                }
            }

            return cursors;
        }

        public static CursorCollection Create(IEnumerable<IPlotCursor> cursors)
        {
            var instance = new CursorCollection();
            // A null source gives an empty collection rather than an exception.
            if (cursors == null) return instance;

            foreach (var cursor in cursors)
                instance.Add(cursor);

            return instance;
        }

        public static CursorCollection Create(IEnumerable<IGraphCursor> cursors)
        {
            var instance = new CursorCollection();
            if (cursors == null) return instance;

            foreach (var cursor in cursors)
                instance.Add(cursor);

            return instance;
        }

        //----

        public ICursor Current
        {
            get { return this.current; }
            set { this.current = value; }
        }
    }
}
