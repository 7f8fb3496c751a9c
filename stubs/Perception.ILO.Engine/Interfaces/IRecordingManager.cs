// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine): IRecordingManager,
// the managed view of the recording manager: the open recordings (file name -> reference name), the
// current recordings folder, and the events raised when a recording is opened or closed.
using System.Collections.Generic;

namespace Perception.ILO.Engine.Interfaces
{
    public interface IRecordingManager
    {
        event RecordingHandler RecordingOpenend;
        event RecordingHandler RecordingClosed;
        IReadOnlyDictionary<string, string> OpenRecordings { get; }
        IRecordingFolder CurrentFolder { get; }
    }
}
