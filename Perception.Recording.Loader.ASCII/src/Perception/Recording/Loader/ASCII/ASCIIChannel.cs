using System.Runtime.InteropServices;

namespace Perception.Recording.Loader.ASCII
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class ASCIIChannel : Base.DataChannel
    {
        private YHeader m_YHeader;
        private int m_nChannelID;
        public int ChannelID
        {
            get { return m_nChannelID; }
        }
        /// <summary>
        /// The channel keeps the header and its column index; sample data is always fetched through
        /// the recorder.
        /// </summary>
        public ASCIIChannel(Base.DataRecorder Recorder,YHeader hdr, int ChannelID) : base(Recorder)
        {
            //store references
            m_YHeader = hdr;
            m_nChannelID = ChannelID;
            
            //copy Header-params
            Name = hdr.Name;
            YUnits = hdr.YUnits;

            //update Voltage-normalization info 
            Base.DataVNorm vn = new Base.DataVNorm (hdr.StartTime, 0, 1);  
            // Ten percent of the min/max span is added on each side, e.g. min 0 and max 10 give a
            // display range from 11 down to -1. A flat signal is padded as the binary loader pads
            // it: zero shows from 10 down to -10, any other value widens by half its size.
            double dMargin = ((hdr.Maximum - hdr.Minimum) * 0.1);
            if (dMargin == 0)
                dMargin = hdr.Maximum == 0 ? 10 : System.Math.Abs(hdr.Maximum / 2);
            vn.DisplayFrom = hdr.Maximum + dMargin;  
            vn.DisplayTo = hdr.Minimum - dMargin;  
            AddVNorm(vn);
        }

        public override void Waveform(Base.DataSweep Sweep, int FirstSample, int ResultCount, out object Data)
        {
            Data = null;

            var rec = Recorder as ASCIIRecorder;
            // Recorder must be an ASCIIRecorder here.
            rec.Waveform(this, Sweep, FirstSample, ResultCount, out Data);
        }
    }
}
