/*
 * Exposes one ASCII file as a recorder. The constructor opens an ASCIIReader, which already reads
 * header and samples. It takes the header title as comment, sets the recording's UTC time from the
 * header's year, day of year and time of day, and is Valid only when a header reader exists.
 * InitChannels adds one channel per YHeader, with its index as ID. InitData builds one preview
 * sweep of SampleCount samples from X0, spaced XStep. Waveform reads slices under a lock.
 */
using System;
using System.Runtime.InteropServices;
using Perception.Recording.Loader.Base;

namespace Perception.Recording.Loader.ASCII
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class ASCIIRecorder : DataRecorder, IDisposable
    {
        private ASCIIReader m_Reader;

        /// <summary>
        /// Serializes reads of the shared reader.
        /// </summary>
        private Object m_MyLock = new Object();

        public string Comment { get; set; }

        public bool Valid { get; private set; }

        public ASCIIRecorder(string RecorderName, string Filename, DataGroup Group)
            : base(RecorderName, Group)
        {
            Comment = string.Empty;
            // For a missing file, m_Reader stays null and Valid false. ASCIIRecording adds only
            // Valid recorders to its group.
            if (System.IO.File.Exists(Filename))
            {
                m_Reader = new ASCIIReader(Filename);
                if (m_Reader.ASCIIhdr != null)
                {
                    Comment = m_Reader.ASCIIhdr.Title ?? string.Empty;
                    Group.Recording.SetUTCTime(m_Reader.ASCIIhdr.Year, m_Reader.ASCIIhdr.nYearDay, m_Reader.ASCIIhdr.dTimeOfDay);
                    Valid = true;
                }
            }
        }

        protected override void InitChannels()
        {
            for (int i = 0; i < m_Reader.YHeaders.Count; i++)
                AddChannel(new ASCIIChannel(this, m_Reader.YHeaders[i], i));
        }

        protected override void InitData()
        {
            // Returns at once, since the reader loaded the data on construction.
            m_Reader.ReadData();
            double X0 = m_Reader.ASCIIhdr.X0;
            DataSweep Sweep = new DataSweep(X0, m_Reader.ASCIIhdr.XStep, m_Reader.SampleCount);
            // As for CSV recordings, the trigger never precedes the first sample.
            Sweep.SetTriggerInfo(X0 < 0 ? 0 : X0, RecordingInterface.TriggerSourceInfo.tsImpactMode);
            AddSweep(RecordingInterface.DataSourceSelect.dsPreview, Sweep);
        }

        public void Waveform(ASCIIChannel Channel, DataSweep Sweep, int FirstSample, int ResultCount, out object Data)
        {
            lock (m_MyLock)
            {
                // ChannelID is the index given in InitChannels, which is the reader's channel
                // order.
                m_Reader.Waveform(Channel.ChannelID, FirstSample, ResultCount, out Data);
            }
        }

        public void Dispose()
        {
            // Disposing the reader closes its file stream.
            if (m_Reader != null)
                m_Reader.Dispose();
        }
    }
}
