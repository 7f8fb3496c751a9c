/*
 * Represents one recorder of a catman binary recording, which is a set of channels sharing one
 * start offset and step. BinaryRecording creates it, fills BinChannelHeaders and assigns X0 and
 * XStep. The constructor sets the recording's UTC start from one header. InitChannels and InitData
 * then turn the header list into channels and one sweep, and Dispose empties and drops that list.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using SELDAVIK_CatmanBinaryFileReader;
using Perception.Recording;
using Perception.Recording.Loader.Base;
using RecordingInterface;

namespace Perception.Recording.Loader.Binary
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    internal class BinaryRecorder : DataRecorder, IDisposable
    {
        public string FileName { get; private set; }
        public string Comment { get; set; }
        public bool Valid { get; private set; }

        /// <summary>
        /// Starts empty. The creating BinaryRecording fills it after construction, and it is null
        /// after Dispose.
        /// </summary>
        public List<cChannelHeaderInfo> BinChannelHeaders { get; private set; }

        public double X0 { get; set; }

        public double XStep { get; set; }

        public BinaryRecording BinaryRecording { get; private set; }

        internal BinaryRecorder(BinaryRecording aBinaryRecording, string RecorderName, string aFilename, DataGroup Group, cChannelHeaderInfo Headerinfo) : base(RecorderName, Group)
        {
            BinChannelHeaders = new List<cChannelHeaderInfo>();
            FileName = aFilename;
            SetRecordingTime(Headerinfo);
            BinaryRecording = aBinaryRecording;
            Valid = true;
        }

        /// <summary>
        /// Copies Year, YearDay and TimeOfDay of the given header onto the base Recording, cast to
        /// DataRecording.
        /// </summary>
        private void SetRecordingTime(cChannelHeaderInfo Headerinfo)
        {
            DataRecording tempRecording = Recording as DataRecording;
            tempRecording.SetUTCTime(Headerinfo.PerceptionHeader.Year, Headerinfo.PerceptionHeader.YearDay, Headerinfo.PerceptionHeader.TimeOfDay);
        }

        /// <summary>
        /// Creates one BinaryChannel per header, so channel order follows the order in which the
        /// headers were added.
        /// </summary>
        protected override void InitChannels()
        {
            for (int i = 0; i < BinChannelHeaders.Count; i++)
            {
                BinaryChannel Channel = new BinaryChannel(this, BinChannelHeaders[i]);
                AddChannel(Channel);
            }
        }

        protected override void InitData()
        {
            // With no headers, no sweep is added. BinaryRecording groups the headers so that they
            // all share dX0 and dXStep, so the first header describes the sweep and its
            // ChannelLength gives the sample count.
            if( BinChannelHeaders.Count > 0 )
            {
                DataSweep Sweep = new DataSweep(BinChannelHeaders[0].PerceptionHeader.dX0, BinChannelHeaders[0].PerceptionHeader.dXStep, BinChannelHeaders[0].HeaderData.ChannelLength);
                Sweep.SetTriggerInfo(BinChannelHeaders[0].PerceptionHeader.dX0, TriggerSourceInfo.RecordingBegin);
                AddSweep(DataSourceSelect.TriggerImported, Sweep);
            }
        }

        #region IDisposable Members
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private bool m_bDisposed;

        private void Dispose(bool isDisposing)
        {
            if (m_bDisposed)
            {
                return;
            }
            else
            {
                if (isDisposing)
                {
                    if (BinChannelHeaders != null)
                    {
                        BinChannelHeaders.Clear();
                        BinChannelHeaders = null;
                    }
                }
                m_bDisposed = true;
            }
        }
        #endregion
    }
}
