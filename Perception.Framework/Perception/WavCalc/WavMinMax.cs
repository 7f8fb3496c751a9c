/*
 * Scans the collected samples once for the smallest and largest value and records the time of
 * each; Result copies out what the last Calculate stored, which is all zeros before any run.
 */
using RecordingInterface;

namespace Perception.WavCalc
{
    /// <summary>Smallest and largest sample between two times, and the time each first occurs.</summary>
    public class WavMinMax : WavCalcBase
    {
        private double _min, _max, _minPos, _maxPos;

        public WavMinMax(IDataSrc source, double from, double to) : base(source, from, to) { }

        protected override WavCalcResult Calculate()
        {
            // Index 0 is the first candidate; Exec returns NoData before Calculate when there are
            // no samples, so Values[0] exists.
            int iMin = 0, iMax = 0;
            for (int i = 1; i < Values.Length; i++)
            {
                // Strict comparisons keep the earliest index on ties: for values 3, 1, 1 the
                // minimum stays at index 1.
                if (Values[i] < Values[iMin]) iMin = i;
                if (Values[i] > Values[iMax]) iMax = i;
            }
            _min = Values[iMin];
            _max = Values[iMax];
            _minPos = Times[iMin];
            _maxPos = Times[iMax];
            return WavCalcResult.OK;
        }

        public void Result(ref double min, ref double max, ref double minPos, ref double maxPos)
        {
            min = _min;
            max = _max;
            minPos = _minPos;
            maxPos = _maxPos;
        }
    }
}
