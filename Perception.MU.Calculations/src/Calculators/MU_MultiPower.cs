using System.Collections.Generic;

namespace Perception.MU.Calculations.Calculators
{
    /// <summary>
    /// Uncertainty of a total power summed from several already calculated powers (each input's
    /// absolute errors combine as in <see cref="Combined_Measurement_Uncertainty_Sum"/>).
    /// </summary>
    public class MU_MultiPower : Combined_Measurement_Uncertainty_Sum
    {
        public MU_MultiPower(IReadOnlyList<IMeasurement_Uncertainty> inputs)
            : base(inputs == null ? null : new List<IMeasurement_Uncertainty>(inputs))
        {
        }
    }
}
