namespace Perception.PowerWizard.Interfaces
{
    /// <summary>
    /// This interface is used to configure the data averaging 
    /// </summary>
    public interface IPWAveragerSettings
    {
        /// <summary>
        /// Averaging mode (e.g. number of samples or time interval)
        /// </summary>
        PWAveragingMode Mode { get; }

        /// <summary>
        /// Averaging time interval (s), if <see cref="Mode"/> is set to <see cref="PWAveragingMode.Interval"/>.
        /// </summary>
        double Interval { get; }

        /// <summary>
        /// Averaging number of samples, if <see cref="Mode"/> is set to <see cref="PWAveragingMode.Samples"/>.
        /// </summary>
        int Samples { get; }
    }
}
