using System;
using System.Collections.Generic;

namespace Perception.MU.Calculations
{
    /// <summary>
    /// Uncertainty of a product of already calculated factors: relative statistical uncertainties
    /// add as a root sum of squares, relative systematic errors add linearly by magnitude. Null
    /// entries (a stage that does not apply) are skipped.
    /// </summary>
    public class Combined_Measurement_Uncertainty_Product : Base_Measurement_Uncertainty
    {
        private readonly List<IMeasurement_Uncertainty> _factors;

        public Combined_Measurement_Uncertainty_Product(List<IMeasurement_Uncertainty> factors)
        {
            _factors = factors ?? new List<IMeasurement_Uncertainty>();
        }

        internal override bool Calculate(out double relative_Statistical_Error, out double relative_Systematic_Error, out string errorMessage)
        {
            errorMessage = string.Empty;
            double squares = 0;
            double systematic = 0;
            foreach (IMeasurement_Uncertainty factor in _factors)
            {
                if (factor == null)
                    continue;

                squares += factor.Relative_Statistical_Error * factor.Relative_Statistical_Error;
                systematic += Math.Abs(factor.Relative_Systematic_Error);
            }

            relative_Statistical_Error = Math.Sqrt(squares);
            relative_Systematic_Error = systematic;
            return true;
        }
    }
}
