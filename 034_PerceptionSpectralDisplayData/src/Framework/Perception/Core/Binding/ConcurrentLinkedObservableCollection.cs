using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace Perception.Core.Binding
{
    /// <summary>
    /// A collection that follows a source collection: it holds one linked item (made by
    /// CreateLinkedItem) for each source item, in the same order, and is locked through SyncRoot.
    /// </summary>
    public abstract class ConcurrentLinkedObservableCollection<TSource, TTarget> : ObservableCollection<TTarget>, IDisposable
    {
        private readonly List<TSource> _sources = new List<TSource>();
        private INotifyCollectionChanged _source;
        private bool _disposed;

        public object SyncRoot { get; } = new object();

        /// <summary>
        /// Links this collection to the source: fills it and follows the source's changes.
        /// </summary>
        protected void Attach(IEnumerable<TSource> source)
        {
            Detach();
            _source = source as INotifyCollectionChanged;
            if (_source != null)
                _source.CollectionChanged += OnSourceChanged;
            Reset(source);
        }

        protected void Detach()
        {
            if (_source != null)
                _source.CollectionChanged -= OnSourceChanged;
            _source = null;
        }

        /// <summary>
        /// The linked item of a source item, or the default when there is none.
        /// </summary>
        public TTarget GetLinkedItem(TSource source)
        {
            lock (SyncRoot)
            {
                int index = _sources.IndexOf(source);
                return index < 0 ? default(TTarget) : this[index];
            }
        }

        protected abstract TTarget CreateLinkedItem(TSource item);

        private void OnSourceChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            lock (SyncRoot)
            {
                switch (e.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        for (int i = 0; i < e.NewItems.Count; i++)
                            InsertLinked(e.NewStartingIndex < 0 ? _sources.Count : e.NewStartingIndex + i, (TSource)e.NewItems[i]);
                        break;
                    case NotifyCollectionChangedAction.Remove:
                        foreach (TSource item in e.OldItems)
                            RemoveLinked(_sources.IndexOf(item));
                        break;
                    default:
                        Reset(sender as IEnumerable<TSource>);
                        break;
                }
            }
        }

        private void InsertLinked(int index, TSource item)
        {
            _sources.Insert(index, item);
            Insert(index, CreateLinkedItem(item));
        }

        private void RemoveLinked(int index)
        {
            if (index < 0) return;
            var linked = this[index];
            _sources.RemoveAt(index);
            RemoveAt(index);
            (linked as IDisposable)?.Dispose();
        }

        private void Reset(IEnumerable<TSource> source)
        {
            lock (SyncRoot)
            {
                while (Count > 0)
                    RemoveLinked(Count - 1);
                if (source == null) return;
                foreach (var item in source.ToList())
                    InsertLinked(_sources.Count, item);
            }
        }

        public void Dispose()
        {
            if (_disposed) return;
            _disposed = true;
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            DisposeInternal(disposing);
        }

        protected virtual void DisposeInternal(bool disposing)
        {
            if (!disposing) return;
            Detach();
            lock (SyncRoot)
            {
                while (Count > 0)
                    RemoveLinked(Count - 1);
            }
        }
    }
}
