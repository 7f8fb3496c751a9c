using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Perception.Core
{
    /// <summary>
    /// An observable collection that takes whole ranges with one change notice, and can hold its
    /// notices back: while suspended (nested calls count) nothing is raised, and the last resume
    /// raises one reset if anything changed meanwhile.
    /// </summary>
    public class RangeObservableCollection<T> : ObservableCollection<T>
    {
        private int _suspendCount;
        private bool _changedWhileSuspended;

        public RangeObservableCollection()
        {
        }

        public RangeObservableCollection(IEnumerable<T> items) : base(items)
        {
        }

        /// <summary>A read-only copy of the items as they are now.</summary>
        public ReadOnlyCollection<T> ReadOnlyCollection
        {
            get { return new ReadOnlyCollection<T>(new List<T>(Items)); }
        }

        public void AddRange(IEnumerable<T> items)
        {
            if (items == null)
                return;
            CheckReentrancy();
            var newItems = new List<T>(items);
            foreach (T item in newItems)
                Items.Add(item);
            if (newItems.Count > 0)
                RaiseReset();
        }

        /// <summary>Removes the items the condition holds for, telling one change; the number removed.</summary>
        public int RemoveAll(Predicate<T> match)
        {
            CheckReentrancy();
            int removed = 0;
            for (int i = Items.Count - 1; i >= 0; i--)
            {
                if (!match(Items[i]))
                    continue;
                Items.RemoveAt(i);
                removed++;
            }
            if (removed > 0)
                RaiseReset();
            return removed;
        }

        /// <summary>Makes the collection hold the given items, in their order.</summary>
        public void SyncRange(IEnumerable<T> items)
        {
            CheckReentrancy();
            var newItems = items == null ? new List<T>() : new List<T>(items);
            Items.Clear();
            foreach (T item in newItems)
                Items.Add(item);
            RaiseReset();
        }

        public void SuspendNotifications()
        {
            _suspendCount++;
        }

        public void ResumeNotifications()
        {
            if (_suspendCount == 0 || --_suspendCount > 0)
                return;
            if (_changedWhileSuspended)
            {
                _changedWhileSuspended = false;
                RaiseReset();
            }
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (_suspendCount > 0)
            {
                _changedWhileSuspended = true;
                return;
            }
            base.OnCollectionChanged(e);
        }

        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (_suspendCount > 0)
                return;
            base.OnPropertyChanged(e);
        }

        private void RaiseReset()
        {
            OnPropertyChanged(new PropertyChangedEventArgs("Count"));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}
