namespace Perception.PowerWizard.Interfaces
{
    public enum PWAveragingMode
    {
        None,
        Interval,
        /// <summary>
        /// RTFDB modes average in the real-time formula database, by time or by sample count.
        /// </summary>
        RTFDBInterval,
        RTFDBSamples,
        /// <summary>
        /// Averages over detected cycles.
        /// </summary>
        Cycles
    }
}
