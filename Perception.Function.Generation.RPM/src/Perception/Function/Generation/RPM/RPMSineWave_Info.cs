/*
 * Registers the RPMSineWave formula function, whose five harmonics take their phase from the
 * integrated RPM curve, plus a 67 Hz resonance term; CreateFunction returns a
 * BaseSineWaveFunctions in RPM_SineWave mode.
 */
using Perception.FormulaDatabase.Functions;

namespace Perception.Function.Generation.RPM
{
    public sealed class RPMSineWave_Info : IFunctionInfo
    {
        public string Name
        {
            get
            {
                return "RPMSineWave";
            }
        }

        public string Description
        {
            get
            {
                // For this type InputDataOK stores the 8th parameter in the resonance amplitude
                // field, not in F, and F keeps its default of 50, which this formula ignores.
                return "Returns a new waveform with sine wave with 4 harmonics and a " + 
                       "varying frequency using the RPM function. Attention, the 8th parameter is the Amp of the resonance defaul 0.2 ";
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
                // A0 scales order 1 of the rotation, A1 order 2 and so on up to A4 for order 5;
                // the defaults listed here match those set in InputDataOK.
                return new[] { "Sampling Frequency",      // sampling
                               "Number of Samples",      // length
                               "Amplitude fundamental default 1",        // amp of fundamentel
                               "Amplitude 1st Harmonic default 0.6",
                               "Amplitude 2nd Harmonic default 0.42",
                               "Amplitude 3rd Harmonic default 0.1",
                               "Amplitude 4rd Harmonic default 0.06",
                               "Amplitude Resonance default 0.2"}; 
            }
        }

        public int MinimumParameterCount
        {
            get
            {
                // Parameters 3 to 8 are optional; when one is absent, InputDataOK uses its
                // default.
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
                return new[] { "Fs", "Samples", "A0", "A1", "A2", "A3", "A4", "Ar" };
            }
        }

        public IFunction CreateFunction()
        {
            return new BaseSineWaveFunctions(GenerationType.RPM_SineWave);
        }
    }
}
