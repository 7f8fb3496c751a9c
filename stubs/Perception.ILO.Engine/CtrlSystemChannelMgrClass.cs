// Stand-in for the engine's coclass CtrlSystemChannelMgr (COM type library Perception.ILO.Engine): the system channel
// manager. Each started measurement gets a new in-memory recording writer (PNRFRecordingWriter.RWRecordingClass), kept
// so that what was written can be read back; pausing pauses the writer.
using System.Collections.Generic;
using PerceptionCommon;
using PNRFRecordingWriter;

namespace Perception.ILO.Engine
{
    public class CtrlSystemChannelMgrClass : ICtrlSystemChannelMgr
    {
        private readonly List<int> m_Attached = new List<int>();
        private int m_nNextId = 1;
        private RWRecordingClass m_Recording;

        public CtrlSystemChannelMgrClass()
        {
            Recordings = new List<RWRecordingClass>();
        }

        /// <summary>The recordings of every measurement started, the last one last.</summary>
        public List<RWRecordingClass> Recordings { get; private set; }

        /// <summary>The clients attached.</summary>
        public IList<int> Attached
        {
            get { return m_Attached.AsReadOnly(); }
        }

        public object RecordingWriter
        {
            get { return m_Recording; }
        }

        public void Attach(ScmItemType itemType, out int id)
        {
            id = m_nNextId++;
            m_Attached.Add(id);
        }

        public void Detach(int id)
        {
            m_Attached.Remove(id);
        }

        public void StartMeasurement()
        {
            m_Recording = new RWRecordingClass();
            Recordings.Add(m_Recording);
        }

        public void StopMeasurement()
        {
            m_Recording = null;
        }

        public void PauseMeasurement()
        {
            if (m_Recording != null)
                m_Recording.Paused = true;
        }

        public void ContinueMeasurement()
        {
            if (m_Recording != null)
                m_Recording.Paused = false;
        }
    }
}
