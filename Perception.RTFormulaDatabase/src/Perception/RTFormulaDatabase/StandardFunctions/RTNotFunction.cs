/*
 * Describes the formula function registered under the name "Not" and builds its runtime object.
 * RTNotFunctionInfo supplies, through IRTFunctionInfo, the name, help texts, a single input slot
 * and the allowed input and result kinds. CreateRTFunction checks the operand array against that
 * same metadata. It returns either a new RTNotFunction, or null with an ErrorInfo explaining the
 * rejection. RTNotFunction passes every constructor argument to RTFunctionBase and adds only its
 * OpFnNot operation code.
 */
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase.Functions;
using Perception.RTFormulaDatabase.ParseStackItems;
using Perception.FormulaDatabase.Support;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
    #region RT Not Function Information
    public sealed class RTNotFunctionInfo : IRTFunctionInfo
    {
        public static string Name
        {
            get { return "Not"; }
        }

        /// <summary>
        /// Explicit interface member that forwards to the static Name, so static callers, error
        /// messages, Example and IRTFunctionInfo users all see the same string.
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
                // ParameterNames is rebuilt on every read, so the first name here is always the
                // current resource value.
                return string.Format(Properties.Resources.IDSDescriptionNot, ParameterNames[0]);
            }
        }

        public RTFunctionInputParameterType[] ParameterTypes
        {
            get
            {
                // One mask per operand position, indexed in CreateRTFunction by the same position
                // as ParameterNames, so this array must be at least as long as ParameterNames. The
                // bitwise OR joins the permitted kinds into the single value passed to
                // InputParameterHelper.CheckParameter.
                return  new RTFunctionInputParameterType[]{RTFunctionInputParameterType.Scalar | RTFunctionInputParameterType.SyncBool | RTFunctionInputParameterType.AsyncBool };
            }
        }

        public RTFunctionOutputParameterType ResultValueType
        {
            get
            {
                return RTFunctionOutputParameterType.Scalar | RTFunctionOutputParameterType.SyncBool | RTFunctionOutputParameterType.AsyncBool;
            }
        }

        public string[] ParameterNames
        {
            get
            {
                // Its length, 1, doubles as the maximum operand count in CreateRTFunction; a new
                // array is built on each read, so callers cannot alter what later reads return.
                return new string[]{Properties.Resources.IDSParamNameInput1};
            }
        }

        public string[] ParameterDescriptions
        {
            get
            {
                return new string[] { Properties.Resources.IDSParamInput };
            }
        }

        public int MinimumParameterCount
        {
            // Equal to ParameterNames.Length, so exactly one operand is accepted.
            get { return 1; }
        }

        /// <summary>
        /// Checks run in a fixed order (null array, too few, too many, then each operand's kind),
        /// and the first failure becomes errorInfo while the result stays null. Example: two
        /// operands give the too-many message formatted with "Not", limit 1 and count 2.
        /// </summary>
        public RTFDBChannelBase CreateRTFunction(Perception.ILO.Engine.IRTFormulaDBWrapper mf, RTFormulaChannel channel,
                                        int lineNr, string name, RTParseStackItem[] operands, out ErrorInfo errorInfo)
        {
            RTFDBChannelBase result = null;
            errorInfo = null;

            if (operands == null)
            {
                string error = Properties.Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT;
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
                    // Only operands beyond the minimum may be null and skipped; with minimum and
                    // maximum both 1, the single operand is always checked.
                    if (i + 1 > this.MinimumParameterCount && operands[i] == null)
                        continue;

                    errorInfo = InputParameterHelper.CheckParameter(operands[i],
                                                 ParameterTypes[i], ParameterNames[i], Name);
                    // Stops at the first rejected operand, so errorInfo describes that one only.
                    if (errorInfo != null)
                        break;
                }
            }

            if (errorInfo == null)
            {
                // Reached only when every check passed; this info object is handed to the base
                // class along with the operands.
                result = new RTNotFunction(mf, channel, operands,this);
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
                return string.Format(Properties.Resources.IDSExampleNot, Name);;
            }
        }
    }
	#endregion

	#region RT Not Function

	public class RTNotFunction : RTFunctionBase
    {
        /// <summary>
        /// Internal, so code outside this assembly cannot construct it directly.
        /// </summary>
        internal RTNotFunction(Perception.ILO.Engine.IRTFormulaDBWrapper mf, RTFormulaChannel channel,RTParseStackItem[] operands,
                              IRTFunctionInfo functionInfo)
            :base(mf, channel, operands,functionInfo)
        {
        }

        /// <summary>
        /// The only behaviour this class adds to RTFunctionBase.
        /// </summary>
        protected override CtrlRTFormulaDBOperation Operation
        {
            get { return CtrlRTFormulaDBOperation.OpFnNot; }
        }
        
    }
    #endregion
}
