/*
 * Setpoint output file formats: CSV is an alias of CSV_Matlab (0), and PulseSetcalc is 3.
 */
namespace Perception.PowerWizard.Interfaces
{
    public enum PWSetpointManagerOutputFileType
    {
        CSV_Matlab,
        XML,
        NSS,
        CSV = CSV_Matlab,
        PulseSetcalc = 3,
    }
}
