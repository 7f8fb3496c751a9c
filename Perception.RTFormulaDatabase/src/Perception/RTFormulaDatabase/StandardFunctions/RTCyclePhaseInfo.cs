/*
 * Registers the CyclePhase function, which takes two cycle sources, a signal and a reference, and
 * returns async samples. RTCyclePhaseInfo checks the operand count and types and, when they pass,
 * builds an RTCyclePhase. That class forwards the operands to RTFunctionBase and selects
 * FDB_OT_CYCLE_PHASE. It follows the same validation sequence as RTCycleParamBaseInfo but
 * implements IRTFunctionInfo directly; its first operand is Cycles rather than SyncSamples, and
 * its texts take different arguments.
 */
using System;
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase.ParseStackItems;
using Perception.RTFormulaDatabase.Functions;
using Perception.FormulaDatabase.Support;
using Perception.RTFormulaDatabase.Properties;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
    public sealed class RTCyclePhaseInfo : IRTFunctionInfo
    {
        #region Parameter and description handling

        public static string Name
        {
            get { return "CyclePhase"; }
        }
        string IRTFunctionInfo.Name
        {
            get { return RTCyclePhaseInfo.Name; }
        }

        public string Description
        {
            // The description resource is returned as is, with no parameter names inserted.
            get { return Resources.IDSDescriptionCyclePhase; }
        }
        
        public RTFunctionInputParameterType[] ParameterTypes
        {
            get
            {
                // Both entries are Cycles, the type CycleInterval reports as its result.
                return new RTFunctionInputParameterType[]
                           {
                               RTFunctionInputParameterType.Cycles,
                               RTFunctionInputParameterType.Cycles

                           };
            }
        }

        public RTFunctionOutputParameterType ResultValueType
        {
            get { return RTFunctionOutputParameterType.AsyncSamples; }
        }

        public string[] ParameterDescriptions
        {
            get
            {
                return new string[] { Resources.IDSParamCycleSourceInput, Resources.IDSParamReferenceCycleSourceInput };
            }
        }

        /// <summary>
        /// Equal to ParameterNames.Length, so exactly two operands are accepted.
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
                string s = String.Format(errString, RTCyclePhaseInfo.Name, 1, 0);
                var error = new ErrorInfo(ErrorStatus.IDS_RESULT_ERRORS, ErrorType.IDS_ERR_SYNTAX, s);
                errorInfo = error;
            }
            else
            {
                if (operands.Length < MinimumParameterCount)
                {
                    String errString = Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT;
                    string s = String.Format(errString, RTCyclePhaseInfo.Name, MinimumParameterCount, operands.Length);
                    var error = new ErrorInfo(ErrorStatus.IDS_RESULT_ERRORS, ErrorType.IDS_ERR_SYNTAX, s);
                    errorInfo = error;
                }
                else if (operands.Length > ParameterNames.Length)
                {
                    String errString = Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT_TOO_MUCH;
                    string s = String.Format(errString, RTCyclePhaseInfo.Name, ParameterNames.Length, operands.Length);
                    var error = new ErrorInfo(ErrorStatus.IDS_RESULT_ERRORS, ErrorType.IDS_ERR_SYNTAX, s);
                    errorInfo = error;
                }
                else
                {
                    for (int idx = 0; idx < operands.Length; idx++)
                    {
                        // Both positions are required, so each operand is checked even if null,
                        // and the first failing one ends the loop with its error.
                        if (idx + 1 <= MinimumParameterCount || operands[idx] != null)
                        {
                            errorInfo = InputParameterHelper.CheckParameter(operands[idx],
                                                                                ParameterTypes[idx],
                                                                                ParameterNames[idx],
                                                                                RTCyclePhaseInfo.Name);
                            if (errorInfo != null) break;
                        }
                    }
                }
                

                if (errorInfo == null)
                {
                    // Built only when no check produced an error; otherwise null is returned with
                    // errorInfo set.
                    rtFunction = new RTCyclePhase(mf, channel, operands, this);
                }
            }
    
            return rtFunction;
        }

        public string Category
        {
            get { return Resources.IDSCategoryCycle; }
        }

        public string Example
        {
            // Both parameter names are lower-cased into the example; the null-conditionals keep a
            // missing resource from throwing.
            get { return String.Format(Resources.IDSExampleCyclePhase, Name, ParameterNames[0]?.ToLower(), ParameterNames[1]?.ToLower()); }
        }

        public string[] ParameterNames
        {
            get
            {
                // Position 0 is the signal and position 1 the reference, matching the order of
                // ParameterDescriptions.
                return new string[] { Resources.IDSParamNameCyclePhaseSignal1,
                                      Resources.IDSParamNameCyclePhaseSignal2 };
            }
        }
    }

    public class RTCyclePhase : RTFunctionBase
    {
        internal RTCyclePhase(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands, IRTFunctionInfo functionInfo) : base(mf, channel, operands, functionInfo)
        {
        }

        protected override CtrlRTFormulaDBOperation Operation
        {
            get { return CtrlRTFormulaDBOperation.FDB_OT_CYCLE_PHASE; }
        }
    }
}
