/*
 * The function is described by parallel arrays: types, descriptions and names share one index per
 * argument, and their order is the argument order in formula text. CreateRTFunction validates
 * operands against those arrays and builds an RTCycleDetect node only when no error is returned.
 * The result type marks the output as cycles.
 */
using Perception.FormulaDatabase.Support;
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase.Functions;
using Perception.RTFormulaDatabase.ParseStackItems;
using Perception.RTFormulaDatabase.Properties;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
    /// <summary>
    /// Function info for CycleDetect: the cycles of an input detected at a level, with the number of cycles,
    /// level, hysteresis, hold-off, direction, timeout and hysteresis mode as scalars. Only the input is
    /// required, as with CycleEvent.
    /// </summary>
    public sealed class RTCycleDetectInfo : IRTFunctionInfo
    {
        public static string Name { get { return "CycleDetect"; } }

        /// <summary>
        /// The explicit implementation lets the static Name serve both static callers and the
        /// interface.
        /// </summary>
        string IRTFunctionInfo.Name { get { return Name; } }

        public string Description { get { return Resources.IDSDescriptionCycleDetect; } }

        public RTFunctionInputParameterType[] ParameterTypes
        {
            get
            {
                // Eight slots: slot 0 is the sampled input, slots 1 to 7 are scalars, matching the
                // eight descriptions and names below.
                var types = new RTFunctionInputParameterType[8];
                types[0] = RTFunctionInputParameterType.SyncSamples;
                for (int n = 1; n < types.Length; n++)
                    types[n] = RTFunctionInputParameterType.Scalar;
                return types;
            }
        }

        public RTFunctionOutputParameterType ResultValueType { get { return RTFunctionOutputParameterType.Cycles; } }

        public string[] ParameterDescriptions
        {
            get
            {
                // Order must stay aligned with ParameterTypes and ParameterNames.
                return new[] { Resources.IDSParamFilteredAnalogInput, Resources.IDSParamCycleDetectNumberOfCycles, Resources.IDSParamCycleDetectLevel, Resources.IDSParamCycleDetectHysteresis,
                               Resources.IDSParamCycleDetectHoldOff, Resources.IDSParamDirection, Resources.IDSParamTimeout, Resources.IDSParamCycleDetectMode };
            }
        }

        public string[] ParameterNames
        {
            get
            {
                return new[] { Resources.IDSParamNameInput1, Resources.IDSParamNameNumberOfCycles, Resources.IDSParamNameLevel, Resources.IDSParamNameHysteresis,
                               Resources.IDSParamNameHoldOffTime, Resources.IDSParamNameDirection, Resources.IDSParamNameTimeout, Resources.IDSParamNameCycleDetectMode };
            }
        }

        /// <summary>
        /// Only the input is required, so up to seven trailing scalars may be omitted.
        /// </summary>
        public int MinimumParameterCount { get { return 1; } }

        public RTFDBChannelBase CreateRTFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, int lineNr, string name, RTParseStackItem[] operands, out ErrorInfo errorInfo)
        {
            // A non-null error means the operands did not fit the declared parameters; no node is
            // created then.
            errorInfo = InputParameterHelper.CheckFixedArguments(this, Name, operands);
            return errorInfo == null ? new RTCycleDetect(mf, channel, operands, this) : null;
        }

        public string Category { get { return Resources.IDSCategoryCycle; } }

        /// <summary>
        /// The example text is filled with the function's name.
        /// </summary>
        public string Example { get { return string.Format(Resources.IDSExampleCycleDetect, Name); } }
    }
}
