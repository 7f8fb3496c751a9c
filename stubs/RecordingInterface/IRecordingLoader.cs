// Stand-in for the engine's COM type library RecordingInterface: IRecordingLoader, the interface of a
// recording file loader plug-in. The program asks each loader how well it can load a file
// (0 = not at all) and lets the best one load it.
using System.Runtime.InteropServices;

namespace RecordingInterface
{
    [ComVisible(true)]
    public interface IRecordingLoader
    {
        int CanLoadRecording(string Name);

        string Description { get; }

        string Extension { get; }

        IRecording LoadRecording(string Name);
    }
}
