/*
 * Kinds of data consumer, numbered 0 through 5.
 */
namespace Perception.PowerWizard.Interfaces
{
    public enum PWConsumerType
    {
        Data,
        Viewer,
        Setpoint = 2,
        AdHocConsumer = 3,
        DisplayControl = 4,
        SpectralDisplay = 5,
    }
}
