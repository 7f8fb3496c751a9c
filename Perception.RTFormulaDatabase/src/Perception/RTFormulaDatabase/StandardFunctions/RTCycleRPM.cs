/*
 * Adds the CycleRPM function on RTCycleParamBaseInfo, reusing its validation, parameter names and
 * async-sample result. It replaces the first operand type with TcAngle, so the input must be of
 * that type instead of sync samples. RTCycleRPM forwards its operands to RTFunctionBase and
 * selects FDB_OT_CYCLE_RPM.
 */
using Perception.RTFormulaDatabase.ParseStackItems;
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase.Functions;
using Perception.RTFormulaDatabase.Properties;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
    public sealed class RTCycleRPMInfo : RTCycleParamBaseInfo
    {
        internal override RTFDBChannelBase CreateRTFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands)
        {
            return new RTCycleRPM(mf, channel, operands, this);
        }
        
        /// <summary>
        /// Keeps two entries to stay parallel with the inherited ParameterNames; the base
        /// validation loop indexes this array by operand position, so a shorter array would throw
        /// for the second operand.
        /// </summary>
        public override RTFunctionInputParameterType[] ParameterTypes
        {
            get
            {
                return new RTFunctionInputParameterType[]
                           {
                               RTFunctionInputParameterType.TcAngle,
                               RTFunctionInputParameterType.Cycles
                           };
            }
        }

        public static string Name
        {
            get { return "CycleRPM"; }
        }

        internal override string FunctionName
        {
            get { return RTCycleRPMInfo.Name; }
        }

        public override string Description
        {
            get { return string.Format(Resources.IDSDescriptionCycleRPM, ParameterNames[0], ParameterNames[1]); }
        }

        public override string Example
        {
            get { return string.Format(Resources.IDSExampleCycleRPM, Name, ParameterNames[1]?.ToLower()); }
        }
    }

    public class RTCycleRPM : RTFunctionBase
    {
        internal RTCycleRPM(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands, IRTFunctionInfo functionInfo) : base(mf, channel, operands, functionInfo)
        {
        }

        protected override CtrlRTFormulaDBOperation Operation
        {
            get { return CtrlRTFormulaDBOperation.FDB_OT_CYCLE_RPM; }
        }
    }
}
