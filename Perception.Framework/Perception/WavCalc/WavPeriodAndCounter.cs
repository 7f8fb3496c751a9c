using System.Collections.Generic;
using RecordingInterface;

namespace Perception.WavCalc
{
    /// <summary>
    /// Period, frequency and number of whole cycles between two times, from the rising crossings of the level
    /// half way between the smallest and largest sample; the time offset is the first such crossing.
    /// </summary>
    public class WavPeriodAndCounter : WavCalcBase
    {
        private double _period, _frequency, _timeOffset;
        private long _cycles;

        public WavPeriodAndCounter(IDataSrc source, double from, double to) : base(source, from, to) { }

        protected override WavCalcResult Calculate()
        {
            double min = Values[0], max = Values[0];
            foreach (double v in Values)
            {
                if (v < min) min = v;
                if (v > max) max = v;
            }
            double level = (min + max) / 2.0;
            var crossings = new List<double>();
            for (int i = FindCrossing(0, level, true); i >= 0; i = FindCrossing(i + 1, level, true))
                crossings.Add(CrossingTime(i, level));
            if (crossings.Count < 2)
                return WavCalcResult.NoPeriod;
            _cycles = crossings.Count - 1;
            _timeOffset = crossings[0];
            _period = (crossings[crossings.Count - 1] - crossings[0]) / _cycles;
            _frequency = 1.0 / _period;
            return WavCalcResult.OK;
        }

        public void Result(ref double period, ref double frequency, ref double timeOffset, ref long cycles)
        {
            period = _period;
            frequency = _frequency;
            timeOffset = _timeOffset;
            cycles = _cycles;
        }
    }
}
