using System.Collections.ObjectModel;

namespace Perception.Core.Binding
{
    /// <summary>
    /// An observable collection that readers and writers on several threads lock through SyncRoot.
    /// </summary>
    public class ConcurrentObservableCollection<T> : System.Collections.ObjectModel.ObservableCollection<T>
    {
        public ConcurrentObservableCollection()
        {
        }

        public ConcurrentObservableCollection(System.Collections.Generic.IEnumerable<T> items)
            : base(items)
        {
        }

        public object SyncRoot { get; } = new object();

        /// <summary>
        /// Inserts the item before the first item that sorts after it.
        /// </summary>
        public void InsertSorted(T item, System.Comparison<T> comparison)
        {
            lock (SyncRoot)
            {
                int index = 0;
                while (index < Count && comparison(this[index], item) <= 0)
                    index++;
                Insert(index, item);
            }
        }
    }
}
