using System.Runtime.InteropServices;
using Perception.Recording.Loader.Base;

namespace Perception.Recording.Loader.CSV
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class CSVChannel : DataChannel
    {
        private readonly YHeader m_YHeader;
        private readonly int m_nChannelID;

        public int ChannelID
        {
            get { return m_nChannelID; }
        }
               
        /// <summary>
        /// ChannelID is the zero-based channel index after the time column, and it selects the data
        /// column in Waveform.
        /// </summary>
        public CSVChannel(DataRecorder Recorder, YHeader hdr, int ChannelID)
            : base(Recorder)
        {
            m_YHeader = hdr;
            m_nChannelID = ChannelID;

            Name = hdr.Name;
            YUnits = hdr.YUnits;

            DataVNorm v = new DataVNorm(hdr.StartTime, 0, 1);

            // The display range is padded by a tenth of the span on each side, with the top first:
            // minimum 0 and maximum 10 give 11 down to -1. A flat signal is padded as the binary
            // loader pads it: zero shows from 10 down to -10, any other value widens by half its size.
            double dRange = (hdr.Maximum - hdr.Minimum);
            if (dRange == 0)
                dRange = hdr.Maximum == 0 ? 100 : System.Math.Abs(hdr.Maximum) * 5;
            v.DisplayFrom = hdr.Maximum + dRange * 0.1;
            v.DisplayTo = hdr.Minimum - dRange * 0.1;
            
            AddVNorm(v);

        }

        /// <summary>
        /// FirstSample is one-based, and the recorder serializes the read.
        /// </summary>
        public override void Waveform(DataSweep Sweep, int FirstSample, int ResultCount, out object Data)
        {
            Data = null;

            CSVRecorder csvRecorder = Recorder as CSVRecorder;

            csvRecorder.Waveform(this, Sweep, FirstSample, ResultCount, out Data);
        }

    }
}
