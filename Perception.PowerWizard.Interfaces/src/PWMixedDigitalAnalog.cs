/*
 * The four combinations of digital and analog input for torque and speed, with torque named first.
 */
namespace Perception.PowerWizard.Interfaces
{
    public enum PWMixedDigitalAnalog
    {
        DigitalTorque_DigitalSpeed,
        AnalogTorque_AnalogSpeed,
        DigitalTorque_AnalogSpeed,
        AnalogTorque_DigitalSpeed
    }
}
