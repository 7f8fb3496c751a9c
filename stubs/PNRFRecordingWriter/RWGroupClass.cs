// Stand-in for the recording writer COM type library (PNRFRecordingWriter) coclass RWGroup: keeps its recorders.
using System.Collections.Generic;

namespace PNRFRecordingWriter
{
    public class RWGroupClass : IRWGroup
    {
        internal RWGroupClass(string name)
        {
            Name = name;
            Recorders = new List<IRWRecorder>();
        }

        public string Name { get; private set; }
        public List<IRWRecorder> Recorders { get; private set; }

        public void AddRecorder(IRWRecorder recorder)
        {
            if (!Recorders.Contains(recorder))
                Recorders.Add(recorder);
        }
    }
}
