// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine):
// IAcquisitionRecordingSetup, where and how the acquisition records.
namespace Perception.ILO.Engine.Interfaces
{
    public interface IAcquisitionRecordingSetup
    {
        CtrlDiskLocation DiskLocation { get; set; }
    }
}
