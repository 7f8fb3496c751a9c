/*
 * Defines the two-operand And formula function. RTAndFunctionInfo supplies the name, localized
 * texts, category, input masks and result kinds. Its CreateRTFunction validates the parsed
 * operands. An RTAndFunction is created only when the operand count is exactly two and both
 * operands pass the type check for their position. Otherwise null is returned together with an
 * ErrorInfo. The created function only reports the And operation code and relies on RTFunctionBase
 * for the rest.
 */
using System;
using Perception.FormulaDatabase.Support;

using Perception.ILO.Engine;

using Perception.RTFormulaDatabase.Functions;
using Perception.RTFormulaDatabase.ParseStackItems;
using Perception.RTFormulaDatabase.Properties;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
    public sealed class RTAndFunctionInfo : IRTFunctionInfo
    {
        #region IRTFunctionInfo Members

        public static string Name
        {
            get { return "And"; }
        }

        string IRTFunctionInfo.Name
        {
            get { return Name; }
        }

        public string Description
        {
            get { return String.Format(Resources.IDSDescriptionAnd, ParameterNames[0], ParameterNames[1]); }
        }

        public RTFunctionInputParameterType[] ParameterTypes
        {
            get
            {
                // Both positions accept a scalar or a synchronous or asynchronous boolean; unlike
                // Equal, raw sample data is not listed. A new array is built on every read.
                return new RTFunctionInputParameterType[]
                {
					RTFunctionInputParameterType.Scalar | RTFunctionInputParameterType.SyncBool | RTFunctionInputParameterType.AsyncBool,
					RTFunctionInputParameterType.Scalar | RTFunctionInputParameterType.SyncBool | RTFunctionInputParameterType.AsyncBool
                };
            }
        }

        public RTFunctionOutputParameterType ResultValueType
        {
			// The result may be a scalar or a synchronous or asynchronous boolean.
			get { return RTFunctionOutputParameterType.Scalar | RTFunctionOutputParameterType.SyncBool | RTFunctionOutputParameterType.AsyncBool; }
        }

        public string[] ParameterNames
        {
            get
            {
                return new string[]
                {
					Resources.IDSParamNameInput1,
					Resources.IDSParamNameInput2,
                };
            }
        }

        public string[] ParameterDescriptions
        {
            get
            {
                return new string[]
                {
					Resources.IDSParamInput,
					Resources.IDSParamInput,
				};
            }
        }

        /// <summary>
        /// The minimum equals the two parameter names, so the count checks below allow exactly two
        /// operands.
        /// </summary>
        public int MinimumParameterCount
        {
            get { return 2; } 
        }

        public RTFDBChannelBase CreateRTFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, int lineNr, string name, RTParseStackItem[] operands, out ErrorInfo errorInfo)
        {
            RTFDBChannelBase function = null;
            errorInfo = null;

			// The literal 2 has the same value as MinimumParameterCount. If only one of them
			// changes, this message will report a different minimum than the length check below.
			if (operands == null)
			{
				String errMessage = Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT;
				string message = string.Format(errMessage, Name, 2, 0);
				errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.ExpressionError, message);
			}
            else if (operands.Length < MinimumParameterCount)
            {
                String errMessage = Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT;
				string message = string.Format(errMessage, Name, MinimumParameterCount, operands.Length);
                errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.ExpressionError, message);
            }
            else if (operands.Length > ParameterNames.Length)
            {
                String errMessage = Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT_TOO_MUCH;
                string message = string.Format(errMessage, Name, ParameterNames.Length, operands.Length);
                errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.ExpressionError, message);
            }
            else
            {
                for (int i = 0; i < operands.Length; i++)
                {
                    // Here i is at most 1, so i + 1 never exceeds 2. Every operand, even a null
                    // one, goes to CheckParameter.
                    if ((i + 1 > MinimumParameterCount) && (operands[i] == null))
                        continue;

                    // The first operand that fails its mask ends the loop. Its ErrorInfo is what
                    // the caller receives.
                    errorInfo = InputParameterHelper.CheckParameter(operands[i], ParameterTypes[i], ParameterNames[i], Name);
                    if (errorInfo != null)
                        break;
                }
            }

            // The new function receives this info object, so it shares the metadata that was used
            // for validation.
            if (errorInfo == null)
                function = new RTAndFunction(mf, channel, operands, this);

            return function;
        }

        public string Category
        {
            get { return Resources.IDSCategoryBoolean; }
        }
        
        public string Example
        {
            get { return String.Format(Resources.IDSExampleAnd, Name); }
        }

        #endregion
    }

    public class RTAndFunction : RTFunctionBase
    {
        internal RTAndFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands, IRTFunctionInfo functionInfo)
            : base(mf, channel, operands, functionInfo)
        {
        }

        /// <summary>
        /// This operation code is the only thing that separates RTAndFunction from the other
        /// RTFunctionBase subclasses in this folder.
        /// </summary>
        protected override CtrlRTFormulaDBOperation Operation
        {
			get { return CtrlRTFormulaDBOperation.And; }
        }
    }
}
