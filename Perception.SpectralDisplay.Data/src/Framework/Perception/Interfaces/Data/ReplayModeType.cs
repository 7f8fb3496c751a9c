/*
 * How replay advances: Realtime, or Step; Realtime is the default zero.
 */
namespace Perception.Interfaces.Data
{
    public enum ReplayModeType
    {
        Realtime,
        Step
    }
}
