/*
 * Describes the CycleFundamentalRMS function, which takes one synchronous sample input, a Cycles
 * source and a scalar and produces asynchronous samples. CreateRTFunction accepts exactly three
 * operands, then validates each operand by position with InputParameterHelper and stops at the
 * first error. It builds an RTCycleFundamentalRMS only when every check passed; otherwise it
 * returns null and reports the problem through errorInfo.
 */
using System;
using Perception.FormulaDatabase.Support;
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase.Functions;
using Perception.RTFormulaDatabase.ParseStackItems;
using Perception.RTFormulaDatabase.Properties;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
    public sealed class RTCycleFundamentalRMSInfo : IRTFunctionInfo
    {
        public static string Name => "CycleFundamentalRMS";

        string IRTFunctionInfo.Name => Name;

        /// <summary>
        /// The input name and the cycle source name, indexes 0 and 1, fill the description.
        /// </summary>
        public string Description => string.Format(Resources.IDSDescriptionCycleFundamentalRMS, ParameterNames[0], ParameterNames[1]);
        /// <summary>
        /// The order must match ParameterNames; the Cycles source is expected as the second
        /// operand.
        /// </summary>
        public RTFunctionInputParameterType[] ParameterTypes => new[] {
            RTFunctionInputParameterType.SyncSamples,
            RTFunctionInputParameterType.Cycles,
            RTFunctionInputParameterType.Scalar,
        };

        public RTFunctionOutputParameterType ResultValueType => RTFunctionOutputParameterType.AsyncSamples;

        public string[] ParameterDescriptions => new[] {
            Resources.IDSParamInput,
            Resources.IDSParamCycleSource,
            Resources.IDSParamMinCycleFrequency
        };

        /// <summary>
        /// This equals ParameterNames.Length, so fewer or more than three operands are both
        /// rejected.
        /// </summary>
        public int MinimumParameterCount { get { return 3; } }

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
                // For example, two operands are formatted as (Name, 3, 2).
                string error = string.Format(err, Name, MinimumParameterCount, operands.Length);
                errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.Function, error);
            }
            else if (operands.Length > ParameterNames.Length)
            {
                string err = Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT_TOO_MUCH;
                // For example, four operands are formatted as (Name, 3, 4).
                string error = string.Format(err, Name, ParameterNames.Length, operands.Length);
                errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.Function, error);
            }
            else
            {
                for (int i = 0; i < operands.Length; i++)
                {
                    // All three positions are required, so a null operand is still passed to
                    // CheckParameter and not skipped.
                    if ((i + 1 <= MinimumParameterCount) || (operands[i] != null))
                    {
                        errorInfo = InputParameterHelper.CheckParameter(operands[i], ParameterTypes[i], ParameterNames[i], Name);
                        // The loop stops at the first failing operand, and errorInfo keeps only
                        // that error.
                        if (errorInfo != null)
                            break;
                    }
                }
            }

            if (errorInfo == null)
            {
                // This is reached only when errorInfo is still null after all the checks.
                result = new RTCycleFundamentalRMS(mf, channel, operands, this);
            }
            return result;
        }

        public string Category => Resources.IDSCategoryCycle;

        /// <summary>
        /// Only the lowercased cycle source name goes into the example, with ?. guarding a null
        /// resource.
        /// </summary>
        public string Example => string.Format(Resources.IDSExampleCycleFundamentalRMS, Name, ParameterNames[1]?.ToLower());
        public string[] ParameterNames => new[] {
            Resources.IDSParamNameInput1,
            Resources.IDSParamNameCycleDetectSignal,
            Resources.IDSParamNameMinCycleFrequency };
    }
}
