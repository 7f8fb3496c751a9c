/*
 * Defines the "Modulo" formula function and creates its runtime channel once the operands pass
 * validation. RTModuloFunctionInfo accepts two or three arguments: the input, the modulus and an
 * optional mode, each position with its own allowed input kinds. CreateRTFunction rejects a null
 * array or a wrong count, then checks each present operand in order. On success it hands the
 * operands to RTModuloFunction, whose only addition is the MOD operation code. A failure is
 * returned through the out ErrorInfo with a null result.
 */
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase.Functions;
using Perception.RTFormulaDatabase.ParseStackItems;
using Perception.FormulaDatabase.Support;


namespace Perception.RTFormulaDatabase.StandardFunctions
{
    #region RTModuloFunctionInfo

    public sealed class RTModuloFunctionInfo : IRTFunctionInfo
    {
        public static string Name
        {
            get { return "Modulo"; }
        }

        string IRTFunctionInfo.Name
        {
            get { return Name; }
        }

        public string Description
        {
            get { return string.Format(Properties.Resources.IDSDescriptionModulo, ParameterNames[0], ParameterNames[1]); }
        }

        /// <summary>
        /// Read by position, like ParameterNames. The input may be scalar, sync, async or CAN
        /// samples, the modulus only scalar or async samples, and the mode only a scalar. Narrowing
        /// a position here changes which formulas are rejected when the channel is created.
        /// </summary>
        public RTFunctionInputParameterType[] ParameterTypes
        {
            get
            {
                return new[]
                {
                    RTFunctionInputParameterType.Scalar |
                    RTFunctionInputParameterType.SyncSamples |
                    RTFunctionInputParameterType.AsyncSamples |
                    RTFunctionInputParameterType.CANSamples,
                    RTFunctionInputParameterType.Scalar |
                    RTFunctionInputParameterType.AsyncSamples ,
                    RTFunctionInputParameterType.Scalar
                };
            }
        }

        public RTFunctionOutputParameterType ResultValueType
        {
            get
            {
                return RTFunctionOutputParameterType.SyncSamples |
                       RTFunctionOutputParameterType.AsyncSamples |
                       RTFunctionOutputParameterType.Scalar;
            }
        }

        /// <summary>
        /// Three descriptions, matching the three parameter names, including the optional mode.
        /// </summary>
        public string[] ParameterDescriptions
        {
            get
            {
                return new[]
                {
                    Perception.RTFormulaDatabase.Properties.Resources.IDSParamInput,
                    Perception.RTFormulaDatabase.Properties.Resources.IDSParamModulo,
                    Perception.RTFormulaDatabase.Properties.Resources.IDSParamModuloMode
                };
            }
        }

        /// <summary>
        /// Two operands are required and three are allowed, so the third (the mode) is optional.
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
                // Walks the operands in order, and the first error ends the loop. For operands (a,
                // b, null), positions 0 and 1 are checked against their flags; position 2 is
                // skipped because 2 + 1 exceeds the minimum of 2.
                for (int i = 0; i < operands.Length; i++)
                {
                    // A null in the first two positions is not skipped; it goes to the checker and
                    // is reported there.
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

            // The operands are passed on as given, including a trailing null mode.
            if (errorInfo == null)
            {
                res = new RTModuloFunction(mf, channel, operands, this);
            }
            return res;
        }

        public string Category
        {
            get { return Perception.RTFormulaDatabase.Properties.Resources.IDSCategoryMath; }
        }

        public string Example
        {
            get { return string.Format(Perception.RTFormulaDatabase.Properties.Resources.IDSExampleModulo, Name); }
        }

        /// <summary>
        /// The count sets the maximum number of operands, and the order must match ParameterTypes
        /// and ParameterDescriptions.
        /// </summary>
        public string[] ParameterNames
        {
            get
            {
                return new[]
                {
                    Perception.RTFormulaDatabase.Properties.Resources.IDSParamNameInput1,
                    Perception.RTFormulaDatabase.Properties.Resources.IDSParamNameModulus,
                    Perception.RTFormulaDatabase.Properties.Resources.IDSParamNameModulusMode
                };
            }
        }
    }

    #endregion

    #region RTModuloFunction

    public class RTModuloFunction : RTFunctionBase
    {
        internal RTModuloFunction(IRTFormulaDBWrapper mf,
                                  RTFormulaChannel channel,
                                  RTParseStackItem[] operands,
                                  IRTFunctionInfo functionInfo)
            : base(mf, channel, operands, functionInfo)
        { }

        /// <summary>
        /// The base class is given MOD; this is all that sets this channel apart.
        /// </summary>
        protected override CtrlRTFormulaDBOperation Operation
        {
            get { return CtrlRTFormulaDBOperation.MOD; }
        }
    }

    #endregion RTModuloFunction
}
