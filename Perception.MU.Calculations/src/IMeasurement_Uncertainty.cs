namespace Perception.MU.Calculations
{
    /// <summary>
    /// The result of a measurement uncertainty calculation at one value: relative figures are
    /// fractions of the value, absolute figures are in the value's unit.
    /// </summary>
    public interface IMeasurement_Uncertainty
    {
        double Value { get; }
        double Relative_Measurement_Uncertainty { get; }
        double Absolute_Measurement_Uncertainty { get; }
        double Relative_Statistical_Error { get; }
        double Absolute_Statistical_Error { get; }
        double Relative_Systematic_Error { get; }
        double Absolute_Systematic_Error { get; }

        /// <summary>
        /// Calculates the uncertainty at the given value.
        /// </summary>
        bool Calculate(double value, out string errorMessage);
    }
}
