/*
 * Exposes a read-only observable list of point items and an index, and raises property-change
 * notifications.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Perception.SpectralDisplay.Data.Interfaces
{
    internal interface IDataPoints : INotifyPropertyChanged
    {
        ReadOnlyObservableCollection<IPointItem> Elements { get; }
        int Index { get; }
    }
}
