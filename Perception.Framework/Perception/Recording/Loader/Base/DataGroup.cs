/*
 * A named group within a recording that keeps its recorders in the order added. Recorders returns
 * the live list typed as IReadOnlyList, so later additions show in it.
 */
using System.Collections.Generic;

namespace Perception.Recording.Loader.Base
{
    /// <summary>
    /// A named group of recorders within a recording.
    /// </summary>
    public class DataGroup
    {
        private readonly List<DataRecorder> m_Recorders = new List<DataRecorder>();

        public DataGroup(string Name, DataRecording Recording)
        {
            this.Name = Name;
            this.Recording = Recording;
        }

        public string Name { get; private set; }

        public DataRecording Recording { get; private set; }

        public IReadOnlyList<DataRecorder> Recorders
        {
            get { return m_Recorders; }
        }

        public void AddRecorder(DataRecorder Recorder)
        {
            m_Recorders.Add(Recorder);
        }
    }
}
