/*
 * Describes the formula function registered as "Or" with two required inputs and builds its
 * runtime object. RTOrFunctionInfo exposes name, help texts, per-position input kinds and result
 * kinds through IRTFunctionInfo. Its CreateRTFunction validates operand count and kinds against
 * those same properties before creating an RTOrFunction. When validation fails, it returns null
 * with an ErrorInfo instead. RTOrFunction forwards its arguments to RTFunctionBase and contributes
 * only the OpFnOr operation code.
 */
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase.Functions;
using Perception.RTFormulaDatabase.ParseStackItems;
using Perception.FormulaDatabase.Support;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
    #region RT Or Function Information
    public sealed class RTOrFunctionInfo : IRTFunctionInfo
    {
        public static string Name
        {
			get {return "Or";}
		}

		/// <summary>
		/// Forwards to the static Name so the interface and static callers share one string.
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
                // Both parameter names are passed as format arguments, in position order.
                return string.Format(Properties.Resources.IDSDescriptionOr, 
                                            ParameterNames[0], ParameterNames[1]);
            }
        }

        public RTFunctionInputParameterType[] ParameterTypes
        {
            get
            {
                // Two identical masks, one per operand position; CreateRTFunction indexes this
                // array by operand position, so it must stay at least as long as ParameterNames.
                return 
                    new RTFunctionInputParameterType[]{
                        RTFunctionInputParameterType.Scalar | RTFunctionInputParameterType.SyncBool | RTFunctionInputParameterType.AsyncBool,
                        RTFunctionInputParameterType.Scalar | RTFunctionInputParameterType.SyncBool | RTFunctionInputParameterType.AsyncBool};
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
                // Its length, 2, is the upper bound CreateRTFunction enforces; since
                // MinimumParameterCount is also 2, exactly two operands are accepted.
                return new string[]{Properties.Resources.IDSParamNameInput1, Properties.Resources.IDSParamNameInput2};
            }
        }

        public string[] ParameterDescriptions
        {
            get
            {
                // Positions match ParameterNames one to one; both slots share the same description
                // text.
                return new string[] { Properties.Resources.IDSParamInput, Properties.Resources.IDSParamInput };
            }
        }

        public int MinimumParameterCount
        {
            get { return 2; }
        }

        /// <summary>
        /// Returns a new RTOrFunction with errorInfo null, or null with errorInfo describing the
        /// first failed check. Example: one operand yields the wrong-count message formatted with
        /// "Or", 2 and 1.
        /// </summary>
        public RTFDBChannelBase CreateRTFunction(Perception.ILO.Engine.IRTFormulaDBWrapper mf, RTFormulaChannel channel, int lineNr, string name, RTParseStackItem[] operands, out ErrorInfo errorInfo)
        {
            RTFDBChannelBase result = null;
            errorInfo = null;
            if (operands == null)
            {
                string error = Properties.Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT;
                // A null array is reported as 2 required and 0 given, the same numbers an empty
                // array would produce through the next branch.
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
                    // The skip applies only to null operands past the minimum, which cannot occur
                    // here because the maximum equals the minimum.
                    if (i + 1 > this.MinimumParameterCount && operands[i] == null)
                        continue;

                    errorInfo = InputParameterHelper.CheckParameter(operands[i],
                                                 ParameterTypes[i], ParameterNames[i], Name);
                    // The first rejected operand ends the loop, leaving its ErrorInfo as the
                    // result.
                    if (errorInfo != null)
                        break;
                }
            }

            if (errorInfo == null)
            {
                // Created only after every operand passed InputParameterHelper.CheckParameter.
                result = new RTOrFunction(mf, channel, operands,this);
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
                // Fills the example resource text with the function name "Or".
                return string.Format(Properties.Resources.IDSExampleOr, Name); ;
            }
        }

    }
    #endregion

    #region RT Or Function implementation

    public class RTOrFunction : RTFunctionBase
    {
        /// <summary>
        /// Internal constructor; all arguments go unchanged to RTFunctionBase.
        /// </summary>
        internal RTOrFunction(Perception.ILO.Engine.IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands,
                              IRTFunctionInfo functionInfo)
            : base(mf, channel, operands,functionInfo)
        {
        }

        /// <summary>
        /// The operation code is the only member distinguishing this class from RTFunctionBase.
        /// </summary>
        protected override CtrlRTFormulaDBOperation Operation
        {
            get { return CtrlRTFormulaDBOperation.OpFnOr; }
        }
    }
    #endregion
}
