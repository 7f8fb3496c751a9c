/*
 * Read-only fluctuation settings: a mode, plus an interval and a sample count.
 */
namespace Perception.PowerWizard.Interfaces
{
    public interface IPWFluctuationSettings
    {
        PWFluctuationMode Mode { get; }

        double Interval { get; }

        int Samples { get; }
    }
}
