namespace Perception.PowerWizard.Interfaces
{
    /// <summary>
    /// A user registered with a measurement point.
    /// </summary>
    public interface IPWMeasurementPointUser
    {
    }
}
