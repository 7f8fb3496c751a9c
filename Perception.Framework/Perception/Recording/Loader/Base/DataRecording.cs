using System.Collections.Generic;
using System.IO;
using RecordingInterface;

namespace Perception.Recording.Loader.Base
{
    /// <summary>
    /// A recording loaded from a file: groups of recorders, each with channels and sweeps. The
    /// start time stays unset (NaN time of day) until a recorder sets it.
    /// </summary>
    public abstract class DataRecording : IRecording
    {
        private readonly List<DataGroup> m_Groups = new List<DataGroup>();
        private int m_Year;
        private int m_YearDay;
        private double m_TimeOfDay = double.NaN;

        protected DataRecording(string strFile)
        {
            Filename = strFile;
        }

        public string Filename { get; private set; }

        public virtual string Title
        {
            get { return Path.GetFileNameWithoutExtension(Filename); }
        }

        public string Comment { get; set; }

        public IReadOnlyList<DataGroup> Groups
        {
            get { return m_Groups; }
        }

        public DataGroup AddGroup(string Name)
        {
            DataGroup Group = new DataGroup(Name, this);
            m_Groups.Add(Group);
            return Group;
        }

        public void SetUTCTime(int Year, int YearDay, double TimeOfDay)
        {
            m_Year = Year;
            m_YearDay = YearDay;
            m_TimeOfDay = TimeOfDay;
        }

        public void GetUTCTime(out int Year, out int YearDay, out double TimeOfDay)
        {
            Year = m_Year;
            YearDay = m_YearDay;
            TimeOfDay = m_TimeOfDay;
        }
    }
}
