/*
 * Observable, Order-sorted list of readout items that also keeps a dictionary from each item's key
 * to a wrapper with a touched flag. The InsertItem, RemoveItem and ClearItems overrides keep that
 * dictionary and each item's PropertyChanged subscription in step with the list; Add, Insert,
 * Remove, Remove(Guid) and Clear all go through them. The touched flag supports a mark-and-sweep
 * update: Untouch the known keys, Create or Touch the items still current, then call
 * RemoveUntouched to drop the rest. ItemValueChanged is raised when a contained item reports a
 * change of its Value property.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Media;

namespace PRIROLOR.Platform.Presentation.Contour
{
    public class ReadoutGroupItemCollection : ObservableCollection<IReadoutGroupItem>, ICloneable
    {
        /// <summary>
        /// Serves the key indexer, touch marking and removal by key; entries exist only for
        /// non-null items inserted into the list.
        /// </summary>
        private readonly Dictionary<Guid, TouchableItem> internalMap = new Dictionary<Guid, TouchableItem>();

        public ReadoutGroupItemCollection()
        {
        }

        private ReadoutGroupItemCollection(ReadoutGroupItemCollection other)
            : this()
        {
            if (other == null) return;

            // Each clone is added through InsertItem, so the copy builds its own dictionary and
            // subscriptions.
            foreach (IReadoutGroupItem readoutGroupItem in other)
            {
                IReadoutGroupItem rgi = readoutGroupItem.Clone() as IReadoutGroupItem;
                if (rgi != null)
                    Add(rgi);
            }
        }

        public static ReadoutGroupItemCollection Empty()
        {
            return new ReadoutGroupItemCollection();
        }

        public delegate void ItemValueChangedEventHandler(object sender);

        public event ItemValueChangedEventHandler ItemValueChanged;

        private void NotifyItemValueChanged()
        {
            ItemValueChanged?.Invoke(this);
        }

        public object Clone()
        {
            return new ReadoutGroupItemCollection(this);
        }

        public IReadoutGroupItem this[Guid key]
        {
            get
            {
                // Looks up through the dictionary rather than scanning the list; an unknown key or
                // Guid.Empty gives null.
                if (key == Guid.Empty) return null;
                TouchableItem tItem;
                if (internalMap.TryGetValue(key, out tItem))
                    return tItem.Item;
                return null;
            }
        }

        public IReadoutGroupItem Create(Guid key, string prefix)
        {
            return Create(key, prefix, 0);
        }

        public IReadoutGroupItem Create(Guid key, string prefix, int order)
        {
            return Create(key, prefix, order, null);
        }

        public IReadoutGroupItem Create(Guid key, string prefix, int order, Color? color)
        {
            if (key == Guid.Empty) return null;

            // For an existing key only Prefix is updated, and order and color keep their earlier
            // values. A new item is placed by Order through InternalInsert and starts touched.
            IReadoutGroupItem readoutGroupItem = this[key];
            if (readoutGroupItem != null)
            {
                readoutGroupItem.Prefix = prefix;
                return readoutGroupItem;
            }

            readoutGroupItem = new ReadoutGroupItem(key, prefix, string.Empty, order, color);
            InternalInsert(readoutGroupItem);

            return readoutGroupItem;
        }

        public IReadoutGroupItem CreateWarning(Guid key, int order)
        {
            // An existing item with this key is returned unchanged, whatever its kind; the same
            // holds for CreateInfo and CreateSimple.
            if (key == Guid.Empty) return null;

            IReadoutGroupItem readoutGroupItem = this[key];
            if (readoutGroupItem != null)
                return readoutGroupItem;

            readoutGroupItem = new WarningReadoutGroupItem(key, string.Empty, order);
            InternalInsert(readoutGroupItem);

            return readoutGroupItem;
        }

        public IReadoutGroupItem CreateInfo(Guid key, int order)
        {
            if (key == Guid.Empty) return null;

            IReadoutGroupItem readoutGroupItem = this[key];
            if (readoutGroupItem != null)
                return readoutGroupItem;

            readoutGroupItem = new InfoReadoutGroupItem(key, string.Empty, order);
            InternalInsert(readoutGroupItem);

            return readoutGroupItem;
        }

        public IReadoutGroupItem CreateSimple(Guid key, int order)
        {
            if (key == Guid.Empty) return null;

            IReadoutGroupItem readoutGroupItem = this[key];
            if (readoutGroupItem != null)
                return readoutGroupItem;

            readoutGroupItem = new SimpleReadoutGroupItem(key, string.Empty, order);
            InternalInsert(readoutGroupItem);

            return readoutGroupItem;
        }

        /// <summary>
        /// Matches by item.Key, so it marks whichever entry holds that key; returns false for null
        /// or an unknown key.
        /// </summary>
        public bool Touch(IReadoutGroupItem item)
        {
            if (item == null) return false;

            TouchableItem ti;
            if (!internalMap.TryGetValue(item.Key, out ti)) return false;

            ti.Touch();
            return true;
        }

        public void Touch(IEnumerable<IReadoutGroupItem> items)
        {
            if (items == null) return;

            foreach (IReadoutGroupItem item in items)
                Touch(item);
        }

        public bool Untouch(Guid key)
        {
            TouchableItem ti;
            if (!internalMap.TryGetValue(key, out ti)) return false;

            ti.Untouch();
            return true;
        }

        public void Untouch(IEnumerable<Guid> keys)
        {
            if (keys == null) return;

            foreach (Guid key in keys)
                Untouch(key);
        }

        public bool Remove(Guid key)
        {
            TouchableItem ti;
            if (!internalMap.TryGetValue(key, out ti)) return false;

            return base.Remove(ti.Item);
        }

        public void Remove(IEnumerable<Guid> keys)
        {
            if (keys == null) return;

            foreach (Guid key in keys)
                Remove(key);
        }

        public int RemoveUntouched()
        {
            // Keys are gathered first because Remove changes the dictionary, which cannot be
            // modified while it is being enumerated. Example: with keys A, B and C and only B
            // untouched, B is removed and 1 is returned.
            LinkedList<Guid> untouchedKeys = new LinkedList<Guid>();

            foreach (KeyValuePair<Guid, TouchableItem> kvp in internalMap)
            {
                if (!kvp.Value.IsTouched)
                    untouchedKeys.AddLast(kvp.Key);
            }

            Remove(untouchedKeys);

            return untouchedKeys.Count;
        }

        private void InternalInsert(IReadoutGroupItem item)
        {
            if (item == null) return;

            // Finds the position after the last item whose Order is smaller than the new one's;
            // e.g. orders 0, 2, 2, 5 and a new item with order 2 give index 1, ahead of the
            // existing 2s.
            int index = 0;
            foreach (IReadoutGroupItem readoutGroupItem in this)
            {
                if (item.Order <= readoutGroupItem.Order) continue;
                index = IndexOf(readoutGroupItem) + 1;
            }
            Insert(index, item);
        }

        protected override void ClearItems()
        {
            // Handlers are detached before the base clear empties the list this loop reads.
            foreach (IReadoutGroupItem item in this)
                item.PropertyChanged -= OnItemPropertyChanged;

            base.ClearItems();
            internalMap.Clear();
        }

        protected override void InsertItem(int index, IReadoutGroupItem item)
        {
            base.InsertItem(index, item);

            // The item is already in the list at this point; a null item gets no dictionary entry
            // and no subscription.
            if (item == null) return;

            // For a key already present, the entry is replaced with a fresh touched wrapper for
            // the new item, and the method returns without subscribing to the new item's
            // PropertyChanged.
            if (internalMap.ContainsKey(item.Key))
            {
                if (DebugSettings.IsTraceEnabled)
                    Trace.Assert(false, "Key found in dictionary already. Should never happend. Replacing dictionary entry");
                internalMap[item.Key] = new TouchableItem(item);
                return;
            }
            internalMap.Add(item.Key, new TouchableItem(item));

            item.PropertyChanged += OnItemPropertyChanged;
        }

        private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Value")
                NotifyItemValueChanged();
        }

        protected override void RemoveItem(int index)
        {
            // The item is read before the base removal so its key can still be looked up and its
            // handler detached.
            IReadoutGroupItem item = this[index];
            if (item != null)
            {
                internalMap.Remove(item.Key);
                item.PropertyChanged -= OnItemPropertyChanged;
            }

            base.RemoveItem(index);
        }

        private class TouchableItem
        {
            private readonly IReadoutGroupItem item;
            /// <summary>
            /// Starts touched so a newly inserted item survives the next RemoveUntouched unless
            /// Untouch is called for its key first.
            /// </summary>
            private bool isTouched = true;

            public TouchableItem(IReadoutGroupItem item)
            {
                this.item = item;
            }

            public IReadoutGroupItem Item => item;

            public bool IsTouched => isTouched;

            public void Touch()
            {
                isTouched = true;
            }

            public void Untouch()
            {
                isTouched = false;
            }
        }
    }
}
