/*
 * Static lookup tables for the spectral display's settings: the offered FFT frame sizes, maps from
 * averaging method, spectrum type and window enums to their display names from the resources, and
 * a reverse map from spectrum name back to type. All tables are filled once, when the class is
 * first initialized, and are shared by every caller, so any change made to them is seen
 * everywhere.
 */
using System.Collections.Generic;
using Perception.FFT;
using Perception.SpectralDisplay.Data.Properties;

namespace Perception.Interfaces.Components
{
    /// <summary>
    /// The choices a spectral display offers: frame sizes, averaging methods, spectrum types and
    /// windows, with the names shown for them.
    /// </summary>
    public static class SpectralConstants
    {
        /// <summary>
        /// Frame sizes (points per FFT): powers of two from 256 to 65536.
        /// </summary>
        public static readonly List<int> AllowedFrameSizes = new List<int> { 256, 512, 1024, 2048, 4096, 8192, 16384, 32768, 65536 };

        /// <summary>
        /// Averaging method to display name; the table has three entries.
        /// </summary>
        public static readonly Dictionary<AverageMethod, string> AverageMthods = new Dictionary<AverageMethod, string>
        {
            { AverageMethod.MEAN, Resources.IDS_FFTAVERAGING_LINEAR },
            { AverageMethod.PEAK, Resources.IDS_FFTAVERAGING_PEAKHOLD },
            { AverageMethod.MIN, Resources.IDS_FFTAVERAGING_EXPONENTIAL },
        };

        /// <summary>
        /// Spectrum type to display name; SpectrumStringToType is built from this table.
        /// </summary>
        public static readonly Dictionary<SpectrumType, string> SpectrumTypes = new Dictionary<SpectrumType, string>
        {
            { SpectrumType.Linear, Resources.IDS_FFTANALYSIS_LINEAR },
            { SpectrumType.AutoPower, Resources.IDS_FFTANALYSIS_AUTO_POWER },
            { SpectrumType.PSD, Resources.IDS_FFTANALYSIS_POWER_DENSITY },
            { SpectrumType.RootHertz, Resources.IDS_FFTANALYSIS_ROOT_HERTZ },
            { SpectrumType.ESD, Resources.IDS_FFTANALYSIS_ENERGY_DENSITY },
        };

        /// <summary>
        /// Static initializers run in textual order, so this must stay below SpectrumTypes; placed
        /// above it, Invert would receive null and the type initializer would fail.
        /// </summary>
        public static readonly Dictionary<string, SpectrumType> SpectrumStringToType = Invert(SpectrumTypes);

        /// <summary>
        /// FFT window type to display name, twelve entries.
        /// </summary>
        public static readonly Dictionary<FFTWindow, string> WindowTypes = new Dictionary<FFTWindow, string>
        {
            { FFTWindow.WINDOW_RECTANGULAR, Resources.IDS_SpectralDisplayWINDOW_RECTANGULAR },
            { FFTWindow.WINDOW_HANNING, Resources.IDS_SpectralDisplayWINDOW_HANNING },
            { FFTWindow.WINDOW_HAMMING, Resources.IDS_SpectralDisplayWINDOW_HAMMING },
            { FFTWindow.WINDOW_BARTLETT, Resources.IDS_SpectralDisplayWINDOW_BARTLETT },
            { FFTWindow.WINDOW_WELCH, Resources.IDS_SpectralDisplayWINDOW_WELCH },
            { FFTWindow.WINDOW_BLACKMAN_COMMON, Resources.IDS_SpectralDisplayWINDOW_BLACKMAN },
            { FFTWindow.WINDOW_BLACKMAN_LINEARDECAY, Resources.IDS_SpectralDisplayWINDOW_BLACKMAN_LINDEC },
            { FFTWindow.WINDOW_BLACKMAN_PEAKHOLDSIDELOBE, Resources.IDS_SpectralDisplayWINDOW_BLACKMAN_PEAKHOLD },
            { FFTWindow.WINDOW_AGILENT_MAXFLAT, Resources.IDS_SpectralDisplayWINDOW_FLATTOP },
            { FFTWindow.WINDOW_AGILENT_936_FLATTOP, Resources.IDS_SpectralDisplayWINDOW_FLATTOP_936 },
            { FFTWindow.WINDOW_KAISER_BESSEL, Resources.IDS_SpectralDisplayWINDOW_KAISER_BESSEL },
            { FFTWindow.WINDOW_TUKEY, Resources.IDS_SpectralDisplayWINDOW_TUKEY },
        };

        /// <summary>
        /// Builds the name-to-type map by swapping key and value of each pair; if two types shared
        /// a display text, the pair enumerated later would win rather than throwing, because the
        /// indexer overwrites.
        /// </summary>
        private static Dictionary<string, SpectrumType> Invert(Dictionary<SpectrumType, string> types)
        {
            var inverted = new Dictionary<string, SpectrumType>();
            foreach (var pair in types)
                inverted[pair.Value] = pair.Key;
            return inverted;
        }
    }
}
