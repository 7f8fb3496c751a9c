namespace Perception.Filtering
{
    /// <summary>
    /// Prototype of an IIR filter design.
    /// </summary>
    public enum perFilterType
    {
        /// <summary>Maximally flat pass band.</summary>
        Butterworth,
        /// <summary>Equiripple pass band; the ripple (dB) is the filter's Ripple.</summary>
        Chebyshev_I
    }
}
