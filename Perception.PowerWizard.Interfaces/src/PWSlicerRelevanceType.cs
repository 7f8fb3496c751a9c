/*
 * Enumerates how relevant a slicer row is, using explicit numeric values that are not contiguous.
 */
namespace Perception.PowerWizard.Interfaces
{
    /// <summary>
    /// Slicer row relevance types
    /// </summary>
    public enum PWSlicerRelevanceType
    {
        High = 0,
        Medium = 1,
        Low = 2,
        None = 3,
        /// <summary>
        /// Alias of None, so both names share the value 3.
        /// </summary>
        NotRelevant = None,
        Setpoint = 4,
        Irrelevant = 7,
        Neutral = 8,
        Relevant = 9,
        pwrNotSupported = 10,
    }
}
