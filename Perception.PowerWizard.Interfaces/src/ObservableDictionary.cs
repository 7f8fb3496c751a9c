using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Perception.PowerWizard.Interfaces
{
    /// <summary>
    /// A dictionary that tells its listeners when entries are added, replaced or removed.
    /// </summary>
    [Serializable]
    public class ObservableDictionary<TKey, TValue> : IDictionary<TKey, TValue>, INotifyCollectionChanged, INotifyPropertyChanged
    {
        /// <summary>
        /// Every read and write goes to this dictionary; only changes made through this class's own
        /// members raise events.
        /// </summary>
        private readonly Dictionary<TKey, TValue> _items = new Dictionary<TKey, TValue>();

        /// <summary>
        /// Handlers are left out of the stream so that listeners are not serialized along with the
        /// entries.
        /// </summary>
        [field: NonSerialized]
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        public ObservableDictionary()
        {
        }

        public ObservableDictionary(IDictionary<TKey, TValue> items)
        {
            // Entries are copied in without events, since nothing can be listening yet; a
            // duplicate key throws as in Dictionary.Add.
            foreach (var item in items)
                _items.Add(item.Key, item.Value);
        }

        public TValue this[TKey key]
        {
            get { return _items[key]; }
            set
            {
                // The old value is looked up before the overwrite so that a Replace event can
                // carry it; a key that was missing raises Add instead.
                bool replaced = _items.TryGetValue(key, out TValue old);
                _items[key] = value;
                if (replaced)
                    OnChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace,
                        new KeyValuePair<TKey, TValue>(key, value), new KeyValuePair<TKey, TValue>(key, old)));
                else
                    OnChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, new KeyValuePair<TKey, TValue>(key, value)));
            }
        }

        public ICollection<TKey> Keys => _items.Keys;
        public ICollection<TValue> Values => _items.Values;
        public int Count => _items.Count;
        public bool IsReadOnly => false;

        public void Add(TKey key, TValue value)
        {
            // A duplicate key throws here, before any event is raised.
            _items.Add(key, value);
            OnChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, new KeyValuePair<TKey, TValue>(key, value)));
        }

        public void Add(KeyValuePair<TKey, TValue> item) => Add(item.Key, item.Value);

        public bool Remove(TKey key)
        {
            // The value is fetched before removal so that the Remove event can report it; a
            // missing key returns false and raises nothing.
            if (!_items.TryGetValue(key, out TValue old) || !_items.Remove(key))
                return false;
            OnChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, new KeyValuePair<TKey, TValue>(key, old)));
            return true;
        }

        /// <summary>
        /// A pair is removed only when both its key and its value match a stored entry.
        /// </summary>
        public bool Remove(KeyValuePair<TKey, TValue> item) => Contains(item) && Remove(item.Key);

        public void Clear()
        {
            _items.Clear();
            // Reset is raised even when the dictionary was already empty.
            OnChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public bool ContainsKey(TKey key) => _items.ContainsKey(key);
        public bool Contains(KeyValuePair<TKey, TValue> item) => ((ICollection<KeyValuePair<TKey, TValue>>)_items).Contains(item);
        public bool TryGetValue(TKey key, out TValue value) => _items.TryGetValue(key, out value);
        public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex) => ((ICollection<KeyValuePair<TKey, TValue>>)_items).CopyTo(array, arrayIndex);
        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() => _items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => _items.GetEnumerator();

        private void OnChanged(NotifyCollectionChangedEventArgs args)
        {
            // Count and "Item[]" are announced on every change, a Replace included, and before
            // CollectionChanged.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Count)));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Item[]"));
            CollectionChanged?.Invoke(this, args);
        }
    }
}
