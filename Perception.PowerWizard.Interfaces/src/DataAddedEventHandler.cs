namespace Perception.PowerWizard.Interfaces
{
    /// <summary>
    /// Handler for the event raised when a data notifier has data available for a time interval.
    /// </summary>
    /// <param name="sender">The notifier that provides the data</param>
    /// <param name="startTime">Start time of the available data</param>
    /// <param name="endTime">End time of the available data</param>
    public delegate void DataAddedEventHandler(IPWDataNotifier sender, double startTime, double endTime);
}
