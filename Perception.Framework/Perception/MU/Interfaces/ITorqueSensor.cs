namespace Perception.MU.Interfaces
{
    /// <summary>
    /// A torque sensor's load limits at the nominal torque in use (parasitic loads it withstands).
    /// </summary>
    public interface ITorqueSensor : IBaseSensor
    {
        double LongitudinalLimitForce { get; }
        double LateralLimitForce { get; }
        double BendingLimitForce { get; }
    }
}
