/*
 * Sensor requirement values: All is 4095, the twelve low bits set, and SensorsOnly is 4096 + 1.
 */
namespace Perception.PowerWizard.Interfaces
{
    public enum PWSensorRequirementType
    {
        Standard = 1,
        Unique = 2,
        All = 4095,
        SensorsAndHardware = 4096,
        SensorsOnly = 4097,
    }
}
