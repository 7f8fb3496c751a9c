// Stand-in for the engine's COM type library RecordingInterface: IDataSegments, the segments of data
// between two times.
using System.Collections;

namespace RecordingInterface
{
    public interface IDataSegments : IEnumerable
    {
        int Count { get; }
    }
}
