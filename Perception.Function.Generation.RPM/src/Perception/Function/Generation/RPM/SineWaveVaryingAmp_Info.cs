/*
 * Registers the SineWaveVaryingAmp formula function: five harmonics of a fixed fundamental, each
 * with an amplitude that changes slowly at a rate proportional to its order; CreateFunction
 * returns a BaseSineWaveFunctions in VaryingAmplitudes mode.
 */
using Perception.FormulaDatabase.Functions;

namespace Perception.Function.Generation.RPM
{
    public sealed class SineWaveVaryingAmp_Info : IFunctionInfo
    {
        public string Name
        {
            get
            {
                return "SineWaveVaryingAmp";
            }
        }

        public string Description
        {
            get
            {
                // Here the 8th parameter becomes F, which is kept to three decimals, so 50.0005 is
                // read back as 50.
                return "Returns a new waveform with sine wave with 4 harmonics and a " +
                       "varying amplitudes of the fundamental and harmonics. Attention, the 8th parameter is the Fundamental Frequency and default is 50Hz";
            }
        }

        public string Category
        {
            get
            {
                return "Generation";
            }
        }

        public string[] ParameterDescriptions
        {
            get
            {
                // F also sets how fast each harmonic's amplitude changes, F·order/1000 Hz, so
                // changing it alters both the frequencies and the rate of that change.
                return new[] { "Sampling Frequency",      // sampling
                               "Number of Samples",      // length
                               "Amplitude fundamental default 1",        // amp of fundamentel
                               "Amplitude 1st Harmonic default 0.6",
                               "Amplitude 2nd Harmonic default 0.42",
                               "Amplitude 3rd Harmonic default 0.1",
                               "Amplitude 4rd Harmonic default 0.06",
                               "Fundamental Frequency = 50Hz"}; // is the fundamentl frequency needed (50 is default)
            }
        }

        public int MinimumParameterCount
        {
            get
            {
                // Parameters 3 to 8 fall back to the defaults in InputDataOK when absent, with F
                // defaulting to 50.
                return 2; //  allowed are 2..8 params
            }
        }

        public string Example
        {
            get { return string.Empty; } 
        }

        public string[] ParameterNames
        {
            get
            {
                return new[] { "Fs", "Samples", "A0", "A1", "A2", "A3", "A4", "F" };
            }
        }

        public IFunction CreateFunction()
        {
            return new BaseSineWaveFunctions(GenerationType.VaryingAmplitudes);
        }
    }
}
