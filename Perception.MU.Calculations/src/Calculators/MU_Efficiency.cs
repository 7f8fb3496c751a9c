using System;
using System.Collections.Generic;

namespace Perception.MU.Calculations.Calculators
{
    /// <summary>
    /// Uncertainty of an efficiency, the quotient of the summed output and the summed input powers
    /// (or its inverse, as the efficiency mode says; the relative uncertainty of a quotient is the
    /// same either way). Each sum's absolute statistical errors add in quadrature and its
    /// systematic errors linearly; the two sums' relative statistical errors then add in
    /// quadrature and their relative systematic errors linearly. No inputs or outputs give NaN.
    /// </summary>
    public class MU_Efficiency : Base_Measurement_Uncertainty
    {
        private readonly IReadOnlyList<IMeasurement_Uncertainty> _inputs;
        private readonly IReadOnlyList<IMeasurement_Uncertainty> _outputs;

        public MU_Efficiency(IReadOnlyList<IMeasurement_Uncertainty> inputs, IReadOnlyList<IMeasurement_Uncertainty> outputs, double efficiencyMode)
        {
            _inputs = inputs ?? new List<IMeasurement_Uncertainty>();
            _outputs = outputs ?? new List<IMeasurement_Uncertainty>();
            EfficiencyMode = efficiencyMode;
        }

        public double EfficiencyMode { get; }

        private static void GetRelativeErrors(IReadOnlyList<IMeasurement_Uncertainty> powers, out double statistical, out double systematic)
        {
            double value = 0;
            double squares = 0;
            double linear = 0;
            foreach (IMeasurement_Uncertainty power in powers)
            {
                if (power == null)
                    continue;

                value += power.Value;
                squares += power.Absolute_Statistical_Error * power.Absolute_Statistical_Error;
                linear += Math.Abs(power.Absolute_Systematic_Error);
            }

            statistical = Math.Sqrt(squares) / Math.Abs(value);
            systematic = linear / Math.Abs(value);
        }

        internal override bool Calculate(out double relative_Statistical_Error, out double relative_Systematic_Error, out string errorMessage)
        {
            errorMessage = string.Empty;

            GetRelativeErrors(_inputs, out double inStatistical, out double inSystematic);
            GetRelativeErrors(_outputs, out double outStatistical, out double outSystematic);

            relative_Statistical_Error = MUHelper.SQRT(inStatistical, outStatistical);
            relative_Systematic_Error = inSystematic + outSystematic;
            return true;
        }
    }
}
