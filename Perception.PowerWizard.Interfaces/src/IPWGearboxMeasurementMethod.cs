/*
 * Gearbox measurement settings: a MeasureAtA flag plus speed and efficiency ratios.
 */
namespace Perception.PowerWizard.Interfaces
{
    public interface IPWGearboxMeasurementMethod
    {
        bool MeasureAtA { get; set; }

        double SpeedRatio { get; set; }

        double EfficiencyRatio { get; set; }
    }
}
