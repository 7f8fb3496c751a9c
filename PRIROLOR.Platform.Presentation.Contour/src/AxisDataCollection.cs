/*
 * Builds and compares collections of AxisData in two forms: a fixed one that never changes or
 * notifies, and an observable one whose content is refreshed through Set. The static factories
 * never return an empty collection; they fall back to a single AxisData.Empty() item. The
 * observable form captures the WPF application dispatcher when it is constructed. It uses that
 * dispatcher to raise change notifications and to apply Set from other threads, and it treats the
 * thread with managed id 1 as the one that may act directly. The indexer, Set and Equals all find
 * items by their Label.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace PRIROLOR.Platform.Presentation.Contour
{
    public static class AxisDataCollection
    {
        /// <summary>
        /// Null or empty input gives the same one-item collection as the parameterless overload, so
        /// callers can always read at least one entry.
        /// </summary>
        public static IAxisDataCollection CreateFixed(IEnumerable<AxisData> collection)
        {
            if (collection == null)
            {
                return CreateFixed();
            }
            if (!collection.Any())
            {
                return CreateFixed();
            }
            return new AxisDataCollectionFixed(collection);
        }

        public static IAxisDataCollection CreateFixed(AxisData single)
        {
            return single == null ? CreateFixed() : new AxisDataCollectionFixed(new[] { single });
        }

        public static IAxisDataCollection CreateFixed()
        {
            return new AxisDataCollectionFixed(new[] { AxisData.Empty() });
        }

        /// <summary>
        /// Starts with one empty item because SetRaw overwrites the first item in place and returns
        /// false without changes when the collection is empty.
        /// </summary>
        public static IAxisDataCollection CreateOneSizedDynamic()
        {
            return new AxisDataCollectionInternal(new[] { AxisData.Empty() });
        }

        /// <summary>
        /// Null gives false; otherwise the result is true as soon as one item passes
        /// AxisData.HasUserSetLimits.
        /// </summary>
        public static bool HasUserSetLimits(IAxisDataCollection coll)
        {
            if (coll == null)
            {
                return false;
            }
            return coll.Any(AxisData.HasUserSetLimits);
        }

        /// <summary>
        /// Two collections are equal when both are null, or when their counts match and every item
        /// of x has a label found in y whose AxisData compares equal; item order is ignored.
        /// </summary>
        public static bool Equals(IAxisDataCollection x, IAxisDataCollection y)
        {
            if (x == null && y == null)
            {
                return true;
            }
            if (x != null && y == null)
            {
                return false;
            }
            if (x == null && y != null)
            {
                return false;
            }
            if (x.Count != y.Count)
            {
                return false;
            }
            foreach (var xAxisData in x)
            {
                // Lookup is by exact label, so an x item with a null or empty label gets null here
                // and makes the result false; when y has duplicate labels, only the first match is
                // compared.
                var yAxisData = y[xAxisData.Label];
                if (yAxisData == null)
                {
                    return false;
                }
                if (!AxisData.Equals(xAxisData, yAxisData))
                {
                    return false;
                }
            }
            return true;
        }
    }

    /// <summary>
    /// Observable collection whose notifications are pushed to the dispatcher captured at
    /// construction, and whose items Set refreshes in place instead of replacing them.
    /// </summary>
    internal class AxisDataCollectionInternal : ObservableCollection<AxisData>, IAxisDataCollection
    {
        /// <summary>
        /// Null when no WPF Application exists at construction; then notifications from other
        /// threads are not raised, and Set called from another thread returns false.
        /// </summary>
        private readonly SynchronizationContext uiSynchronizationContext;

        public AxisDataCollectionInternal(IEnumerable<AxisData> list)
            : base(list)
        {
            var uiDispatcher = Application.Current?.Dispatcher;
            uiSynchronizationContext = uiDispatcher != null ? new DispatcherSynchronizationContext(uiDispatcher) : null;
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // Off that thread, Send blocks the caller until the base notification has run on the
            // dispatcher thread; OnPropertyChanged follows the same pattern, so both kinds of
            // event are raised on one thread.
            if (InSynchronizationContext())
            {
                RaiseCollectionChanged(e);
                return;
            }
            SynchronizationContextSend(RaiseCollectionChanged, e);
        }

        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (InSynchronizationContext())
            {
                RaisePropertyChanged(e);
                return;
            }
            SynchronizationContextSend(RaisePropertyChanged, e);
        }

        /// <summary>
        /// Clones each item through AxisData.Clone and drops any clone that is not an AxisData. The
        /// result goes into a new dynamic collection, which captures the current dispatcher again.
        /// </summary>
        public object Clone()
        {
            var list = new LinkedList<AxisData>();
            foreach (var axisData in this)
            {
                var newItem = axisData.Clone() as AxisData;
                if (newItem != null)
                {
                    list.AddLast(newItem);
                }
            }
            return new AxisDataCollectionInternal(list);
        }

        /// <summary>
        /// The label match is case-sensitive and ordinal; a null or empty key returns null instead
        /// of matching unlabeled items.
        /// </summary>
        AxisData IAxisDataCollection.this[string unit]
        {
            get
            {
                if (string.IsNullOrEmpty(unit))
                {
                    return null;
                }
                return this.FirstOrDefault(x => !string.IsNullOrEmpty(x.Label) && x.Label.Equals(unit));
            }
        }

        /// <summary>
        /// Returns the first item with IsSelected, else the first with IsFirstOrDefault, else the
        /// first item; the result is null only when the collection is empty.
        /// </summary>
        AxisData IAxisDataCollection.SelectedOrDefault
        {
            get
            {
                foreach (var axisData in this)
                {
                    if (axisData.IsSelected)
                    {
                        return axisData;
                    }
                }
                foreach (var axisData in this)
                {
                    if (axisData.IsFirstOrDefault)
                    {
                        return axisData;
                    }
                }
                return this.FirstOrDefault();
            }
        }

        int IAxisDataCollection.Count => Count;

        /// <summary>
        /// On the id-1 thread the change is applied at once and SetRaw's result is returned. From
        /// other threads it is posted without waiting, so true only means queued and SetRaw's
        /// outcome is discarded.
        /// </summary>
        bool IAxisDataCollection.Set(IEnumerable<AxisData> list)
        {
            if (InSynchronizationContext())
            {
                return SetRaw(list);
            }
            if (uiSynchronizationContext == null)
            {
                return false;
            }
            uiSynchronizationContext.Post(InvokeSetRaw, list);
            return true;
        }

        SynchronizationContext IAxisDataCollection.SynchronizationContext => uiSynchronizationContext;

        /// <summary>
        /// Merges by position and label: the first item keeps its identity and takes the first new
        /// item's Limits, Label and Prefix, and the remaining items are matched by Label and then
        /// updated, added or removed. For example, current [A, B, C] with new [X, B, D] gives A
        /// holding X's values, B updated, D added and C removed. A null or empty list, or a null
        /// first entry, returns false with nothing changed.
        /// </summary>
        private bool SetRaw(IEnumerable<AxisData> list)
        {
            if (list == null)
            {
                return false;
            }
            if (!list.Any())
            {
                return false;
            }
            var axisData = this.FirstOrDefault();
            if (axisData == null)
            {
                return false;
            }
            var newAxisData = list.FirstOrDefault();
            if (newAxisData == null)
            {
                return false;
            }
            axisData.Limits = newAxisData.Limits;
            axisData.Label = newAxisData.Label;
            axisData.Prefix = newAxisData.Prefix;
            // skip1 is a lazy query over the live collection, so items added below become part of
            // it and, being marked touched, survive the removal pass.
            var skip1 = this.Skip(1);
            foreach (var axisDataItem in skip1)
            {
                // Clears the marks so that only tail items matched or added in this call are kept.
                axisDataItem.IsTouched = false;
            }
            foreach (var newAxisDataItem in list.Skip(1))
            {
                var x = newAxisDataItem;
                // Matching against the live tail means that a label repeated in the new list
                // updates the item already matched or added for it, instead of adding a second
                // one.
                var axisDataItem = skip1.FirstOrDefault(y => y.Label == x.Label);
                if (axisDataItem != null)
                {
                    axisDataItem.Limits = x.Limits;
                    axisDataItem.Label = x.Label;
                    axisDataItem.Prefix = x.Prefix;
                    axisDataItem.IsTouched = true;
                }
                else
                {
                    // The incoming object itself is inserted, not a copy.
                    Add(x);
                    x.IsTouched = true;
                }
            }
            // Materialized with ToList because removing items while enumerating the lazy skip1
            // would change the collection under its enumerator.
            var removeList = (from axisDataItem in skip1
                              where !axisDataItem.IsTouched
                              select axisDataItem).ToList();
            foreach (var axisDataItem in removeList)
            {
                Remove(axisDataItem);
            }
            return true;
        }

        private void RaiseCollectionChanged(object param)
        {
            base.OnCollectionChanged((NotifyCollectionChangedEventArgs)param);
        }

        private void RaisePropertyChanged(object param)
        {
            base.OnPropertyChanged((PropertyChangedEventArgs)param);
        }

        private void InvokeSetRaw(object param)
        {
            SetRaw((IEnumerable<AxisData>)param);
        }

        private bool InSynchronizationContext()
        {
            return Thread.CurrentThread.ManagedThreadId == 1;
        }

        private void SynchronizationContextSend(SendOrPostCallback d, object state)
        {
            uiSynchronizationContext?.Send(d, state);
        }
    }

    /// <summary>
    /// Read-only collection that reports no changes: its event accessors discard handlers, Set
    /// always returns false, and it exposes no synchronization context.
    /// </summary>
    internal class AxisDataCollectionFixed : FixedCollection<AxisData>, IAxisDataCollection
    {
        public AxisDataCollectionFixed(IEnumerable<AxisData> items)
            : base(items)
        {
        }

        AxisData IAxisDataCollection.this[string unit]
        {
            get
            {
                if (string.IsNullOrEmpty(unit))
                {
                    return null;
                }
                return this.FirstOrDefault(x => !string.IsNullOrEmpty(x.Label) && x.Label.Equals(unit));
            }
        }

        int IAxisDataCollection.Count => Count;

        AxisData IAxisDataCollection.SelectedOrDefault
        {
            get
            {
                foreach (var axisData in this)
                {
                    if (axisData.IsSelected)
                    {
                        return axisData;
                    }
                }
                foreach (var axisData in this)
                {
                    if (axisData.IsFirstOrDefault)
                    {
                        return axisData;
                    }
                }
                return this.FirstOrDefault();
            }
        }

        /// <summary>
        /// Subscriptions are accepted and ignored, so bindings to this collection never receive
        /// change notifications.
        /// </summary>
        event NotifyCollectionChangedEventHandler INotifyCollectionChanged.CollectionChanged
        {
            add
            {
            }
            remove
            {
            }
        }

        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add
            {
            }
            remove
            {
            }
        }

        /// <summary>
        /// Passes its own items to a new fixed collection without calling AxisData.Clone on them,
        /// unlike the dynamic Clone.
        /// </summary>
        object ICloneable.Clone()
        {
            return new AxisDataCollectionFixed(this);
        }

        bool IAxisDataCollection.Set(IEnumerable<AxisData> list)
        {
            return false;
        }

        SynchronizationContext IAxisDataCollection.SynchronizationContext => null;
    }
}
