/*
 * Registers the CycleHarmonicRMS formula function. RTCycleHarmonicRMSInfo describes its four
 * operands (a sync sample input, a cycle source and two scalars) and its async-sample result. It
 * validates the operands handed to CreateRTFunction and, when they pass, builds an
 * RTCycleHarmonicRMS. That class only passes the operands to RTFunctionBase and names the
 * FDB_OT_CYCLE_HARMONIC_RMS operation. ParameterTypes, ParameterNames and ParameterDescriptions
 * are parallel arrays indexed by operand position, so their entries must keep the same order and
 * equal length.
 */
using System;
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase.ParseStackItems;
using Perception.RTFormulaDatabase.Functions;
using Perception.FormulaDatabase.Support;
using Perception.RTFormulaDatabase.Properties;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
    public sealed class RTCycleHarmonicRMSInfo : IRTFunctionInfo
    {
        #region Parameter and description handling

        public static string Name
        {
            get { return "CycleHarmonicRMS"; }
        }
        /// <summary>
        /// Implemented explicitly because a class cannot declare both the static Name and an
        /// instance Name property; the interface getter forwards to the static one so both report
        /// the same text.
        /// </summary>
        string IRTFunctionInfo.Name
        {
            get { return RTCycleHarmonicRMSInfo.Name; }
        }

        public string Description
        {
            // The resource format receives the first two parameter names, the input and the cycle
            // detect signal, as its arguments.
            get { return String.Format(Resources.IDSDescriptionCycleHarmonicRMS, ParameterNames[0], ParameterNames[1]); }
        }
        
        public RTFunctionInputParameterType[] ParameterTypes
        {
            get
            {
                return new RTFunctionInputParameterType[]
                           {
                               RTFunctionInputParameterType.SyncSamples,
                               RTFunctionInputParameterType.Cycles,
                               RTFunctionInputParameterType.Scalar,
                               RTFunctionInputParameterType.Scalar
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
                return new string[] { Resources.IDSParamInput, Resources.IDSParamCycleSource, Resources.IDSParamHarmonic, Resources.IDSParamMinCycleFrequency };
            }
        }

        public int MinimumParameterCount
        {
            get { return 4; }
        }

        #endregion

        /// <summary>
        /// Returns the new channel with errorInfo null, or null with errorInfo holding the first
        /// problem found; the checks run in order: null array, too few operands, too many operands,
        /// then each operand's type.
        /// </summary>
        public RTFDBChannelBase CreateRTFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, int lineNr, string name, RTParseStackItem[] operands, out ErrorInfo errorInfo)
        {
            RTFDBChannelBase rtFunction = null;
            errorInfo = null;
    
            if (operands == null)
            {
                String errString = Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT;
                string s = String.Format(errString, RTCycleHarmonicRMSInfo.Name, 1, 0);
                var error = new ErrorInfo(ErrorStatus.IDS_RESULT_ERRORS, ErrorType.IDS_ERR_SYNTAX, s);
                errorInfo = error;
            }
            else
            {
                if (operands.Length < MinimumParameterCount)
                {
                    String errString = Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT;
                    string s = String.Format(errString, RTCycleHarmonicRMSInfo.Name, MinimumParameterCount, operands.Length);
                    var error = new ErrorInfo(ErrorStatus.IDS_RESULT_ERRORS, ErrorType.IDS_ERR_SYNTAX, s);
                    errorInfo = error;
                }
                else if (operands.Length > ParameterNames.Length)
                {
                    String errString = Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT_TOO_MUCH;
                    string s = String.Format(errString, RTCycleHarmonicRMSInfo.Name, ParameterNames.Length, operands.Length);
                    var error = new ErrorInfo(ErrorStatus.IDS_RESULT_ERRORS, ErrorType.IDS_ERR_SYNTAX, s);
                    errorInfo = error;
                }
                else
                {
                    for (int idx = 0; idx < operands.Length; idx++)
                    {
                        // Positions up to MinimumParameterCount are always checked, even when
                        // null, and later ones only when present; with minimum and name count both
                        // four, four operands give idx 0 to 3, all passing the first test, so
                        // every operand is checked.
                        if (idx + 1 <= MinimumParameterCount || operands[idx] != null)
                        {
                             errorInfo = InputParameterHelper.CheckParameter(operands[idx],
                                                                                 ParameterTypes[idx],
                                                                                 ParameterNames[idx],
                                                                                 RTCycleHarmonicRMSInfo.Name);
                            // Stopping at the first failing operand leaves that operand's error in
                            // errorInfo, and no channel is built.
                            if (errorInfo != null) break;
                        }
                    }
                }
                

                if (errorInfo == null)
                {
                    rtFunction = new RTCycleHarmonicRMS(mf, channel, operands, this);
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
            // The null-conditional keeps a missing cycle-detect name from throwing; String.Format
            // then inserts an empty string for the null argument.
            get { return String.Format(Resources.IDSExampleCycleHarmonicRMS, Name, ParameterNames[1]?.ToLower()); }
        }

        public string[] ParameterNames
        {
            get
            {
                return new string[] { Resources.IDSParamNameInput1,
                                      Resources.IDSParamNameCycleDetectSignal,
                                      Resources.IDSParamNameHarmonic,
                                      Resources.IDSParamNameMinCycleFrequency };
            }
        }
    }

    public class RTCycleHarmonicRMS : RTFunctionBase
    {
        internal RTCycleHarmonicRMS(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands, IRTFunctionInfo functionInfo) : base(mf, channel, operands, functionInfo)
        {
        }

        protected override CtrlRTFormulaDBOperation Operation
        {
            // This enum value is what distinguishes this channel from the other cycle functions
            // here; the constructor body is empty and all setup goes through the base constructor.
            get { return CtrlRTFormulaDBOperation.FDB_OT_CYCLE_HARMONIC_RMS; }
        }
    }
}
