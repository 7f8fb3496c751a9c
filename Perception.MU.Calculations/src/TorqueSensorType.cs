namespace Perception.MU.Calculations
{
    /// <summary>
    /// Kind of torque sensor, which selects the formulas of its uncertainty.
    /// </summary>
    public enum TorqueSensorType
    {
        T10,
        T12,
        TIncremental,
    }
}
