/*
 * Registers the CycleInterval function, which takes one required scalar interval period and an
 * optional scalar lead-in time and produces a Cycles result, the same type the other cycle
 * functions here take as their cycle source. RTCycleIntervalInfo validates the operands and, when
 * they pass, builds an RTCycleInterval, which only forwards them to RTFunctionBase and names
 * FDB_OT_CYCLE_INTERVAL.
 */
using System;
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase.ParseStackItems;
using Perception.RTFormulaDatabase.Functions;
using Perception.FormulaDatabase.Support;
using Perception.RTFormulaDatabase.Properties;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
    public sealed class RTCycleIntervalInfo : IRTFunctionInfo
    {
        #region Parameter and description handling

        public static string Name
        {
            get { return "CycleInterval"; }
        }
        string IRTFunctionInfo.Name
        {
            get { return RTCycleIntervalInfo.Name; }
        }

        public string Description
        {
            // Unlike the other cycle functions, the description is formatted with a line break and
            // the cycle-detect-signal name rather than with this function's own parameter names.
            get { return string.Format(Resources.IDSDescriptionCycleInterval, Environment.NewLine, Resources.IDSParamNameCycleDetectSignal); }
        }
        
        public RTFunctionInputParameterType[] ParameterTypes
        {
            get
            {
                return new RTFunctionInputParameterType[]
                           {
                               RTFunctionInputParameterType.Scalar,
                               RTFunctionInputParameterType.Scalar
                           };
            }
        }

        public RTFunctionOutputParameterType ResultValueType
        {
            get { return RTFunctionOutputParameterType.Cycles; }
        }

        public string[] ParameterDescriptions
        {
            get
            {
                return new string[] { Resources.IDSParamIntervalPeriod, Resources.IDSParamCycleIntervalLeadInTime };
            }
        }

        public int MinimumParameterCount
        {
            // Only the period is required; ParameterNames has two entries, so one or two operands
            // are accepted.
            get { return 1; }
        }

        #endregion

        public RTFDBChannelBase CreateRTFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, int lineNr, string name, RTParseStackItem[] operands, out ErrorInfo errorInfo)
        {
            RTFDBChannelBase rtFunction = null;
            errorInfo = null;
    
            if (operands == null)
            {
                String errString = Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT;
                string s = string.Format(errString, RTCycleIntervalInfo.Name, 1, 0);
                var error = new ErrorInfo(ErrorStatus.IDS_RESULT_ERRORS, ErrorType.IDS_ERR_SYNTAX, s);
                errorInfo = error;
            }
            else
            {
                // With a minimum of one, only an empty operand array reaches this branch, and it
                // is reported as 1 expected, 0 given.
                if (operands.Length < MinimumParameterCount)
                {
                    String errString = Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT;
                    string s = string.Format(errString, RTCycleIntervalInfo.Name, MinimumParameterCount, operands.Length);
                    var error = new ErrorInfo(ErrorStatus.IDS_RESULT_ERRORS, ErrorType.IDS_ERR_SYNTAX, s);
                    errorInfo = error;
                }
                else if (operands.Length > ParameterNames.Length)
                {
                    String errString = Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT_TOO_MUCH;
                    string s = string.Format(errString, RTCycleIntervalInfo.Name, ParameterNames.Length, operands.Length);
                    var error = new ErrorInfo(ErrorStatus.IDS_RESULT_ERRORS, ErrorType.IDS_ERR_SYNTAX, s);
                    errorInfo = error;
                }
                else
                {
                    for (int idx = 0; idx < operands.Length; idx++)
                    {
                        // Index 0 is always checked and index 1 only when non-null, so
                        // CycleInterval(p, null) passes with the lead-in unchecked, while
                        // CycleInterval(p, t) checks t as a scalar.
                        if (idx + 1 <= MinimumParameterCount || operands[idx] != null)
                        {
                            errorInfo = InputParameterHelper.CheckParameter(operands[idx],
                                                                                 ParameterTypes[idx],
                                                                                 ParameterNames[idx],
                                                                                 RTCycleIntervalInfo.Name);
                            if (errorInfo != null) break;
                        }
                    }
                }
                
                // Reached with errorInfo still null only when every checked operand passed;
                // otherwise the method returns null and the caller reads the error.
                if (errorInfo == null)
                {
                    rtFunction = new RTCycleInterval(mf, channel, operands, this);
                }
            }
    
            return rtFunction;
        }

        public string Category
        {
            get { return Resources.IDSCategoryCycle; }
        }

        public string Example
        {
            // The example is formatted with the function name alone.
            get { return string.Format(Resources.IDSExampleCycleInterval, Name); }
        }

        public string[] ParameterNames
        {
            get
            {
                // The order must match ParameterTypes and ParameterDescriptions, since the
                // validation loop indexes all three by the same operand position.
                return new string[] { Resources.IDSParamNameIntervalPeriod, Resources.IDSParamNameIntervalLeadInTime };
            }
        }
    }

    public class RTCycleInterval : RTFunctionBase
    {
        internal RTCycleInterval(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands, IRTFunctionInfo functionInfo) : base(mf, channel, operands, functionInfo)
        {
        }

        protected override CtrlRTFormulaDBOperation Operation
        {
            get { return CtrlRTFormulaDBOperation.FDB_OT_CYCLE_INTERVAL; }
        }
    }
}
