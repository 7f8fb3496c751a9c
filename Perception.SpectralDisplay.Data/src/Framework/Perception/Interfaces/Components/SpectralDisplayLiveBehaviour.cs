namespace Perception.Interfaces.Components
{
    /// <summary>
    /// How a live spectral display takes new frames: flags for taking new frames automatically
    /// and for sweeping through them.
    /// </summary>
    [System.Flags]
    public enum SpectralDisplayLiveBehaviour
    {
        Off = 0,
        AutomaticNewLiveFrames = 0x01,
        SweepLiveFrames = 0x02,
        NewestAndPause = AutomaticNewLiveFrames,
        OnAndAutoStop = AutomaticNewLiveFrames | SweepLiveFrames
    }
}
