// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine): ITimebaseGroup, a group
// of channels sharing one timebase: its rates, the rates offered, and which rates are stored.
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Perception.ILO.Engine.Interfaces
{
    public interface ITimebaseGroup : INotifyPropertyChanged
    {
        string Name { get; }
        double SampleRate { get; set; }
        double ReducedSampleRate { get; set; }
        ReadOnlyObservableCollection<double> SampleRates { get; }
        ReadOnlyObservableCollection<double> ReducedSampleRates { get; }
        CtrlRateStorageSelection RateStorageSelection { get; set; }
    }
}
