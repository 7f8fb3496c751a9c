/*
 * Defines the two-argument "Min" formula function and builds its runtime channel.
 * RTMinFunctionInfo supplies the name, the localized texts, the accepted argument kinds and the
 * result kinds. Its CreateRTFunction checks the parsed operands before constructing an
 * RTMinFunction. RTMinFunction adds only the MIN operation code and hands the wrapper, channel,
 * operands and this info object to RTFunctionBase. A failure comes back through the out ErrorInfo
 * with a null channel, not as an exception, so callers must test errorInfo.
 */
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase.Functions;
using Perception.RTFormulaDatabase.ParseStackItems;
using Perception.FormulaDatabase.Support;


namespace Perception.RTFormulaDatabase.StandardFunctions
{
    #region RTMinFunctionInfo

    public sealed class RTMinFunctionInfo : IRTFunctionInfo
    {
        /// <summary>
        /// Static, so the name can be read without an instance; the explicit interface member below
        /// forwards to it, and the error messages and the example text use it too.
        /// </summary>
        public static string Name
        {
            get { return "Min"; }
        }

        string IRTFunctionInfo.Name
        {
            get { return Name; }
        }

        public string Description
        {
            // The two localized parameter names fill the description template in order, first then
            // second.
            get { return string.Format(Properties.Resources.IDSDescriptionMin, ParameterNames[0], ParameterNames[1]); }
        }

        /// <summary>
        /// Holds one flag set per argument position, read in step with ParameterNames. Both
        /// positions accept a scalar or sync, async or CAN samples, and a new array is built on
        /// every read.
        /// </summary>
        public RTFunctionInputParameterType[] ParameterTypes
        {
            get
            {
                return new RTFunctionInputParameterType[]
                {
                    RTFunctionInputParameterType.Scalar |
                    RTFunctionInputParameterType.SyncSamples |
                    RTFunctionInputParameterType.AsyncSamples |
                    RTFunctionInputParameterType.CANSamples ,
                    RTFunctionInputParameterType.Scalar |
                    RTFunctionInputParameterType.SyncSamples |
                    RTFunctionInputParameterType.AsyncSamples |
                    RTFunctionInputParameterType.CANSamples
                };
            }
        }

        /// <summary>
        /// The result kinds are sync samples, async samples or scalar; CAN is not among them.
        /// </summary>
        public RTFunctionOutputParameterType ResultValueType
        {
            get
            {
                return RTFunctionOutputParameterType.SyncSamples |
                       RTFunctionOutputParameterType.AsyncSamples |
                       RTFunctionOutputParameterType.Scalar;
            }
        }

        public string[] ParameterDescriptions
        {
            get
            {
                return new[]
                {
                    Perception.RTFormulaDatabase.Properties.Resources.IDSParamFirstInput,
                    Perception.RTFormulaDatabase.Properties.Resources.IDSParamSecondInput
                };
            }
        }

        /// <summary>
        /// Equals the length of ParameterNames, so only exactly two operands get past the count
        /// checks.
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

            // A null operand array is reported as zero arguments given against the two required.
            if (operands == null)
            {
                string tmpls = RTFormulaDatabase.Properties.Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT;
                string msg_err = string.Format(tmpls, Name, 2, 0);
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
                // Operands are checked in position order against the matching type flags and name,
                // and the first failure ends the loop and becomes the returned error. The count
                // checks above keep operands.Length at or below ParameterNames.Length, so
                // ParameterTypes[i] stays in range.
                for (int i = 0; i < operands.Length; i++)
                {
                    // Only positions past the required count may be null and skipped; a null in
                    // either of the first two positions goes to the checker.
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

            // The channel is built only when every check passed; otherwise res stays null.
            if (errorInfo == null)
            {
                res = new RTMinFunction(mf, channel, operands, this);
            }
            return res;
        }

        public string Category
        {
            get { return Perception.RTFormulaDatabase.Properties.Resources.IDSCategoryMath; }
        }

        public string Example
        {
            get { return string.Format(Perception.RTFormulaDatabase.Properties.Resources.IDSExampleMin, Name); }
        }

        /// <summary>
        /// These localized names are rebuilt on each read, and their count sets the maximum number
        /// of operands.
        /// </summary>
        public string[] ParameterNames
        {
            get
            {
                return new[]
                {
                    Perception.RTFormulaDatabase.Properties.Resources.IDSParamNameInput1,
                    Perception.RTFormulaDatabase.Properties.Resources.IDSParamNameInput2
                };
            }
        }
    }

    #endregion

    #region RTMinFunction

    public class RTMinFunction : RTFunctionBase
    {
        internal RTMinFunction(IRTFormulaDBWrapper mf,
                               RTFormulaChannel channel,
                               RTParseStackItem[] operands,
                               IRTFunctionInfo functionInfo)
            : base(mf, channel, operands, functionInfo)
        { }

        /// <summary>
        /// This code is all that sets this channel apart from other RTFunctionBase channels.
        /// </summary>
        protected override CtrlRTFormulaDBOperation Operation
        {
            get { return CtrlRTFormulaDBOperation.MIN; }
        }
    }

    #endregion RTMinFunction
}
