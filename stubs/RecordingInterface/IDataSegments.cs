// Stand-in for the engine's COM type library RecordingInterface: the segments a data source gives for a time span.
using System.Collections.Generic;

namespace RecordingInterface
{
    public interface IDataSegments : IEnumerable<IDataSegment>
    {
        int Count { get; }

        /// <summary>The segment of that number, counted from 1.</summary>
        IDataSegment this[int index] { get; }
    }
}
