// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine):
// IAcquisitionRecordingSetup, where and how the acquisition records.
using System.ComponentModel;

namespace Perception.ILO.Engine.Interfaces
{
    public interface IAcquisitionRecordingSetup : INotifyPropertyChanged
    {
        CtrlDiskLocation DiskLocation { get; set; }
        string RecordingName { get; set; }
        uint SequenceNumber { get; set; }
        string Folder { get; set; }
        ICapabilitiesCollection Capabilities { get; }
    }
}
