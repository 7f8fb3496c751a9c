// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine): IAcquisitionSetup,
// the settings of the next acquisition; it tells of its changes.
using System.ComponentModel;

namespace Perception.ILO.Engine.Interfaces
{
    public interface IAcquisitionSetup : INotifyPropertyChanged
    {
        IAcquisitionRecordingSetup RecordingSetup { get; }
        IAcquisitionTriggerSetup TriggerSetup { get; }
        ICycleModeSetup CycleModeSetup { get; set; }
        ICapabilitiesCollection Capabilities { get; }
        CtrlDataStorageMode DataStorageMode { get; set; }
        CtrlRecordingStopMode StopFlags { get; set; }
        long DurationInSeconds { get; set; }
        CtrlPostTriggerMode PostTriggerMode { get; set; }
        double PreTriggerInSeconds { get; set; }
        double PostTriggerInSeconds { get; set; }
        CtrlRecordingStartMode StartFlags { get; set; }
        ExternalInput ExternalStart { get; set; }
        ExternalInput ExternalTriggerIn { get; set; }
    }
}
