/*
 * Base class for a loader's recorder. Subclasses fill the channel and sweep lists through
 * AddChannel and AddSweep from InitChannels and InitData. Each of these runs at most once, on the
 * first read of Channels or Sweeps.
 */
using System.Collections.Generic;
using RecordingInterface;

namespace Perception.Recording.Loader.Base
{
    /// <summary>
    /// A recorder of a loaded recording. Its channels and sweeps are built on first use by
    /// InitChannels and InitData of the loader's recorder.
    /// </summary>
    public abstract class DataRecorder
    {
        private readonly List<DataChannel> m_Channels = new List<DataChannel>();
        private readonly List<DataSweep> m_Sweeps = new List<DataSweep>();
        private bool m_bChannelsDone;
        private bool m_bDataDone;

        protected DataRecorder(string Name, DataGroup Group)
        {
            this.Name = Name;
            this.Group = Group;
        }

        public string Name { get; private set; }

        public DataGroup Group { get; private set; }

        public IRecording Recording
        {
            // Null without a group; otherwise the group's DataRecording, returned as IRecording.
            get { return Group == null ? null : Group.Recording; }
        }

        public IReadOnlyList<DataChannel> Channels
        {
            get
            {
                if (!m_bChannelsDone)
                {
                    // The flag is set before InitChannels runs. A read of Channels from inside it
                    // therefore returns the partly filled list instead of recursing, and an
                    // InitChannels that throws is not run again.
                    m_bChannelsDone = true;
                    InitChannels();
                }
                return m_Channels;
            }
        }

        public IReadOnlyList<DataSweep> Sweeps
        {
            get
            {
                if (!m_bDataDone)
                {
                    // As with channels, the flag is set first, so InitData runs only once even if
                    // it fails.
                    m_bDataDone = true;
                    InitData();
                }
                return m_Sweeps;
            }
        }

        protected abstract void InitChannels();

        protected abstract void InitData();

        protected void AddChannel(DataChannel Channel)
        {
            m_Channels.Add(Channel);
        }

        protected void AddSweep(DataSourceSelect Source, DataSweep Sweep)
        {
            // The sweep is tagged with its source before it appears in the list.
            Sweep.Source = Source;
            m_Sweeps.Add(Sweep);
        }
    }
}
