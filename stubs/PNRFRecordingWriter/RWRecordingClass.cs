// Stand-in for the recording writer COM type library (PNRFRecordingWriter) coclass RWRecording: a recording written
// in memory. It keeps everything written to it so that it can be read back; while paused it takes no samples.
using System.Collections.Generic;

namespace PNRFRecordingWriter
{
    public class RWRecordingClass : IRWRecording
    {
        public RWRecordingClass()
        {
            Mainframes = new List<RWMainframeClass>();
            Groups = new List<RWGroupClass>();
        }

        public List<RWMainframeClass> Mainframes { get; private set; }
        public List<RWGroupClass> Groups { get; private set; }

        /// <summary>While set, the segments of the recording drop the samples written to them.</summary>
        public bool Paused { get; set; }

        public IRWMainframe AddMainframe(string name)
        {
            var mainframe = new RWMainframeClass(this, name);
            Mainframes.Add(mainframe);
            return mainframe;
        }

        public IRWGroup AddGroup(string name)
        {
            RWGroupClass group = Groups.Find(g => g.Name == name);
            if (group == null)
            {
                group = new RWGroupClass(name);
                Groups.Add(group);
            }
            return group;
        }
    }
}
