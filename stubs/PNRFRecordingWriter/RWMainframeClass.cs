// Stand-in for the recording writer COM type library (PNRFRecordingWriter) coclass RWMainframe: keeps what is written.
using System.Collections.Generic;

namespace PNRFRecordingWriter
{
    public class RWMainframeClass : IRWMainframe
    {
        private readonly RWRecordingClass m_Recording;

        internal RWMainframeClass(RWRecordingClass recording, string name)
        {
            m_Recording = recording;
            Name = name;
            Recorders = new List<RWRecorderClass>();
        }

        public string Name { get; private set; }
        public string Type { get; private set; }
        public string SerialNumber { get; private set; }
        public int Year { get; private set; }
        public int DayOfYear { get; private set; }
        public int SecondOfDay { get; private set; }
        public List<RWRecorderClass> Recorders { get; private set; }

        public void SetRecordingTime(int year, int dayOfYear, int secondOfDay)
        {
            Year = year;
            DayOfYear = dayOfYear;
            SecondOfDay = secondOfDay;
        }

        public void SetInfo(string name, string type, string serialNumber)
        {
            Name = name;
            Type = type;
            SerialNumber = serialNumber;
        }

        public RWRecorder AddRecorder(string name)
        {
            var recorder = new RWRecorderClass(m_Recording, name);
            Recorders.Add(recorder);
            return recorder;
        }
    }
}
