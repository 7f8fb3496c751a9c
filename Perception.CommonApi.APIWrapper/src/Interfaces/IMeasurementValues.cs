namespace Perception.CommonApi.APIWrapper.Interfaces
{
    /// <summary>
    /// The values of one signal since the last fetch; times in seconds from the measurement start.
    /// </summary>
    public interface IMeasurementValues
    {
        int Count { get; }
        double StartTime { get; }
        double EndTime { get; }
        bool OverrunOccured { get; }
        double[] Values { get; }
        double[] TimeStamps { get; }
    }
}
