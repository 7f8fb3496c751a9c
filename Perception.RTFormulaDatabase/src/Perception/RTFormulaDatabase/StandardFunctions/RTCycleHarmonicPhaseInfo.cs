/*
 * Describes the CycleHarmonicPhase function, which takes a synchronous sample input, a Cycles
 * source and two scalars (harmonic and minimum cycle frequency) and produces asynchronous samples.
 * CreateRTFunction accepts exactly four operands and checks each one by position against
 * ParameterTypes and ParameterNames. It constructs an RTCycleHarmonicPhase only when no check
 * fails; on failure it returns null with errorInfo describing the first problem.
 */
using System;
using Perception.FormulaDatabase.Support;
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase.Functions;
using Perception.RTFormulaDatabase.ParseStackItems;
using Perception.RTFormulaDatabase.Properties;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
    public sealed class RTCycleHarmonicPhaseInfo : IRTFunctionInfo
    {
        public static string Name => "CycleHarmonicPhase";

        string IRTFunctionInfo.Name => Name;

        /// <summary>
        /// Index 2 here is the harmonic parameter name, not the cycle source as in
        /// CycleFundamentalPhase.
        /// </summary>
        public string Description => string.Format(Resources.IDSDescriptionCycleHarmonicPhase, ParameterNames[2]);
        /// <summary>
        /// The order must match ParameterNames; the Cycles source is the second operand and both
        /// trailing slots are scalars.
        /// </summary>
        public RTFunctionInputParameterType[] ParameterTypes => new[] {
            RTFunctionInputParameterType.SyncSamples,
            RTFunctionInputParameterType.Cycles,
            RTFunctionInputParameterType.Scalar,
            RTFunctionInputParameterType.Scalar,
        };

        public RTFunctionOutputParameterType ResultValueType => RTFunctionOutputParameterType.AsyncSamples;

        public string[] ParameterDescriptions => new[] {
            Resources.IDSParamInput,
            Resources.IDSParamCycleSource,
            Resources.IDSParamHarmonic,
            Resources.IDSParamMinCycleFrequency
        };

        /// <summary>
        /// This equals ParameterNames.Length, so exactly four operands are accepted.
        /// </summary>
        public int MinimumParameterCount { get { return 4; } }

        public RTFDBChannelBase CreateRTFunction(IRTFormulaDBWrapper mf,
                                                 RTFormulaChannel channel,
                                                 int lineNr,
                                                 string name,
                                                 RTParseStackItem[] operands,
                                                 out ErrorInfo errorInfo)
        {
            RTFDBChannelBase result = null;
            errorInfo = null;

            // A null array is reported as zero operands supplied.
            if (operands == null)
            {
                string err = Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT;
                string error = string.Format(err, Name, MinimumParameterCount, 0);
                errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.Function, error);
            }
            else if (operands.Length < MinimumParameterCount)
            {
                string err = Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT;
                // For example, three operands are formatted as (Name, 4, 3).
                string error = string.Format(err, Name, MinimumParameterCount, operands.Length);
                errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.Function, error);
            }
            else if (operands.Length > ParameterNames.Length)
            {
                string err = Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT_TOO_MUCH;
                // For example, five operands are formatted as (Name, 4, 5).
                string error = string.Format(err, Name, ParameterNames.Length, operands.Length);
                errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.Function, error);
            }
            else
            {
                for (int i = 0; i < operands.Length; i++)
                {
                    // Every index from 0 to 3 is required, so null operands are checked rather
                    // than skipped.
                    if ((i + 1 <= MinimumParameterCount) || (operands[i] != null))
                    {
                        errorInfo = InputParameterHelper.CheckParameter(operands[i], ParameterTypes[i], ParameterNames[i], Name);
                        // The loop stops at the first failing operand, leaving that error in
                        // errorInfo.
                        if (errorInfo != null)
                            break;
                    }
                }
            }

            if (errorInfo == null)
            {
                result = new RTCycleHarmonicPhase(mf, channel, operands, this);
            }
            return result;
        }

        public string Category => Resources.IDSCategoryCycle;

        /// <summary>
        /// The lowercased names of the input, the cycle source and the harmonic fill the example,
        /// and ?. avoids a throw on a null resource.
        /// </summary>
        public string Example => string.Format(Resources.IDSExampleCycleHarmonicPhase, Name, ParameterNames[0]?.ToLower(), ParameterNames[1]?.ToLower(), ParameterNames[2]?.ToLower());
        public string[] ParameterNames => new[] {
            Resources.IDSParamNameInput1,
            Resources.IDSParamNameCycleDetectSignal,
            Resources.IDSParamNameHarmonic,
            Resources.IDSParamNameMinCycleFrequency };
    }
}
