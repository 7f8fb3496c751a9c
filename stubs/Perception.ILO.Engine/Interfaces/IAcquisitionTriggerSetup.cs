// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine): IAcquisitionTriggerSetup,
// the trigger settings of the next acquisition; it tells of its changes.
using System.ComponentModel;

namespace Perception.ILO.Engine.Interfaces
{
    public interface IAcquisitionTriggerSetup : INotifyPropertyChanged
    {
        ICapabilitiesCollection Capabilities { get; }
        bool TriggerArmEnabled { get; set; }
        CtrlTriggerSourceMask TriggerSourceMask { get; set; }
    }
}
