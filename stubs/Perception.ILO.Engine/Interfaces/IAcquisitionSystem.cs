// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine): IAcquisitionSystem,
// the managed view of the acquisition system that reports its state changes.
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Perception.ILO.Engine.Interfaces
{
    public interface IAcquisitionSystem : INotifyPropertyChanged
    {
        CtrlAcquisitionState AcquisitionState { get; }
        IAcquisitionSetup AcquisitionSetup { get; }
        bool IsLoading { get; }
        ReadOnlyObservableCollection<IMainframe> Mainframes { get; }
    }
}
