// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine): IAcquisitionTriggerSetup,
// the trigger part of the acquisition setup.
using System.ComponentModel;

namespace Perception.ILO.Engine.Interfaces
{
    public interface IAcquisitionTriggerSetup : INotifyPropertyChanged
    {
        ICapabilitiesCollection Capabilities { get; }
    }
}
