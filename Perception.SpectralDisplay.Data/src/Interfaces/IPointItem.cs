/*
 * Describes a single point with an amplitude and the trace-data view model that owns it, and
 * notifies on changes.
 */
using Perception.Interfaces.Components;
using System.ComponentModel;

namespace Perception.SpectralDisplay.Data.Interfaces
{
    internal interface IPointItem : INotifyPropertyChanged
    {
        double Amplitude { get; }
        ISpectralDisplayTraceDataViewModel Owner { get; }
    }
}
