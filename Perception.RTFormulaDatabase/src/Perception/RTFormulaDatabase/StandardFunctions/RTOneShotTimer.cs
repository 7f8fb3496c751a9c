/*
 * Defines the "OneShotTimer" formula function, which takes a start event and a period and produces
 * a synchronous boolean result. RTOneShotTimerInfo supplies the texts and argument kinds and
 * validates the operands. RTOneShotTimer adds only the ONESHOTTIMER operation code to
 * RTFunctionBase. CreateRTFunction checks the operand count, then checks both operands in order,
 * and builds the channel only if nothing failed. Otherwise it returns null with the error in the
 * out parameter.
 */
using System;
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase.Functions;
using Perception.RTFormulaDatabase.ParseStackItems;
using Perception.FormulaDatabase.Support;


namespace Perception.RTFormulaDatabase.StandardFunctions
{
    #region RTOneShotTimerInfo

    public sealed class RTOneShotTimerInfo : IRTFunctionInfo
    {
        public static string Name
        {
            get { return "OneShotTimer"; }
        }

        string IRTFunctionInfo.Name
        {
            get { return Name; }
        }

        /// <summary>
        /// The template receives four values in this order: the two parameter names, a line break
        /// from Environment.NewLine, and the function name.
        /// </summary>
        public string Description
        {
            get
            {
                return string.Format(Properties.Resources.IDSDescriptionOneShotTimer, ParameterNames[0],
                    ParameterNames[1], Environment.NewLine, Name);
            }
        }

        /// <summary>
        /// The start event may be a scalar or a synchronous boolean; the period must be a scalar.
        /// </summary>
        public RTFunctionInputParameterType[] ParameterTypes
        {
            get
            {
                return new[]
                {
                    RTFunctionInputParameterType.Scalar | RTFunctionInputParameterType.SyncBool,
                    RTFunctionInputParameterType.Scalar,
                };
            }
        }

        /// <summary>
        /// The only result kind is a synchronous boolean, unlike the math functions, which allow
        /// several result kinds.
        /// </summary>
        public RTFunctionOutputParameterType ResultValueType
        {
            get
            {
                return RTFunctionOutputParameterType.SyncBool;
            }
        }

        public string[] ParameterDescriptions
        {
            get
            {
                return new[]
                {
                    Perception.RTFormulaDatabase.Properties.Resources.IDSParamOneShotTimerStartEvent,
                    Perception.RTFormulaDatabase.Properties.Resources.IDSParamOneShotTimerPeriod,
                };
            }
        }

        /// <summary>
        /// Two operands are required and two parameter names are listed, so the operand count must
        /// be exactly two.
        /// </summary>
        public int MinimumParameterCount
        {
            get { return 2; }
        }

        public RTFDBChannelBase CreateRTFunction(IRTFormulaDBWrapper mf,
                                                 RTFormulaChannel channel,
                                                 int lineNr,
                                                 string name,
                                                 RTParseStackItem[] operands,
                                                 out ErrorInfo errorInfo)
        {
            RTFDBChannelBase res = null;
            errorInfo = null;

            // A null operand array is reported as an argument-count error with zero arguments
            // given.
            if (operands == null)
            {
                string tmpls = RTFormulaDatabase.Properties.Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT;
                string msg_err = string.Format(tmpls, Name, 1, 0);
                errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.FunctionInvalidParameterCount, msg_err);
            }
            else if (operands.Length < MinimumParameterCount)
            {
                string tmpls = RTFormulaDatabase.Properties.Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT;
                string msg_err = string.Format(tmpls, Name, MinimumParameterCount, operands.Length);
                errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.FunctionInvalidParameterCount, msg_err);
            }
            else if (operands.Length > ParameterNames.Length)
            {
                string tmpls = RTFormulaDatabase.Properties.Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT_TOO_MUCH;
                string msg_err = string.Format(tmpls, Name, ParameterNames.Length, operands.Length);
                errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.FunctionInvalidParameterCount, msg_err);
            }
            else
            {
                // Both positions fall within the required count, so neither is skipped when null.
                // Each one is checked, and the first failure is kept.
                for (int i = 0; i < operands.Length; i++)
                {
                    if (i + 1 > MinimumParameterCount && operands[i] == null)
                    {
                        continue;
                    } errorInfo = InputParameterHelper.CheckParameter(operands[i], ParameterTypes[i], ParameterNames[i], Name);
                    if (errorInfo != null)
                    {
                        break;
                    }
                }
            }

            // The timer channel is built only after every check has passed; otherwise the method
            // returns null.
            if (errorInfo == null)
            {
                res = new RTOneShotTimer(mf, channel, operands, this);
            }
            return res;
        }

        public string Category
        {
            get { return Perception.RTFormulaDatabase.Properties.Resources.IDSCategoryBoolean; }
        }

        public string Example
        {
            // The example template receives the function name and a line break.
            get { return string.Format(Perception.RTFormulaDatabase.Properties.Resources.IDSExampleOneShotTimer, Name, Environment.NewLine); }
        }

        public string[] ParameterNames
        {
            get
            {
                return new[]
                {
                    Perception.RTFormulaDatabase.Properties.Resources.IDSParamNameOneShotTimerStartEvent,
                    Perception.RTFormulaDatabase.Properties.Resources.IDSParamNameOneShotTimerPeriod,
                };
            }
        }
    }

    #endregion

    #region RTOneShotTimer

    public class RTOneShotTimer : RTFunctionBase
    {
        internal RTOneShotTimer(IRTFormulaDBWrapper mf,
                                RTFormulaChannel channel,
                                RTParseStackItem[] operands,
                                IRTFunctionInfo functionInfo)
            : base(mf, channel, operands, functionInfo)
        { }

        /// <summary>
        /// The base class is given ONESHOTTIMER; this is all that sets this channel apart.
        /// </summary>
        protected override CtrlRTFormulaDBOperation Operation
        {
            get { return CtrlRTFormulaDBOperation.ONESHOTTIMER; }
        }
    }

    #endregion RTOneShotTimer
}
