/*
 * Describes the formula function registered as "StartStopTriggerOnBooleanChange", which takes an
 * asynchronous boolean followed by a scalar and yields VoidAsync.
 * RTStartStopTriggerOnBooleanChangeFunctionInfo publishes name, help texts and kinds through
 * IRTFunctionInfo. CreateRTFunction uses those same properties to validate the operand array. It
 * then creates an RTStartStopTriggerOnBooleanChangeFunction, or returns null with an ErrorInfo.
 * The runtime class forwards to RTFunctionBase and supplies the
 * OpFnStartStopTriggerOnBooleanChange code.
 */
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase.Functions;
using Perception.RTFormulaDatabase.ParseStackItems;
using Perception.FormulaDatabase.Support;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
    #region RT StartStopTriggerOnBooleanChange Function Information
    public sealed class RTStartStopTriggerOnBooleanChangeFunctionInfo : IRTFunctionInfo
    {
        public static string Name
        {
            get { return "StartStopTriggerOnBooleanChange"; }
        }

        /// <summary>
        /// Forwards to the static Name so interface callers, error messages and Example share one
        /// string.
        /// </summary>
        string IRTFunctionInfo.Name
        {
            get
            {
                return Name;
            }
        }

        public string Description
        {
            get
            {
                // Both parameter names are passed as format arguments in position order.
                return string.Format(Properties.Resources.IDSDescriptionStartStopTriggerOnBooleanChange, 
                                                ParameterNames[0], ParameterNames[1]);
            }
        }

        public RTFunctionInputParameterType[] ParameterTypes
        {
            get
            {
                // Each position admits a single kind: only AsyncBool at position 0 (no synchronous
                // boolean) and only Scalar at position 1. CreateRTFunction checks operand i
                // against entry i.
                return new RTFunctionInputParameterType[]{
                    RTFunctionInputParameterType.AsyncBool, RTFunctionInputParameterType.Scalar};

            }
        }

        public RTFunctionOutputParameterType ResultValueType
        {
            get
            {
                // The result kind is VoidAsync rather than a value kind.
                return RTFunctionOutputParameterType.VoidAsync;
            }
        }

        public string[] ParameterNames
        {
            get
            {
                // Length 2 is the maximum operand count; together with a minimum of 2, exactly two
                // operands are required.
                return new string[]{Properties.Resources.IDSParamNameInput1, 
                    Properties.Resources.IDSParamNameInput2};
            }
        }

        public string[] ParameterDescriptions
        {
            get
            {
                // Each slot has its own description resource, matched by position to
                // ParameterNames.
                return new string[] { Properties.Resources.IDSParamStartStopTriggerOnBooleanChangeInput1, 
                    Properties.Resources.IDSParamStartStopTriggerOnBooleanChangeInput2};
            }
        }

        public int MinimumParameterCount
        {
            get { return 2; }
        }

        /// <summary>
        /// Runs the count checks, then the per-operand kind checks, and keeps only the first
        /// failure. Example: three operands give the too-many message with the name, 2 and 3. Only
        /// a null errorInfo yields a new runtime function; otherwise null is returned.
        /// </summary>
        public RTFDBChannelBase CreateRTFunction(Perception.ILO.Engine.IRTFormulaDBWrapper mf, RTFormulaChannel channel,
                                          int lineNr, string name, RTParseStackItem[] operands, out ErrorInfo errorInfo)
        {
            RTFDBChannelBase result = null;
            errorInfo = null;
            if (operands == null)
            {
                string error = Properties.Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT;
                // A null array is reported as 2 required and 0 given.
                string line = string.Format(error, Name, 2, 0);
                errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.InvalidFunctionCall, line);
            }
            else if (operands.Length < MinimumParameterCount)
            {
                string error = Properties.Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT;
                string line = string.Format(error, Name, MinimumParameterCount, operands.Length);
                errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.InvalidFunctionCall, line);
            }
            else if (operands.Length > ParameterNames.Length)
            {
                string error = Properties.Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT_TOO_MUCH;
                string line = string.Format(error, Name, ParameterNames.Length, operands.Length);
                errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.InvalidFunctionCall, line);
            }
            else
            {
                for (int i = 0; i < operands.Length; i++)
                {
                    // No operand lies beyond the minimum of 2 within the maximum of 2, so both are
                    // always checked.
                    if (i + 1 > this.MinimumParameterCount && operands[i] == null)
                        continue;

                    // A synchronous boolean in the first position is checked against a mask that
                    // holds only AsyncBool.
                    errorInfo = InputParameterHelper.CheckParameter(operands[i],
                                                ParameterTypes[i], ParameterNames[i], Name);
                    // Stops at the first rejected operand.
                    if (errorInfo != null)
                        break;
                }
            }

            if (errorInfo == null)
            {
                // Created only when every operand passed its check.
                result = new RTStartStopTriggerOnBooleanChangeFunction(mf, channel, operands, this);
            }
            return result;
        }

        public string Category
        {
            get { return Properties.Resources.IDSCategoryBoolean; }
        }

        public string Example
        {
            get
            {
                // Fills the example resource text with the function name.
                return string.Format(Properties.Resources.IDSExampleStartStopTriggerOnBooleanChange, Name); ;
            }
        }

    }
    #endregion

    #region RT StartStopTriggerOnBooleanChange Function
    
    public class RTStartStopTriggerOnBooleanChangeFunction : RTFunctionBase
    {
        /// <summary>
        /// Internal constructor; all arguments pass unchanged to RTFunctionBase.
        /// </summary>
        internal RTStartStopTriggerOnBooleanChangeFunction(Perception.ILO.Engine.IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands,
                              IRTFunctionInfo functionInfo)
            :base(mf, channel, operands,functionInfo)
        {
        }

        /// <summary>
        /// Supplies OpFnStartStopTriggerOnBooleanChange, the only behaviour this class adds.
        /// </summary>
        protected override CtrlRTFormulaDBOperation Operation
        {
            get { return CtrlRTFormulaDBOperation.OpFnStartStopTriggerOnBooleanChange; }
        }
    }

    #endregion
}
