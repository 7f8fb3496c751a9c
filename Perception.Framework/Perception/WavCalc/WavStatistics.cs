/*
 * Computes the mean, root mean square and population standard deviation of the collected samples;
 * the deviation is summed in a second pass around the finished mean.
 */
using System;
using RecordingInterface;

namespace Perception.WavCalc
{
    /// <summary>Mean, root mean square and standard deviation (of the samples themselves) between two times.</summary>
    public class WavStatistics : WavCalcBase
    {
        private double _mean, _rms, _sigma;

        public WavStatistics(IDataSrc source, double from, double to) : base(source, from, to) { }

        protected override WavCalcResult Calculate()
        {
            double sum = 0.0, sumSquares = 0.0;
            foreach (double v in Values)
            {
                sum += v;
                sumSquares += v * v;
            }
            // n is at least 1 because Exec stops on an empty sample set, so none of the divisions
            // below is by zero.
            int n = Values.Length;
            _mean = sum / n;
            _rms = Math.Sqrt(sumSquares / n);
            double variance = 0.0;
            foreach (double v in Values)
                variance += (v - _mean) * (v - _mean);
            // Divides by n, not n - 1: for samples 1 and 3 the mean is 2, rms is sqrt(5) and sigma
            // is 1.
            _sigma = Math.Sqrt(variance / n);
            return WavCalcResult.OK;
        }

        public void Result(ref double mean, ref double rms, ref double sigma)
        {
            mean = _mean;
            rms = _rms;
            sigma = _sigma;
        }
    }
}
