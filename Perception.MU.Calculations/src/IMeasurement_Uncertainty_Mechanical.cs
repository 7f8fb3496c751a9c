namespace Perception.MU.Calculations
{
    /// <summary>
    /// Mechanical power uncertainty with its torque and speed parts.
    /// </summary>
    public interface IMeasurement_Uncertainty_Mechanical : IMeasurement_Uncertainty
    {
        double Relative_Measurement_Uncertainty_Torque { get; }
        double Absolute_Measurement_Uncertainty_Torque { get; }
        double Relative_Measurement_Uncertainty_Speed { get; }
        double Absolute_Measurement_Uncertainty_Speed { get; }
    }
}
