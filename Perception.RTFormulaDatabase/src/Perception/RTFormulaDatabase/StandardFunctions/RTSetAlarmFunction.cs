/*
 * Describes the formula function registered as "SetAlarm", which takes a boolean input plus one or
 * two scalars and has a VoidSync result. RTSetAlarmFunctionInfo exposes these rules and the help
 * texts through IRTFunctionInfo. Its CreateRTFunction enforces them and either creates an
 * RTSetAlarmFunction or returns null with an ErrorInfo. Unlike the other parameter lists here, the
 * third operand is optional and may be left null.
 */
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase.Functions;
using Perception.RTFormulaDatabase.ParseStackItems;
using Perception.FormulaDatabase.Support;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
    #region RT SetAlarm Function Information
    public sealed class RTSetAlarmFunctionInfo : IRTFunctionInfo
    {
        public static string Name
        {
            get { return "SetAlarm"; }
        }

        /// <summary>
        /// Forwards to the static Name used by errors and Example.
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
                // All three parameter names are passed as format arguments even though the third
                // operand is optional.
                return string.Format(Properties.Resources.IDSDescriptionSetAlarm, 
                                                ParameterNames[0], ParameterNames[1], ParameterNames[2]);
            }
        }

        public RTFunctionInputParameterType[] ParameterTypes
        {
            get
            {
                // Position 0 takes either boolean kind, and positions 1 and 2 take only Scalar;
                // entry i is checked against operand i.
                return new RTFunctionInputParameterType[]{
                    RTFunctionInputParameterType.SyncBool | RTFunctionInputParameterType.AsyncBool,RTFunctionInputParameterType.Scalar, RTFunctionInputParameterType.Scalar};

            }
        }

        public RTFunctionOutputParameterType ResultValueType
        {
            get
            {
                // The result kind is VoidSync rather than a value kind.
                return RTFunctionOutputParameterType.VoidSync;
            }
        }

        public string[] ParameterNames
        {
            get
            {
                // Three names, so up to three operands are accepted.
                return new string[]{Properties.Resources.IDSParamNameInput1, 
                    Properties.Resources.IDSParamNameInput2,Properties.Resources.IDSParamNameInput3};
            }
        }

        public string[] ParameterDescriptions
        {
            get
            {
                // Unlike the generic input texts, each position here has its own description
                // resource.
                return new string[] { Properties.Resources.IDSParamAlarmInput, 
                    Properties.Resources.IDSParamSetAlarmTypeInput, Properties.Resources.IDSParamEventZeroAlarm };
            }
        }

        public int MinimumParameterCount
        {
            // Less than ParameterNames.Length, so operand counts 2 and 3 are both valid.
            get { return 2; }
        }

        /// <summary>
        /// Returns a new RTSetAlarmFunction with errorInfo null, or null with the first failure in
        /// errorInfo. Example: one operand gives the wrong-count message with "SetAlarm", 2 and 1,
        /// and four give the too-many message with 3 and 4.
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
                    // Example with three operands and a null third: at i = 2, i + 1 = 3 exceeds
                    // the minimum of 2, so the null is skipped unchecked. A null at index 0 or 1
                    // is still passed to CheckParameter.
                    if (i + 1 > this.MinimumParameterCount && operands[i] == null)
                        continue;

                    errorInfo = InputParameterHelper.CheckParameter(operands[i],
                                                ParameterTypes[i], ParameterNames[i], Name);
                    // Ends validation at the first rejected operand.
                    if (errorInfo != null)
                        break;
                }
            }

            if (errorInfo == null)
            {
                // The operand array is passed on as given, including a null third entry when one
                // was skipped.
                result = new RTSetAlarmFunction(mf, channel, operands, this);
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
                return string.Format(Properties.Resources.IDSExampleSetAlarm, Name); ;
            }
        }

    }
    #endregion

    #region RT SetAlarm Function
    
    public class RTSetAlarmFunction : RTFunctionBase
    {
        /// <summary>
        /// Internal constructor forwarding every argument to RTFunctionBase.
        /// </summary>
        internal RTSetAlarmFunction(Perception.ILO.Engine.IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands,
                              IRTFunctionInfo functionInfo)
            :base(mf, channel, operands,functionInfo)
        {
        }

        /// <summary>
        /// The operation code is the only member this class adds.
        /// </summary>
        protected override CtrlRTFormulaDBOperation Operation
        {
            get { return CtrlRTFormulaDBOperation.OpFnSetAlarm; }
        }
    }

    #endregion
}
