// Stand-in for the recording writer COM type library (PNRFRecordingWriter) coclass RWRecorder: keeps its channels
// and segments.
using System.Collections.Generic;

namespace PNRFRecordingWriter
{
    public class RWRecorderClass : RWRecorder
    {
        private readonly RWRecordingClass m_Recording;

        internal RWRecorderClass(RWRecordingClass recording, string name)
        {
            m_Recording = recording;
            Name = name;
            Channels = new List<RWChannelClass>();
            Segments = new List<RWContinuousSegmentClass>();
        }

        public string Name { get; private set; }
        public string Description { get; private set; }
        public RWStorageMode StorageMode { get; private set; }
        public List<RWChannelClass> Channels { get; private set; }
        public List<RWContinuousSegmentClass> Segments { get; private set; }

        public void SetInfo(string name, string description)
        {
            Name = name;
            Description = description;
        }

        public void SetStorageInfo(int sweeps, int sweepOffset, RWStorageMode storageMode)
        {
            StorageMode = storageMode;
        }

        public IRWContinuousSegment AddContinuousSegment()
        {
            var segment = new RWContinuousSegmentClass(m_Recording);
            Segments.Add(segment);
            return segment;
        }

        public IRWChannelBase AddChannelEx(string name, RWChannelType channelType, RWDataType dataType)
        {
            var channel = new RWChannelClass(name, channelType, dataType);
            Channels.Add(channel);
            return channel;
        }
    }
}
