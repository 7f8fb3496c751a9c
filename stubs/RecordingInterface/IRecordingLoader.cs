// Stand-in for the engine's RecordingInterface.IRecordingLoader (COM type library RecordingInterface): a plug-in
// that reads a foreign recording file format.
namespace RecordingInterface
{
    public interface IRecordingLoader
    {
    }
}
