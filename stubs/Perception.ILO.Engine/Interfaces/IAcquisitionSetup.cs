// Stand-in for the engine's acquisition setup interfaces (COM type library Perception.ILO.Engine.Interfaces):
// the setup of the acquisition, its trigger and recording parts; each tells of its changes.
using System.ComponentModel;

namespace Perception.ILO.Engine.Interfaces
{
    public interface IAcquisitionSetup : INotifyPropertyChanged
    {
        int DataStorageMode { get; set; }
        IAcquisitionTriggerSetup TriggerSetup { get; }
        IAcquisitionRecordingSetup RecordingSetup { get; }
    }

    public interface IAcquisitionTriggerSetup : INotifyPropertyChanged
    {
    }

    public interface IAcquisitionRecordingSetup : INotifyPropertyChanged
    {
        string DiskLocation { get; set; }
    }
}
