/*
 * Describes the formula function registered as "OutsideBand", which takes exactly three inputs and
 * yields a synchronous or asynchronous boolean. RTOutsideBandFunctionInfo publishes the name, help
 * texts and allowed kinds through IRTFunctionInfo. CreateRTFunction validates the operand array
 * against those properties. It returns either a new RTOutsideBandFunction or null with an
 * ErrorInfo. RTOutsideBandFunction forwards its arguments to RTFunctionBase and reports
 * OpFnOutsideBand as its operation.
 */
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase.Functions;
using Perception.RTFormulaDatabase.ParseStackItems;
using Perception.FormulaDatabase.Support;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
    #region RT OutsideBand Function Information
    public sealed class RTOutsideBandFunctionInfo : IRTFunctionInfo
    {
        public static string Name
        {
            get { return "OutsideBand"; }
        }

        /// <summary>
        /// Forwards to the static Name so the same string is used in errors, Example and by
        /// interface callers.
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
                // The three parameter names are passed as format arguments in position order,
                // matching ParameterNames.
                return string.Format(Properties.Resources.IDSDescriptionOutsideBand, 
                                            ParameterNames[0], ParameterNames[1], ParameterNames[2]);
            }
        }

        public RTFunctionInputParameterType[] ParameterTypes
        {
            get
            {
                // The first position admits only the three sample kinds, while positions two and
                // three also admit Scalar. CreateRTFunction reads entry i for operand i, so the
                // order here fixes which operand may be a plain scalar.
                return new RTFunctionInputParameterType[]{
                   RTFunctionInputParameterType.SyncSamples  | RTFunctionInputParameterType.AsyncSamples  | RTFunctionInputParameterType.CANSamples,
                   RTFunctionInputParameterType.Scalar |RTFunctionInputParameterType.SyncSamples  | RTFunctionInputParameterType.AsyncSamples  | RTFunctionInputParameterType.CANSamples, 
                   RTFunctionInputParameterType.Scalar |RTFunctionInputParameterType.SyncSamples  | RTFunctionInputParameterType.AsyncSamples  | RTFunctionInputParameterType.CANSamples};

            }
        }

        public RTFunctionOutputParameterType ResultValueType
        {
            get
            {
                // Unlike the inputs, the result excludes Scalar and covers only the two boolean
                // kinds.
                return RTFunctionOutputParameterType.SyncBool|RTFunctionOutputParameterType.AsyncBool;
            }
        }

        public string[] ParameterNames
        {
            get
            {
                // Three names; the length is the maximum operand count checked in CreateRTFunction
                // and also bounds the index used for ParameterTypes.
                return new string[]{Properties.Resources.IDSParamNameInput1, 
                    Properties.Resources.IDSParamNameInput2,Properties.Resources.IDSParamNameInput3};
            }
        }

        public string[] ParameterDescriptions
        {
            get
            {
                return new string[] { Properties.Resources.IDSParamInput, 
                    Properties.Resources.IDSParamInput, Properties.Resources.IDSParamInput };
            }
        }

        /// <summary>
        /// Same as ParameterNames.Length, so all three operands are required.
        /// </summary>
        public int MinimumParameterCount
        {
            get { return 3; }
        }

        /// <summary>
        /// Runs the checks in order and keeps only the first failure. Example: two operands give
        /// the wrong-count message with "OutsideBand", 3 and 2, and four operands give the too-many
        /// message with 3 and 4. On success errorInfo stays null and a new RTOutsideBandFunction is
        /// returned.
        /// </summary>
        public RTFDBChannelBase CreateRTFunction(Perception.ILO.Engine.IRTFormulaDBWrapper mf, RTFormulaChannel channel,
                                          int lineNr, string name, RTParseStackItem[] operands, out ErrorInfo errorInfo)
        {
            RTFDBChannelBase result = null;
            errorInfo = null;
            if (operands == null)
            {
                string error = Properties.Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT;
                // A null array is reported as zero operands supplied.
                string line = string.Format(error, Name, MinimumParameterCount, 0);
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
                    // With minimum and maximum both 3 no operand qualifies as optional, so every
                    // position goes through CheckParameter.
                    if (i + 1 > this.MinimumParameterCount && operands[i] == null)
                        continue;

                    // A sample-only first operand passes or fails here according to the first
                    // mask, before the later positions are seen.
                    errorInfo = InputParameterHelper.CheckParameter(operands[i],
                                                ParameterTypes[i], ParameterNames[i], Name);
                    // Later operands are not checked once one fails.
                    if (errorInfo != null)
                        break;
                }
            }

            if (errorInfo == null)
            {
                // Reached only with errorInfo null; the info object travels with the operands into
                // RTFunctionBase.
                result = new RTOutsideBandFunction(mf, channel, operands, this);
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
                return string.Format(Properties.Resources.IDSExampleOutsideBand, Name); ;
            }
        }

    }
    #endregion

    #region RT OutsideBand Function
    
    public class RTOutsideBandFunction : RTFunctionBase
    {
        /// <summary>
        /// Internal, so only code in this assembly can create instances; the body adds nothing
        /// beyond the base constructor.
        /// </summary>
        internal RTOutsideBandFunction(Perception.ILO.Engine.IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands,
                              IRTFunctionInfo functionInfo)
            :base(mf, channel, operands,functionInfo)
        {
        }

        /// <summary>
        /// Reports OpFnOutsideBand, the only behaviour this class adds to RTFunctionBase.
        /// </summary>
        protected override CtrlRTFormulaDBOperation Operation
        {
            get { return CtrlRTFormulaDBOperation.OpFnOutsideBand; }
        }
    }

    #endregion
}
