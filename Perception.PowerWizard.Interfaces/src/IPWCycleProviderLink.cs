namespace Perception.PowerWizard.Interfaces
{
    /// <summary>
    /// Takes its cycles from another measurement point's cycle provider.
    /// </summary>
    public interface IPWCycleProviderLink : IPWCycleProvider
    {
        new IPWMeasurementPoint Link { get; set; }
    }
}
