/*
 * Registers the RPMBase formula function by supplying its name, category, help text and two
 * parameters; CreateFunction returns a BaseSineWaveFunctions in RPM mode, which evaluates the
 * speed curve given in Description.
 */
using Perception.FormulaDatabase.Functions;
using DataSrcManager;

namespace Perception.Function.Generation.RPM
{
    public sealed class RPMBase_Info : IFunctionInfo
    {
        public string Name
        {
            get
            {
                return "RPMBase";
            }
        }

        public string Description
        {
            get
            {
                return "Returns a new waveform with RPM(t) = C1/(w**2 + (t-p)**2)" +
                        "  where  C1=h*w**2, p=10, h=10000, w=3.5";
            }
        }

        public string Category
        {
            get
            {
                return "Generation";
            }
        }

        public PoolEntryType[] ParameterTypes
        {
            get
            {
                // Both parameters are declared Real, though InputDataOK reads the sample count
                // with GetInt.
                return new[] { PoolEntryType.Real, PoolEntryType.Real}; 
            }
        }

        public string[] ParameterDescriptions
        {
            get
            {
                return new[] { "Sampling Frequency",
                               "Number of Samples"};   
            }
        }

        public int MinimumParameterCount
        {
            get
            {
                // Only the two required parameters are listed, because the RPM formula depends on
                // time alone and ignores amplitudes and the 8th parameter.
                return 2; 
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
                return new[] { "Fs", "Samples"};
            }
        }

        public IFunction CreateFunction()
        {
            return new BaseSineWaveFunctions(GenerationType.RPM);
        }
    }
}
