namespace Perception.Filtering
{
    /// <summary>
    /// Which band a filter passes.
    /// </summary>
    public enum perFilterShape
    {
        LowPass,
        HighPass,
        BandPass,
        BandStop
    }
}
