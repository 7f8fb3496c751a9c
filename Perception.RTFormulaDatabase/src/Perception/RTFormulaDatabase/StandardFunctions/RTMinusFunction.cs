/*
 * Checks the arguments of a one-operand formula call and, if they pass, creates a channel that
 * only names the engine's MINUS operation for RTFunctionBase. CreateRTFunction tests the operand
 * array in a fixed order: null, too few, too many, and then the type of each operand through
 * InputParameterHelper.CheckParameter. The first failure sets errorInfo and skips the remaining
 * checks, so each call reports at most one error. The metadata properties build a new array on
 * every read, so a caller that changes one cannot affect later reads.
 */
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase.Functions;
using Perception.RTFormulaDatabase.ParseStackItems;
using Perception.FormulaDatabase.Support;


namespace Perception.RTFormulaDatabase.StandardFunctions
{
    #region RTMinusFunctionInfo

    /// <summary>
    /// Describes the one-argument "Minus" function, which negates its input, and builds the
    /// matching engine operation.
    /// </summary>
    public sealed class RTMinusFunctionInfo : IRTFunctionInfo
    {
        /// <summary>
        /// Static, so the name can be read without an instance; the explicit interface member below
        /// forwards to it, so both return the same text.
        /// </summary>
        public static string Name
        {
            get { return "Minus"; }
        }

        string IRTFunctionInfo.Name
        {
            get { return Name; }
        }

        public string Description
        {
            // Only the first parameter name is formatted in, and index 0 is the only valid index
            // into the single-entry ParameterNames.
            get { return string.Format(Properties.Resources.IDSDescriptionMinus, ParameterNames[0]); }
        }

        public RTFunctionInputParameterType[] ParameterTypes
        {
            get
            {
                // This single entry lines up with the single parameter name, and CreateRTFunction
                // reads both at the same index.
                return new[]
                {
                    RTFunctionInputParameterType.Scalar |
                    RTFunctionInputParameterType.SyncSamples |
                    RTFunctionInputParameterType.AsyncSamples |
                    RTFunctionInputParameterType.CANSamples
                };
            }
        }

        public RTFunctionOutputParameterType ResultValueType
        {
            get
            {
                // Sync samples, async samples or a scalar may result; CANSamples is accepted as an
                // input kind but is not listed as an output.
                return RTFunctionOutputParameterType.SyncSamples |
                       RTFunctionOutputParameterType.AsyncSamples |
                       RTFunctionOutputParameterType.Scalar;
            }
        }

        public string[] ParameterNames
        {
            // The length of this array is the upper argument limit, so a call with two operands
            // fails the too-many check.
            get { return new[] { Perception.RTFormulaDatabase.Properties.Resources.IDSParamNameInput1 }; }
        }

        public string[] ParameterDescriptions
        {
            // Kept the same length as ParameterNames, so each description pairs with the name at
            // the same position.
            get
            {
                return new[]
                {
                    Perception.RTFormulaDatabase.Properties.Resources.IDSParamInput,
                };
            }
        }

        public int MinimumParameterCount
        {
            // Equals ParameterNames.Length, so exactly one operand is accepted: zero operands give
            // the too-few error, and two or more give the too-many error.
            get { return 1; }
        }

        /// <summary>
        /// Returns null and sets errorInfo when the arguments are rejected; otherwise it returns a
        /// negation channel and leaves errorInfo null.
        /// </summary>
        public RTFDBChannelBase CreateRTFunction(IRTFormulaDBWrapper mf,
                                                 RTFormulaChannel channel,
                                                 int lineNr,
                                                 string name,
                                                 RTParseStackItem[] operands,
                                                 out ErrorInfo errorInfo)
        {
            RTFDBChannelBase res = null;
            errorInfo = null;

            // The null test must come first, because every later branch reads operands.Length.
            if (operands == null)
            {
                string tmpls = RTFormulaDatabase.Properties.Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT;
                // A null operand array is reported as zero arguments given against one expected.
                string msg_err = string.Format(tmpls, Name, 1, 0);
                errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.FunctionInvalidParameterCount, msg_err);
            }
            else if (operands.Length < MinimumParameterCount)
            {
                string tmpls = RTFormulaDatabase.Properties.Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT;
                // For an empty array this formats Name, 1 and 0, the same figures as the null
                // case.
                string msg_err = string.Format(tmpls, Name, MinimumParameterCount, operands.Length);
                errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.FunctionInvalidParameterCount, msg_err);
            }
            else if (operands.Length > ParameterNames.Length)
            {
                // Uses a separate template from the too-few case; for two operands it formats
                // Name, 1 and 2.
                string tmpls = RTFormulaDatabase.Properties.Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT_TOO_MUCH;
                string msg_err = string.Format(tmpls, Name, ParameterNames.Length, operands.Length);
                errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.FunctionInvalidParameterCount, msg_err);
            }
            else
            {
                // Reached only with exactly one operand, so the loop runs once with i = 0.
                for (int i = 0; i < operands.Length; i++)
                {
                    // With a minimum of one and a maximum of one, this skip never applies, so the
                    // only operand is always checked.
                    if (i + 1 > MinimumParameterCount && operands[i] == null)
                    {
                        continue;
                    } errorInfo = InputParameterHelper.CheckParameter(operands[i], ParameterTypes[i], ParameterNames[i], Name);
                    // Stopping at the first error keeps it in errorInfo; otherwise a later passing
                    // check would reset errorInfo to null.
                    if (errorInfo != null)
                    {
                        break;
                    }
                }
            }

            // errorInfo is null only if every check passed, so no channel is created for rejected
            // arguments.
            if (errorInfo == null)
            {
                res = new RTMinusFunction(mf, channel, operands, this);
            }
            return res;
        }

        public string Category
        {
            get { return Perception.RTFormulaDatabase.Properties.Resources.IDSCategoryMath; }
        }

        public string Example
        {
            get { return string.Format(Perception.RTFormulaDatabase.Properties.Resources.IDSExampleMinus, Name); }
        }
    }

    #endregion

    #region RTMinusFunction

    /// <summary>
    /// Selects the engine's MINUS operation; the base class handles operands and the channel.
    /// </summary>
    public class RTMinusFunction : RTFunctionBase
    {
        /// <summary>
        /// Internal, so code outside this assembly cannot build the channel directly and must call
        /// CreateRTFunction, which validates first.
        /// </summary>
        internal RTMinusFunction(IRTFormulaDBWrapper mf,
                                 RTFormulaChannel channel,
                                 RTParseStackItem[] operands,
                                 IRTFunctionInfo functionInfo)
            : base(mf, channel, operands, functionInfo)
        { }

        protected override CtrlRTFormulaDBOperation Operation
        {
            // MINUS is the only thing this class adds to RTFunctionBase.
            get { return CtrlRTFormulaDBOperation.MINUS; }
        }
    }

    #endregion RTMinusFunction
}
