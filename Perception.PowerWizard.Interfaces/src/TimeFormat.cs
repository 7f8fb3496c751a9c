/*
 * Enumerates the ways a time value can be expressed; some names are aliases that share a number.
 */
namespace Perception.PowerWizard.Interfaces
{
    public enum TimeFormat
    {
        relative = 0,
        AbsoluteLocal = 1,
        UTCAbsolute = 2,
        Instantaneous = 3,
        NormalizedCyclePct = 4,
        // The setup editor's names
        Relative = relative,
        /// <summary>
        /// Shares the value 2 with UTCAbsolute.
        /// </summary>
        AbsoluteUTC = UTCAbsolute,
        SecondsSinceTestStart = 5,
        TestStartLocalTime = 6,
        TestStartUtc = 7,
    }
}
