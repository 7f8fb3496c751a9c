/*
 * Fluctuation modes: None, NoFluctuation and Off are 0, Interval and Time are 1, Samples and
 * Cycles are 2, Standard is 3 and Custom is 4.
 */
namespace Perception.PowerWizard.Interfaces
{
    public enum PWFluctuationMode
    {
        None,

        Interval,

        Samples,
        NoFluctuation = None,
        Time = Interval,
        Standard = 3,
        // The setup editor's names
        Off = None,
        Cycles = Samples,
        Custom = 4,
    }
}
