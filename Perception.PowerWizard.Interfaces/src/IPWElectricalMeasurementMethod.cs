namespace Perception.PowerWizard.Interfaces
{
    /// <summary>
    /// A measurement method of electrical power.
    /// </summary>
    public interface IPWElectricalMeasurementMethod
    {
    }
}
