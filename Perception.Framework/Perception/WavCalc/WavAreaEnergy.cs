/*
 * Integrates the samples the base class collected using trapezoids, summing y for the area and y
 * squared for the energy; Exec runs Calculate, and Result then copies both sums out.
 */
using RecordingInterface;

namespace Perception.WavCalc
{
    /// <summary>Area (integral of y) and energy (integral of y squared) over time between two times, by trapezoids.</summary>
    public class WavAreaEnergy : WavCalcBase
    {
        private double _area, _energy;

        public WavAreaEnergy(IDataSrc source, double from, double to) : base(source, from, to) { }

        protected override WavCalcResult Calculate()
        {
            _area = 0.0;
            _energy = 0.0;
            // Each step i..i+1 adds the mean of its two ends times its width: samples 2 and 4 at 0
            // and 0.5 s add 1.5 to area and 5 to energy; a single sample leaves both at 0.
            for (int i = 0; i + 1 < Values.Length; i++)
            {
                double dt = Times[i + 1] - Times[i];
                _area += (Values[i] + Values[i + 1]) / 2.0 * dt;
                _energy += (Values[i] * Values[i] + Values[i + 1] * Values[i + 1]) / 2.0 * dt;
            }
            return WavCalcResult.OK;
        }

        public void Result(ref double area, ref double energy)
        {
            area = _area;
            energy = _energy;
        }
    }
}
