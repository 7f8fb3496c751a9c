/*
 * Shared base for the cycle functions that take a sync sample input plus a cycle source and return
 * async samples. The public CreateRTFunction runs the argument-count and per-operand type checks
 * once, using FunctionName in every error message. Only then does it call the abstract
 * three-argument CreateRTFunction, so each subclass builds its own channel. Subclasses supply the
 * name, description and example, and they may override the virtual parameter arrays, which must
 * stay parallel and equal in length.
 */
using System;
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase.ParseStackItems;
using Perception.RTFormulaDatabase.Functions;
using Perception.FormulaDatabase.Support;
using Perception.RTFormulaDatabase.Properties;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
    public abstract class RTCycleParamBaseInfo : IRTFunctionInfo
    {
        #region Parameter and description handling

        /// <summary>
        /// Factory hook: it receives only operands that passed validation and returns the concrete
        /// channel.
        /// </summary>
        internal abstract RTFDBChannelBase CreateRTFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands);
        /// <summary>
        /// Feeds both the interface Name and every error message, so a subclass's reported name
        /// matches its diagnostics.
        /// </summary>
        internal abstract string FunctionName { get; }

        string IRTFunctionInfo.Name
        {
            get { return FunctionName; }
        }
        
        public abstract string Description { get; }
        
        /// <summary>
        /// Virtual so a subclass can change operand types while keeping the names and the
        /// validation; its length must not fall below ParameterNames.Length, because the loop
        /// indexes it at every accepted position.
        /// </summary>
        public virtual RTFunctionInputParameterType[] ParameterTypes
        {
            get
            {
                return new RTFunctionInputParameterType[]
                           {
                               RTFunctionInputParameterType.SyncSamples,
                               RTFunctionInputParameterType.Cycles
                           };
            }
        }

        public RTFunctionOutputParameterType ResultValueType
        {
            get { return RTFunctionOutputParameterType.AsyncSamples; }
        }

        public virtual string[] ParameterDescriptions
        {
            get
            {
                return new string[] { Resources.IDSParamInput, Resources.IDSParamCycleSource };
            }
        }

        /// <summary>
        /// Not virtual and equal to the default ParameterNames length, so with the default names
        /// every operand position is required.
        /// </summary>
        public int MinimumParameterCount
        {
            get { return 2; }
        }

        #endregion

        public RTFDBChannelBase CreateRTFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, int lineNr, string name, RTParseStackItem[] operands, out ErrorInfo errorInfo)
        {
            RTFDBChannelBase rtFunction = null;
            errorInfo = null;
    
            if (operands == null)
            {
                String errString = Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT;
                string s = String.Format(errString, FunctionName, 1, 0);
                var error = new ErrorInfo(ErrorStatus.IDS_RESULT_ERRORS, ErrorType.IDS_ERR_SYNTAX, s);
                errorInfo = error;
            }
            else
            {
                if (operands.Length < MinimumParameterCount)
                {
                    String errString = Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT;
                    string s = String.Format(errString, FunctionName, MinimumParameterCount, operands.Length);
                    var error = new ErrorInfo(ErrorStatus.IDS_RESULT_ERRORS, ErrorType.IDS_ERR_SYNTAX, s);
                    errorInfo = error;
                }
                else if (operands.Length > ParameterNames.Length)
                {
                    String errString = Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT_TOO_MUCH;
                    string s = String.Format(errString, FunctionName, ParameterNames.Length, operands.Length);
                    var error = new ErrorInfo(ErrorStatus.IDS_RESULT_ERRORS, ErrorType.IDS_ERR_SYNTAX, s);
                    errorInfo = error;
                }
                else
                {
                    for (int idx = 0; idx < operands.Length; idx++)
                    {
                        // With the minimum and the default name count both two, the null test
                        // never skips an operand in the default setup.
                        if (idx + 1 <= MinimumParameterCount || operands[idx] != null)
                        {
                            errorInfo = InputParameterHelper.CheckParameter(operands[idx],
                                                                                 ParameterTypes[idx],
                                                                                 ParameterNames[idx],
                                                                                 FunctionName);
                            if (errorInfo != null) break;
                        }
                    }
                }

                if (errorInfo == null)
                {
                    // This resolves to the abstract three-argument overload, not a recursive call,
                    // because the argument lists differ.
                    rtFunction = CreateRTFunction(mf, channel, operands);
                }
            }
    
            return rtFunction;
        }

        public string Category
        {
            get { return Resources.IDSCategoryCycle; }
        }

        public virtual string[] ParameterNames
        {
            get
            {
                return new string[] { Resources.IDSParamNameInput1, Resources.IDSParamNameCycleDetectSignal };
            }
        }

        public abstract string Example { get; }
    }
}
