/*
 * A keyed group of readout lines whose header and order are fixed at construction, with a
 * visibility flag that notifies only on a real change and a collection of items. Clone reuses the
 * public constructor with the source's values, then replaces the fresh empty item collection with
 * a clone of the source's items. Dispose disposes every item, then empties the collection.
 */
namespace PRIROLOR.Platform.Presentation.Contour
{
    using System;
    using System.ComponentModel;
    using System.Linq;

    /// <summary>
    /// A titled group of readout lines.
    /// </summary>
    public class ReadoutGroup : IReadoutGroup
    {
        private bool isVisible;

        public ReadoutGroup(Guid key, string header, int order, bool isVisible)
        {
            this.Key = key;
            this.Header = header;
            this.Order = order;
            this.isVisible = isVisible;
            this.Items = new ReadoutGroupItemCollection();
        }

        private ReadoutGroup(ReadoutGroup other)
            : this(other.Key, other.Header, other.Order, other.isVisible)
        {
            // Overwrites the empty collection that the chained constructor has just created.
            this.Items = (ReadoutGroupItemCollection)other.Items.Clone();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public Guid Key { get; private set; }

        public string Header { get; private set; }

        public int Order { get; private set; }

        public ReadoutGroupItemCollection Items { get; private set; }

        public bool IsVisible
        {
            get { return this.isVisible; }
            set
            {
                if (value == this.isVisible) return;
                this.isVisible = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsVisible)));
            }
        }

        /// <summary>
        /// True when some line has a value.
        /// </summary>
        public bool HasValidItems
        {
            // A line counts only if its Value is neither null nor empty, so a group with no items
            // gives false.
            get { return this.Items.Any(x => !string.IsNullOrEmpty(x.Value)); }
        }

        public object Clone()
        {
            return new ReadoutGroup(this);
        }

        public void Dispose()
        {
            foreach (var item in this.Items)
                item.Dispose();
            // Once each item has been disposed, the group is left empty.
            this.Items.Clear();
        }
    }
}
