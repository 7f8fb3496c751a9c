using System;

namespace Perception.FFT
{
    /// <summary>
    /// How spectra are averaged. The display setup stores the method as flags (an averaging
    /// kind combined with MEAN/PEAK/MIN); the factories pick an averager by the plain kinds,
    /// which several callers name differently (Linear = LINEAR, Peak = PEAK_HOLD, ...).
    /// </summary>
    [Flags]
    public enum AverageMethod
    {
        AverageNone = 0x01,
        INSTANTANEOUS = AverageNone,

        Linear = 0x02,
        LINEAR = Linear,

        Exponential = 0x04,
        EXPONENTIAL = Exponential,

        Peak = 0x08,
        PEAK_HOLD = Peak,

        LinearRMS = 0x10,
        LINEAR_RMS = LinearRMS,
        AverageRMS = LinearRMS,

        ExponentialRMS = 0x20,
        EXPONENTIAL_RMS = ExponentialRMS,

        MEAN = 0x100,
        PEAK = 0x200,
        MIN = 0x400,

        /// <summary>The average is frozen: no frames are added.</summary>
        avFreeze = 0x800
    }
}
