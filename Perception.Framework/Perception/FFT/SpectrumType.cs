namespace Perception.FFT
{
    /// <summary>
    /// The quantity a spectrum shows, for a sine of amplitude A sampled at fs with N points:
    /// Linear gives A at its line, AutoPower the mean square A²/2, PSD the power per hertz,
    /// RootHertz the square root of the PSD, ESD the energy per hertz (PSD times N/fs).
    /// </summary>
    public enum SpectrumType
    {
        Linear,
        AutoPower,
        PSD,
        RootHertz,
        ESD
    }
}
