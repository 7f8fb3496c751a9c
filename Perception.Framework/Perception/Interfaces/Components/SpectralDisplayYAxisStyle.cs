namespace Perception.Interfaces.Components
{
    /// <summary>
    /// The level (Y) scale of a spectral display.
    /// </summary>
    public enum SpectralDisplayYAxisStyle
    {
        Linear,
        Logarithmic,
        Log10 = Logarithmic,
        LogScale = Logarithmic,
        SDYASLogarithmic = Logarithmic,
        Decibel,
        Decibels = Decibel,
        AWeighted,
        Weighted = AWeighted
    }
}
