/*
 * Defines the AlarmOnLevel formula function. RTAlarmOnLevelFunctionInfo holds its metadata: the
 * name, localized description and example, category, the allowed input kinds and names for each
 * position, and the result kind. It is also the factory that validates parsed operands.
 * CreateRTFunction accepts three or four operands, then checks each present operand against the
 * type mask for its position. It builds an RTAlarmOnLevelFunction only when every check passed.
 * That class adds only its operation code and passes the operands, channel and this info object to
 * RTFunctionBase.
 */
using System;

using Perception.FormulaDatabase.Support;

using Perception.ILO.Engine;

using Perception.RTFormulaDatabase.Functions;
using Perception.RTFormulaDatabase.ParseStackItems;
using Perception.RTFormulaDatabase.Properties;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
    public sealed class RTAlarmOnLevelFunctionInfo : IRTFunctionInfo
    {
        #region IRTFunctionInfo Members

        public static string Name
        {
            get { return "AlarmOnLevel"; }
        }

        /// <summary>
        /// The interface member forwards to the static Name, so the same text is available both
        /// with and without an instance.
        /// </summary>
        string IRTFunctionInfo.Name
        {
            get { return Name; }
        }

        public string Description
        {
            get { return String.Format(
                Resources.IDSDescriptionAlarmOnLevel, ParameterNames[0], 
                ParameterNames[1],
                ParameterNames[2],
                ParameterNames[3]); }
        }

        public RTFunctionInputParameterType[] ParameterTypes
        {
            get
            {
                // Entry i is the set of kinds allowed for operand i, combined with |. The first
                // operand must be sample data and cannot be a scalar, the second may also be a
                // scalar, and the last two must be scalars. Each read builds a new array, so
                // editing a returned array does not change later reads.
                return new RTFunctionInputParameterType[]
                {
					// Any input source
					RTFunctionInputParameterType.SyncSamples | RTFunctionInputParameterType.AsyncSamples | RTFunctionInputParameterType.CANSamples,
					RTFunctionInputParameterType.Scalar | RTFunctionInputParameterType.SyncSamples | RTFunctionInputParameterType.AsyncSamples | RTFunctionInputParameterType.CANSamples,
                    RTFunctionInputParameterType.Scalar,
					RTFunctionInputParameterType.Scalar,
                };
            }
        }

        public RTFunctionOutputParameterType ResultValueType
        {
            // Unlike the comparison functions, this result kind is VoidSync rather than a set of
            // boolean kinds.
            get { return RTFunctionOutputParameterType.VoidSync; }
        }

        public string[] ParameterNames
        {
            get
            {
                return new string[]
                {
					Resources.IDSParamNameInput1,
                    Resources.IDSParamNameInput2,
                    Resources.IDSParamNameInput3,
                    Resources.IDSParamNameInput4,
                };
            }
        }

        public string[] ParameterDescriptions
        {
            get
            {
                return new string[]
                {
					Resources.IDSParamAlarmInput,
                    Resources.IDSParamAlarmLevel,
                    Resources.IDSParamAlarmOnLevelTypeInput,
                    Resources.IDSParamEventZeroAlarm
                };
            }
        }

        public int MinimumParameterCount
        {
            // Three of the four named parameters are required, so the fourth is optional. The
            // upper bound used in CreateRTFunction is ParameterNames.Length, which is 4.
            get { return 3; } 
        }

        public RTFDBChannelBase CreateRTFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, int lineNr, string name, RTParseStackItem[] operands, out ErrorInfo errorInfo)
        {
            RTFDBChannelBase function = null;
            errorInfo = null;

			// A missing operand array is reported with the too-few-arguments message and a count
			// of 0.
			if (operands == null)
			{
				String errMessage = Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT;
				string message = string.Format(errMessage, Name, MinimumParameterCount, 0);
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
                    // Only optional positions may be null. With four operands and operands[3]
                    // null, i + 1 is 4, which is greater than 3, so that operand is skipped. A
                    // null in the first three positions still goes to CheckParameter.
                    if ((i + 1 > MinimumParameterCount) && (operands[i] == null))
                        continue;

                    // A null result means the operand fits its mask. The first error stops the
                    // loop and becomes the error returned.
                    errorInfo = InputParameterHelper.CheckParameter(operands[i], ParameterTypes[i], ParameterNames[i], Name);
                    if (errorInfo != null)
                        break;
                }
            }

            // On failure the method returns null, and errorInfo carries the reason.
            if (errorInfo == null)
                function = new RTAlarmOnLevelFunction(mf, channel, operands, this);

            return function;
        }

        public string Category
        {
            get { return Resources.IDSCategoryBoolean; }
        }
        
        public string Example
        {
            get { return String.Format(Resources.IDSExampleAlarmOnLevel, Name); }
        }

        #endregion
    }

    public class RTAlarmOnLevelFunction : RTFunctionBase
    {
        internal RTAlarmOnLevelFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands, IRTFunctionInfo functionInfo)
            : base(mf, channel, operands, functionInfo)
        {
        }

        protected override CtrlRTFormulaDBOperation Operation
        {
            get { return CtrlRTFormulaDBOperation.AlarmOnLevel; }
        }
    }
}
