/*
 * Describes the CycleFrequency function, which takes exactly one Cycles operand, such as a
 * CycleEvent result, and yields asynchronous samples. CreateRTFunction checks the operand count
 * against MinimumParameterCount and ParameterNames.Length, both of which are one. It then
 * validates the operand with InputParameterHelper and builds an RTCycleFrequency only if no error
 * was recorded. The remaining properties supply the localized texts.
 */
using System;
using Perception.FormulaDatabase.Support;
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase.Functions;
using Perception.RTFormulaDatabase.ParseStackItems;
using Perception.RTFormulaDatabase.Properties;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
    public sealed class RTCycleFrequencyInfo : IRTFunctionInfo
    {
        public static string Name => "CycleFrequency";

        string IRTFunctionInfo.Name => Name; 

        public string Description => string.Format(Resources.IDSDescriptionCycleFrequency, ParameterNames[0]);
        /// <summary>
        /// There is one entry for each ParameterNames entry, because CheckParameter indexes both
        /// arrays by the same position.
        /// </summary>
        public RTFunctionInputParameterType[] ParameterTypes => new[] {
            RTFunctionInputParameterType.Cycles,
        };

        public RTFunctionOutputParameterType ResultValueType => RTFunctionOutputParameterType.AsyncSamples;

        public string[] ParameterDescriptions => new[] {
            Resources.IDSParamCycleSourceInput
        };

        /// <summary>
        /// This equals ParameterNames.Length, so exactly one operand is accepted.
        /// </summary>
        public int MinimumParameterCount => 1;

        public RTFDBChannelBase CreateRTFunction(IRTFormulaDBWrapper mf,
                                                 RTFormulaChannel channel,
                                                 int lineNr,
                                                 string name,
                                                 RTParseStackItem[] operands,
                                                 out ErrorInfo errorInfo)
        {
            RTFDBChannelBase result = null;
            errorInfo = null;

            // A null array is reported as zero supplied operands, formatted as (Name, 1, 0).
            if (operands == null)
            {
                string err = Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT;
                string error = string.Format(err, Name, MinimumParameterCount, 0);
                errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.Function, error);
            }
            else if (operands.Length < MinimumParameterCount)
            {
                string err = Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT;
                string error = string.Format(err, Name, MinimumParameterCount, operands.Length);
                errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.Function, error);
            }
            else if (operands.Length > ParameterNames.Length)
            {
                // For example, two operands produce the message with (Name, 1, 2).
                string err = Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT_TOO_MUCH;
                string error = string.Format(err, Name, ParameterNames.Length, operands.Length);
                errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.Function, error);
            }
            else
            {
                for (int i = 0; i < operands.Length; i++)
                {
                    // With one allowed operand the loop visits only index 0, and that index is
                    // always checked because it is required.
                    if ((i + 1 <= MinimumParameterCount) || (operands[i] != null))
                    {
                        errorInfo = InputParameterHelper.CheckParameter(operands[i], ParameterTypes[i], ParameterNames[i], Name);
                        if (errorInfo != null)
                            break;
                    }
                }
            }

            // On any error the result stays null and errorInfo carries the message.
            if (errorInfo == null)
            {
                result = new RTCycleFrequency(mf, channel, operands, this);
            }
            return result;
        }

        public string Category => Resources.IDSCategoryCycle;

        /// <summary>
        /// The ?. operator keeps a null resource name from throwing.
        /// </summary>
        public string Example => string.Format(Resources.IDSExampleCycleFrequency, Name, ParameterNames[0]?.ToLower());
        public string[] ParameterNames => new[] {
            Resources.IDSParamNameCycleDetectSignal };
    }
}
