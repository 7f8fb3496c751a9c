using System.Collections;
using System.Collections.Generic;
using RecordingInterface;

namespace Perception.Datasource.Support
{
    /// <summary>The segments a data source gives for a time span.</summary>
    public class DataSegmentsBase : IDataSegments
    {
        private readonly List<IDataSegment> m_Segments = new List<IDataSegment>();

        public int Count
        {
            get { return m_Segments.Count; }
        }

        /// <summary>The segment of that number, counted from 1.</summary>
        public IDataSegment this[int index]
        {
            get { return m_Segments[index - 1]; }
        }

        public void AddSegment(IDataSegment segment)
        {
            m_Segments.Add(segment);
        }

        public IEnumerator<IDataSegment> GetEnumerator()
        {
            return m_Segments.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
