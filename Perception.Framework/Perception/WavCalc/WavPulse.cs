using RecordingInterface;

namespace Perception.WavCalc
{
    /// <summary>
    /// The first pulse between two times, with the levels 10/50/90 % between the smallest and largest sample:
    /// rise time 10→90 % of the first rising edge, fall time 90→10 % of the falling edge after it, pulse time
    /// between the 50 % crossings of both; each position is the edge's 50 % crossing (the pulse's is the rising one).
    /// </summary>
    public class WavPulse : WavCalcBase
    {
        public WavPulse(IDataSrc source, double from, double to) : base(source, from, to) { }

        public double RiseTime { get; private set; }
        public double FallTime { get; private set; }
        public double PulseTime { get; private set; }
        public double RiseTimePosition { get; private set; }
        public double FallTimePosition { get; private set; }
        public double PulseTimePosition { get; private set; }

        protected override WavCalcResult Calculate()
        {
            double min = Values[0], max = Values[0];
            foreach (double v in Values)
            {
                if (v < min) min = v;
                if (v > max) max = v;
            }
            if (max <= min)
                return WavCalcResult.NoPulse;
            double low = min + 0.1 * (max - min), mid = min + 0.5 * (max - min), high = min + 0.9 * (max - min);

            int riseLow = FindCrossing(0, low, true);
            int riseMid = riseLow < 0 ? -1 : FindCrossing(riseLow, mid, true);
            int riseHigh = riseMid < 0 ? -1 : FindCrossing(riseMid, high, true);
            int fallHigh = riseHigh < 0 ? -1 : FindCrossing(riseHigh, high, false);
            int fallMid = fallHigh < 0 ? -1 : FindCrossing(fallHigh, mid, false);
            int fallLow = fallMid < 0 ? -1 : FindCrossing(fallMid, low, false);
            if (fallLow < 0)
                return WavCalcResult.NoPulse;

            RiseTimePosition = CrossingTime(riseMid, mid);
            FallTimePosition = CrossingTime(fallMid, mid);
            PulseTimePosition = RiseTimePosition;
            RiseTime = CrossingTime(riseHigh, high) - CrossingTime(riseLow, low);
            FallTime = CrossingTime(fallLow, low) - CrossingTime(fallHigh, high);
            PulseTime = FallTimePosition - RiseTimePosition;
            return WavCalcResult.OK;
        }
    }
}
