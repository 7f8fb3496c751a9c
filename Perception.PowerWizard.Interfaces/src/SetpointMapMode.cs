/*
 * Lists two setpoint map modes, each with an alias name sharing its value.
 */
namespace Perception.PowerWizard.Interfaces
{
    public enum SetpointMapMode
    {
        /// <summary>
        /// Default member, value 0.
        /// </summary>
        Standard,
        Differential,
        /// <summary>
        /// Alias with the same value 0, so it compares equal to Standard.
        /// </summary>
        StandardMap = Standard,
        DiffMap = Differential,
    }
}
