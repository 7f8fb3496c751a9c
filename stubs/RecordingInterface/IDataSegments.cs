// Stand-in for the engine's COM type library RecordingInterface: the segments a data source gives for a time span.
using System.Collections.Generic;

namespace RecordingInterface
{
    public interface IDataSegments : IEnumerable<IDataSegment>
    {
        int Count { get; }
    }
}
