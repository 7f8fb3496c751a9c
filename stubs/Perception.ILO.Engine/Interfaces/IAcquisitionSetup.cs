// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine): IAcquisitionSetup,
// the settings of the next acquisition.
namespace Perception.ILO.Engine.Interfaces
{
    public interface IAcquisitionSetup
    {
        IAcquisitionRecordingSetup RecordingSetup { get; }
    }
}
