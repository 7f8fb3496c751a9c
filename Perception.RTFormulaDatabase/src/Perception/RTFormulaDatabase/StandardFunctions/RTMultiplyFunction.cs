/*
 * Checks a two-operand multiplication call and, if it passes, creates a channel that names the
 * engine's MULT operation for RTFunctionBase. CreateRTFunction rejects a null array, then fewer
 * than two operands, then more than two, and only after that type-checks each operand in position
 * order through InputParameterHelper.CheckParameter. The first failing check ends validation,
 * leaving its error in errorInfo and returning null. The metadata properties build new arrays on
 * every read, and ParameterTypes, ParameterNames and ParameterDescriptions must keep matching
 * positions.
 */
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase.Functions;
using Perception.RTFormulaDatabase.ParseStackItems;
using Perception.FormulaDatabase.Support;


namespace Perception.RTFormulaDatabase.StandardFunctions
{
    #region RTMultiplyFunctionInfo

    /// <summary>
    /// Describes the two-argument "Multiply" function and builds the matching engine operation.
    /// </summary>
    public sealed class RTMultiplyFunctionInfo : IRTFunctionInfo
    {
        /// <summary>
        /// Static, so the name can be read without an instance; the explicit interface member
        /// forwards to it, so both return the same text.
        /// </summary>
        public static string Name
        {
            get { return "Multiply"; }
        }

        string IRTFunctionInfo.Name
        {
            get { return Name; }
        }

        public string Description
        {
            // Only the first two names are formatted into the description, so both must exist.
            get { return string.Format(Properties.Resources.IDSDescriptionMultiply, ParameterNames[0], ParameterNames[1]); }
        }

        public RTFunctionInputParameterType[] ParameterTypes
        {
            get
            {
                // Both factors accept the same input kinds, so swapping the arguments does not
                // change validation.
                return new[]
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

        public RTFunctionOutputParameterType ResultValueType
        {
            get
            {
                // The output kinds are sync samples, async samples or a scalar; CANSamples appears
                // among the inputs but not here.
                return RTFunctionOutputParameterType.SyncSamples |
                       RTFunctionOutputParameterType.AsyncSamples |
                       RTFunctionOutputParameterType.Scalar;
            }
        }

        public string[] ParameterNames
        {
            get
            {
                // Two names set the upper argument limit, so a third operand fails the too-many
                // check, which formats Name, 2 and 3.
                return new[]
                {
                    Perception.RTFormulaDatabase.Properties.Resources.IDSParamNameMultiplicand,
                    Perception.RTFormulaDatabase.Properties.Resources.IDSParamNameMultiplier
                };
            }
        }

        public string[] ParameterDescriptions
        {
            get
            {
                // Same length and order as ParameterNames, so the multiplier's description stays
                // at index 1.
                return new[]
                {
                    Perception.RTFormulaDatabase.Properties.Resources.IDSParamMultiplicand,
                    Perception.RTFormulaDatabase.Properties.Resources.IDSParamMultiplier
                };
            }
        }

        public int MinimumParameterCount
        {
            // Equals ParameterNames.Length, so only a call with exactly two operands reaches the
            // type checks.
            get { return 2; }
        }

        /// <summary>
        /// Returns null and sets errorInfo when the arguments are rejected; otherwise it returns a
        /// multiply channel and leaves errorInfo null.
        /// </summary>
        public RTFDBChannelBase CreateRTFunction(IRTFormulaDBWrapper mf,
                                                 RTFormulaChannel channel,
                                                 int lineNr,
                                                 string name,
                                                 RTParseStackItem[] operands,
                                                 out ErrorInfo errorInfo)
        {
            RTFDBChannelBase res = null;
            // Set first because an out parameter must be assigned on every path, and the final
            // test treats null as success.
            errorInfo = null;

            // Checked before the length tests, which would throw on a null array.
            if (operands == null)
            {
                string tmpls = RTFormulaDatabase.Properties.Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT;
                // A null operand array is reported as zero arguments given against two expected.
                string msg_err = string.Format(tmpls, Name, 2, 0);
                errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.FunctionInvalidParameterCount, msg_err);
            }
            else if (operands.Length < MinimumParameterCount)
            {
                string tmpls = RTFormulaDatabase.Properties.Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT;
                // One operand formats Name, 2 and 1; an empty array formats Name, 2 and 0, the
                // same as the null case.
                string msg_err = string.Format(tmpls, Name, MinimumParameterCount, operands.Length);
                errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.FunctionInvalidParameterCount, msg_err);
            }
            else if (operands.Length > ParameterNames.Length)
            {
                // Uses a separate template from the too-few case, so excess arguments can get
                // their own message.
                string tmpls = RTFormulaDatabase.Properties.Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT_TOO_MUCH;
                string msg_err = string.Format(tmpls, Name, ParameterNames.Length, operands.Length);
                errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.FunctionInvalidParameterCount, msg_err);
            }
            else
            {
                // The index i selects the type and name for each operand: operand 0 is checked as
                // the multiplicand and operand 1 as the multiplier.
                for (int i = 0; i < operands.Length; i++)
                {
                    // With exactly two arguments allowed and both required, every operand goes
                    // through CheckParameter.
                    if (i + 1 > MinimumParameterCount && operands[i] == null)
                    {
                        continue;
                    } errorInfo = InputParameterHelper.CheckParameter(operands[i], ParameterTypes[i], ParameterNames[i], Name);
                    // Stopping at the first error keeps it; otherwise a later successful check
                    // would reset errorInfo to null and let the channel be built.
                    if (errorInfo != null)
                    {
                        break;
                    }
                }
            }

            // A channel is created only when every operand passed; after any error the method
            // returns null.
            if (errorInfo == null)
            {
                // The channel receives the same operand array that was validated, together with
                // this info object.
                res = new RTMultiplyFunction(mf, channel, operands, this);
            }
            return res;
        }

        public string Category
        {
            // Listed in the math category, like Min, Minus and Modulo.
            get { return Perception.RTFormulaDatabase.Properties.Resources.IDSCategoryMath; }
        }

        public string Example
        {
            // The example template receives only the function name.
            get { return string.Format(Perception.RTFormulaDatabase.Properties.Resources.IDSExampleMultiply, Name); }
        }
    }

    #endregion

    #region RTMultiplyFunction

    /// <summary>
    /// Selects the engine's MULT operation; the base class handles operands and the channel.
    /// </summary>
    public class RTMultiplyFunction : RTFunctionBase
    {
        /// <summary>
        /// Internal, so code outside this assembly cannot call this constructor directly and goes
        /// through CreateRTFunction, which validates first.
        /// </summary>
        internal RTMultiplyFunction(IRTFormulaDBWrapper mf,
                                    RTFormulaChannel channel,
                                    RTParseStackItem[] operands,
                                    IRTFunctionInfo functionInfo)
            : base(mf, channel, operands, functionInfo)
        { }

        protected override CtrlRTFormulaDBOperation Operation
        {
            // MULT is the only behaviour this class adds to RTFunctionBase.
            get { return CtrlRTFormulaDBOperation.MULT; }
        }
    }

    #endregion RTMultiplyFunction
}
