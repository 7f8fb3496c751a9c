/*
 * A read-write phase count for measurement methods.
 */
namespace Perception.PowerWizard.Interfaces
{
    public interface IPWPhaseChangingMeasurementMethod
    {
        int PhaseCount { get; set; }
    }
}
