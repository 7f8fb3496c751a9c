/*
 * Flags for digital torque and digital speed; together the two flags give four combinations.
 */
namespace Perception.PowerWizard.Interfaces
{
    public interface IPWMixedAnalogDigitalTorqueSpeedMeasurementMethod
    {
        bool UseDigitalTorque { get; set; }

        bool UseDigitalSpeed { get; set; }
    }
}
