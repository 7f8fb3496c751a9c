namespace Perception.Interfaces
{
    /// <summary>What a display does when a recording finishes: expand to the whole recording, scale its Y axes.</summary>
    public interface IDisplayEx
    {
        bool AutoExpandOnRecordingFinished { get; set; }
        bool AutoScaleYAxisOnRecordingFinished { get; set; }
    }
}
