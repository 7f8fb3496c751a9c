namespace Perception.Interfaces.Components
{
    /// <summary>
    /// The layout of a spectrogram display: a spectral layout that shows frames over time.
    /// </summary>
    public interface ISpectrogramLayout : ISpectralDisplayLayout
    {
        System.Collections.Generic.IList<ISpectrogramFrame> SpectrogramFrames { get; }
        double SnappedStartTime { get; }
        double DataStartTime { get; }
        double DataEndTime { get; }
    }
}
