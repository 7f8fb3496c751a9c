/*
 * Holds one channel's monitor subscription: the channel it belongs to and the settings given at
 * construction, none of which change afterwards. Subclasses report the scaling values through
 * GetVNormInformation, and its bValid output flags the result.
 */
using PerceptionDriver;

namespace Perception.Driver.Base
{
    /// <summary>
    /// A monitor (live display) subscription of one channel.
    /// </summary>
    public abstract class MonitorDataBase
    {
        /// <summary>
        /// Protected so that subclasses can reach the owning channel. It is set once, in the
        /// constructor.
        /// </summary>
        protected ChannelBase m_pParent;

        protected MonitorDataBase(ChannelBase channel, int MMPairsPerBuffer, double TimePerBuffer, PlazaMoniTgMode TgMode, double TimeShift, PlazaMoniDataMode MonitorMode, int ReductionFactor)
        {
            m_pParent = channel;
            this.MMPairsPerBuffer = MMPairsPerBuffer;
            this.TimePerBuffer = TimePerBuffer;
            this.TgMode = TgMode;
            this.TimeShift = TimeShift;
            this.MonitorMode = MonitorMode;
            this.ReductionFactor = ReductionFactor;
        }

        public int MMPairsPerBuffer { get; private set; }
        public double TimePerBuffer { get; private set; }
        public PlazaMoniTgMode TgMode { get; private set; }
        public double TimeShift { get; private set; }
        public PlazaMoniDataMode MonitorMode { get; private set; }
        public int ReductionFactor { get; private set; }

        public abstract void GetVNormInformation(out double dTime, out double dY0, out double dYStep,
            out double dY0Amp, out double dYStepAmp, out double dY0User, out double dYStepUser,
            out double dDisplayFrom, out double dDisplayTo, out bool bValid);
    }
}
