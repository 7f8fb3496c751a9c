/*
 * Describes the CycleEvent formula function and builds its channel: the properties give the name,
 * the localized texts, a parameter type for each position and a Cycles result, and
 * CreateRTFunction checks the operand count and each operand before it constructs an RTCycleEvent.
 * The Cycles result matches the Cycles input slot of the CycleFrequency, CycleFundamentalRMS,
 * CycleFundamentalPhase and CycleHarmonicPhase descriptors, so its output can feed them. Only the
 * first operand is required; the other four are optional.
 */
using System;
using Perception.FormulaDatabase.Support;
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase.Functions;
using Perception.RTFormulaDatabase.ParseStackItems;
using Perception.RTFormulaDatabase.Properties;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
    public sealed class RTCycleEventInfo : IRTFunctionInfo
    {
        public static string Name => "CycleEvent";

        string IRTFunctionInfo.Name => Name; 

        /// <summary>
        /// ParameterNames[1] to [3] fill the format slots after the newline, so the name array must
        /// keep at least four entries.
        /// </summary>
        public string Description => string.Format(Resources.IDSDescriptionCycleEvent, Environment.NewLine, ParameterNames[1], ParameterNames[2], ParameterNames[3]);
        /// <summary>
        /// CreateRTFunction indexes this by operand position for up to ParameterNames.Length
        /// operands, so it must stay at least as long as ParameterNames.
        /// </summary>
        public RTFunctionInputParameterType[] ParameterTypes => new[] {
            RTFunctionInputParameterType.SyncEventInput,
            RTFunctionInputParameterType.Scalar,
            RTFunctionInputParameterType.Scalar,
            RTFunctionInputParameterType.Scalar,
            RTFunctionInputParameterType.Scalar,
        };

        public RTFunctionOutputParameterType ResultValueType => RTFunctionOutputParameterType.Cycles;

        public string[] ParameterDescriptions => new[] {
            Resources.IDSParamEventBitInput,
            Resources.IDSParamCycleDetectNumberOfCycles,
            Resources.IDSParamCycleDetectHoldOff,
            Resources.IDSParamDirection,
            Resources.IDSParamTimeout
        };

        /// <summary>
        /// Only the event input is mandatory; positions two to five may be left out or passed as
        /// null.
        /// </summary>
        public int MinimumParameterCount { get { return 1; } }

        public RTFDBChannelBase CreateRTFunction(IRTFormulaDBWrapper mf,
                                                 RTFormulaChannel channel,
                                                 int lineNr,
                                                 string name,
                                                 RTParseStackItem[] operands,
                                                 out ErrorInfo errorInfo)
        {
            RTFDBChannelBase result = null;
            errorInfo = null;

            // A missing array is reported as zero supplied operands.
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
                // The upper bound comes from ParameterNames, so six operands produce the message
                // with (Name, 5, 6).
                string err = Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT_TOO_MUCH;
                string error = string.Format(err, Name, ParameterNames.Length, operands.Length);
                errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.Function, error);
            }
            else
            {
                for (int i = 0; i < operands.Length; i++)
                {
                    // Required positions are checked even when null, so a null first operand still
                    // fails. An optional null is skipped, for example operands[3] in a
                    // four-operand call.
                    if ((i + 1 <= MinimumParameterCount) || (operands[i] != null))
                    {
                        errorInfo = InputParameterHelper.CheckParameter(operands[i], ParameterTypes[i], ParameterNames[i], Name);
                        if (errorInfo != null)
                            break;
                    }
                }
            }

            if (errorInfo == null)
            {
                // This runs only when no check set errorInfo; otherwise the method returns null
                // and the caller must read errorInfo.
                result = new RTCycleEvent(mf, channel, operands, this);
            }
            return result;
        }

        public string Category => Resources.IDSCategoryCycle;

        public string Example => string.Format(Resources.IDSExampleCycleEvent, Name);
        /// <summary>
        /// Each access builds a new array, and its order must match ParameterTypes and
        /// ParameterDescriptions position by position.
        /// </summary>
        public string[] ParameterNames => new[] {
            Resources.IDSParamNameInput1,
            Resources.IDSParamNameNumberOfCycles,
            Resources.IDSParamNameHoldOffTime,
            Resources.IDSParamNameDirection,
            Resources.IDSParamNameTimeout };
    }
}
