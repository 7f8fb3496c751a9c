namespace Perception.MU.Interfaces
{
    /// <summary>
    /// The acquisition hardware a measurement uncertainty is calculated for.
    /// </summary>
    public enum RecorderType
    {
        GN310,
        GN610,
        RemoteProbe,
        PWII,
        PWIII,
        Recorder,
    }
}
