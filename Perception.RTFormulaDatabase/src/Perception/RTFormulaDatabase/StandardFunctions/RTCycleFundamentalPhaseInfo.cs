/*
 * Describes the CycleFundamentalPhase function, which takes two synchronous sample inputs, a
 * Cycles source and a scalar and produces asynchronous samples. CreateRTFunction rejects a null
 * array or any count other than four. It then checks each operand by position against
 * ParameterTypes and ParameterNames and stops at the first failure. An RTCycleFundamentalPhase is
 * built only when no error was recorded; otherwise the method returns null with errorInfo set.
 */
using System;
using Perception.FormulaDatabase.Support;
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase.Functions;
using Perception.RTFormulaDatabase.ParseStackItems;
using Perception.RTFormulaDatabase.Properties;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
    public sealed class RTCycleFundamentalPhaseInfo : IRTFunctionInfo
    {
        public static string Name => "CycleFundamentalPhase";

        string IRTFunctionInfo.Name => Name;

        /// <summary>
        /// Only the name of the cycle source, at index 2, goes into the description.
        /// </summary>
        public string Description => string.Format(Resources.IDSDescriptionCycleFundamentalPhase, ParameterNames[2]);
        /// <summary>
        /// The order must match ParameterNames; index 2 is the Cycles slot, so the cycle source
        /// must be the third operand.
        /// </summary>
        public RTFunctionInputParameterType[] ParameterTypes => new[] {
            RTFunctionInputParameterType.SyncSamples,
            RTFunctionInputParameterType.SyncSamples,
            RTFunctionInputParameterType.Cycles,
            RTFunctionInputParameterType.Scalar,
        };

        public RTFunctionOutputParameterType ResultValueType => RTFunctionOutputParameterType.AsyncSamples;

        public string[] ParameterDescriptions => new[] {
            Resources.IDSParamInput,
            Resources.IDSParamReferenceInput,
            Resources.IDSParamCycleSource,
            Resources.IDSParamMinCycleFrequency 
        };

        /// <summary>
        /// This equals ParameterNames.Length, so the minimum and maximum checks together accept
        /// exactly four operands.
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
                    // Every index from 0 to 3 is within the minimum, so null operands are checked
                    // here rather than skipped.
                    if ((i + 1 <= MinimumParameterCount) || (operands[i] != null))
                    {
                        errorInfo = InputParameterHelper.CheckParameter(operands[i], ParameterTypes[i], ParameterNames[i], Name);
                        // The loop stops at the first failing operand, so errorInfo holds only
                        // that error.
                        if (errorInfo != null)
                            break;
                    }
                }
            }

            if (errorInfo == null)
            {
                result = new RTCycleFundamentalPhase(mf, channel, operands, this);
            }
            return result;
        }

        public string Category => Resources.IDSCategoryCycle;

        /// <summary>
        /// The lowercased names of the first three parameters fill the example, and ?. avoids a
        /// throw on a null resource.
        /// </summary>
        public string Example => string.Format(Resources.IDSExampleCycleFundamentalPhase, Name, ParameterNames[0]?.ToLower(), ParameterNames[1]?.ToLower(), ParameterNames[2]?.ToLower());
        public string[] ParameterNames => new[] {
            Resources.IDSParamNameInput1,
            Resources.IDSParamNameInput2,
            Resources.IDSParamNameCycleDetectSignal,
            Resources.IDSParamNameMinCycleFrequency };
    }
}
