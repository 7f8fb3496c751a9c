/*
 * Describes a view model that pairs an FFT frame with its line-plot display setup and a read-only
 * observable sequence of doubles, and reports changes through property notifications.
 */
using Perception.FFT;
using Perception.SpectralDisplay.Data.ViewModel.LinePlot;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Perception.SpectralDisplay.Data.Interfaces
{
    public interface IDataPointsViewModel : INotifyPropertyChanged
    {
        BaseLinePlotViewModel DisplaySetup { get; }
        
        IFFTFrame Frame { get; }

        ReadOnlyObservableCollection<double> Data { get; }
    }
}
