/*
 * Why a data slice was produced: a timeout, or new data.
 */
namespace Perception.PowerWizard.Interfaces
{
    public enum PWDataSliceReason
    {
        Timeout,
        NewData
    }
}
