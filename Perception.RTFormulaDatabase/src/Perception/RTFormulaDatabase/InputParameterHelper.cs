using System;
using System.Collections.Generic;
using Perception.FormulaDatabase.Support;
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase.Functions;
using Perception.RTFormulaDatabase.ParseStackItems;
using Perception.RTFormulaDatabase.Properties;

namespace Perception.RTFormulaDatabase
{
    /// <summary>
    /// Checks the arguments of a real-time function call against the parameter kinds its info allows.
    /// A constant needs a Scalar parameter; a channel or an expression needs a parameter that takes samples,
    /// booleans, cycles or events; another formula may give either. A missing mandatory argument is an error.
    /// </summary>
    public static class InputParameterHelper
    {
        private const RTFunctionInputParameterType SignalTypes = RTFunctionInputParameterType.SyncSamples | RTFunctionInputParameterType.AsyncSamples |
            RTFunctionInputParameterType.CANSamples | RTFunctionInputParameterType.SyncBool | RTFunctionInputParameterType.AsyncBool |
            RTFunctionInputParameterType.Cycles | RTFunctionInputParameterType.SyncEventInput | RTFunctionInputParameterType.TcAngle;

        /// <summary>Null when the operand fits the parameter, else the error naming parameter and function.</summary>
        public static ErrorInfo CheckParameter(RTParseStackItem operand, RTFunctionInputParameterType allowedTypes, string parameterName, string functionName)
        {
            bool fits;
            if (operand == null)
                fits = false;
            else if (operand is RTParseStackItemNumerical)
                fits = (allowedTypes & RTFunctionInputParameterType.Scalar) != 0;
            else if (NamesFormula(operand))
                fits = allowedTypes != RTFunctionInputParameterType.None;
            else
                fits = (allowedTypes & SignalTypes) != 0;
            if (fits)
                return null;
            string message = string.Format(Resources.IDS_ERR_FUNCTION_WRONG_PARAMETER_TYPE, parameterName, functionName, ConvertToString(allowedTypes));
            return new ErrorInfo(ErrorStatus.Error, ErrorType.InvalidFunctionParameter, message);
        }

        /// <summary>A name of another formula, which gives a constant (a scalar) or samples.</summary>
        private static bool NamesFormula(RTParseStackItem operand)
        {
            CtrlRTFormulaDBSourceType sourceType = CtrlRTFormulaDBSourceType.INVALID;
            int recorder, channel, bit;
            double value;
            if (operand is RTParseStackItemVariable)
                operand.GetInputSourceInfo(out sourceType, out recorder, out channel, out bit, out value);
            return sourceType == CtrlRTFormulaDBSourceType.ALIASED_SOURCE;
        }

        /// <summary>Checks the argument count (at least the minimum, at most one per parameter name) and each given argument.</summary>
        public static ErrorInfo CheckFixedArguments(IRTFunctionInfo functionInfo, string functionName, RTParseStackItem[] operands)
        {
            int count = operands == null ? 0 : operands.Length;
            if (count < functionInfo.MinimumParameterCount)
            {
                string message = string.Format(Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT, functionName, functionInfo.MinimumParameterCount, count);
                return new ErrorInfo(ErrorStatus.Error, ErrorType.WrongArgumentCount, message);
            }
            if (count > functionInfo.ParameterNames.Length)
            {
                string message = string.Format(Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT_TOO_MUCH, functionName, functionInfo.ParameterNames.Length, count);
                return new ErrorInfo(ErrorStatus.Error, ErrorType.WrongArgumentCount, message);
            }
            for (int idx = 0; idx < count; idx++)
            {
                if (idx < functionInfo.MinimumParameterCount || operands[idx] != null)
                {
                    ErrorInfo error = CheckParameter(operands[idx], functionInfo.ParameterTypes[idx], functionInfo.ParameterNames[idx], functionName);
                    if (error != null)
                        return error;
                }
            }
            return null;
        }

        /// <summary>The allowed kinds as text, e.g. "Scalar | SyncSamples".</summary>
        public static string ConvertToString(RTFunctionInputParameterType parameterType)
        {
            List<string> names = new List<string>();
            foreach (RTFunctionInputParameterType type in Enum.GetValues(typeof(RTFunctionInputParameterType)))
            {
                if (type != RTFunctionInputParameterType.None && (parameterType & type) == type)
                    names.Add(type.ToString());
            }
            return string.Join(" | ", names);
        }
    }
}
