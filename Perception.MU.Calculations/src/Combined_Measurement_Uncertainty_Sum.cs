using System;
using System.Collections.Generic;

namespace Perception.MU.Calculations
{
    /// <summary>
    /// Uncertainty of a sum of already calculated terms: absolute statistical uncertainties add as
    /// a root sum of squares, absolute systematic errors add linearly by magnitude; both are taken
    /// relative to the value the sum is calculated at. Null entries are skipped.
    /// </summary>
    public class Combined_Measurement_Uncertainty_Sum : Base_Measurement_Uncertainty
    {
        private readonly List<IMeasurement_Uncertainty> _terms;

        public Combined_Measurement_Uncertainty_Sum(List<IMeasurement_Uncertainty> terms)
        {
            _terms = terms ?? new List<IMeasurement_Uncertainty>();
        }

        internal override bool Calculate(out double relative_Statistical_Error, out double relative_Systematic_Error, out string errorMessage)
        {
            errorMessage = string.Empty;
            double squares = 0;
            double systematic = 0;
            foreach (IMeasurement_Uncertainty term in _terms)
            {
                if (term == null)
                    continue;

                squares += term.Absolute_Statistical_Error * term.Absolute_Statistical_Error;
                systematic += Math.Abs(term.Absolute_Systematic_Error);
            }

            relative_Statistical_Error = Math.Sqrt(squares) / Math.Abs(Value);
            relative_Systematic_Error = systematic / Math.Abs(Value);
            return true;
        }
    }
}
