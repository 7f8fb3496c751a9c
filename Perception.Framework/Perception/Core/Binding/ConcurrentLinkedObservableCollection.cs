using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace Perception.Core.Binding
{
    /// <summary>
    /// An observable collection that holds one item made for each item of a source collection and
    /// follows the source's changes; it may hold other items of its own beside them. Changes are
    /// made under SyncRoot, so a view can read it while the source changes on another thread.
    /// </summary>
    public abstract class ConcurrentLinkedObservableCollection<TSource, TItem> : ObservableCollection<TItem>, IDisposable
    {
        private readonly List<KeyValuePair<TSource, TItem>> _linked = new List<KeyValuePair<TSource, TItem>>();
        private IEnumerable<TSource> _source;

        public object SyncRoot { get; } = new object();

        private bool _disposed;

        /// <summary>Makes an item for each source item and follows the source from now on.</summary>
        protected void Attach(IEnumerable<TSource> source)
        {
            Detach();
            _source = source;
            if (_source == null)
                return;
            if (_source is INotifyCollectionChanged observable)
                observable.CollectionChanged += OnSourceChanged;
            lock (SyncRoot)
            {
                foreach (TSource item in _source)
                    AddLinked(item);
            }
        }

        protected abstract TItem CreateLinkedItem(TSource item);

        private void Detach()
        {
            if (_source is INotifyCollectionChanged observable)
                observable.CollectionChanged -= OnSourceChanged;
            _source = null;
        }

        private void AddLinked(TSource source)
        {
            TItem item = CreateLinkedItem(source);
            _linked.Add(new KeyValuePair<TSource, TItem>(source, item));
            Add(item);
        }

        private void RemoveLinked(TSource source)
        {
            int index = _linked.FindIndex(pair => EqualityComparer<TSource>.Default.Equals(pair.Key, source));
            if (index < 0)
                return;
            TItem item = _linked[index].Value;
            _linked.RemoveAt(index);
            Remove(item);
            (item as IDisposable)?.Dispose();
        }

        private void OnSourceChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            lock (SyncRoot)
            {
                switch (e.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        foreach (TSource item in e.NewItems)
                            AddLinked(item);
                        break;
                    case NotifyCollectionChangedAction.Remove:
                        foreach (TSource item in e.OldItems)
                            RemoveLinked(item);
                        break;
                    case NotifyCollectionChangedAction.Replace:
                        foreach (TSource item in e.OldItems)
                            RemoveLinked(item);
                        foreach (TSource item in e.NewItems)
                            AddLinked(item);
                        break;
                    case NotifyCollectionChangedAction.Reset:
                        foreach (var pair in _linked.ToArray())
                            RemoveLinked(pair.Key);
                        foreach (TSource item in _source)
                            AddLinked(item);
                        break;
                }
            }
        }

        /// <summary>Stops following the source; the items stay.</summary>
        public void Dispose()
        {
            if (_disposed)
                return;
            _disposed = true;
            Dispose(true);
        }

        /// <summary>Derived collections release their items here and call back.</summary>
        protected virtual void Dispose(bool disposing)
        {
            DisposeInternal(disposing);
        }

        protected virtual void DisposeInternal(bool disposing)
        {
            if (disposing)
                Detach();
        }
    }
}
