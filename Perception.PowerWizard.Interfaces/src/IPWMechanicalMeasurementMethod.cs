/*
 * Torque and speed exposed as formula inputs; the digital-speed variant adds a settable pole pair
 * count.
 */
namespace Perception.PowerWizard.Interfaces
{
    public interface IPWMechanicalMeasurementMethod
    {
        IPWFormulaInput Torque { get; }

        IPWFormulaInput Speed { get; }
    }

    public interface IPWMechanicalMeasurementMethodDigitalSpeed : IPWMechanicalMeasurementMethod
    {
        int NrPolePairs { get; set; }
    }
}
