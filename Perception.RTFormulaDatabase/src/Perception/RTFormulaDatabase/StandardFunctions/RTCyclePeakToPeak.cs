/*
 * Adds the CyclePeakToPeak function on RTCycleParamBaseInfo, which validates the sync sample input
 * and cycle source. This class names the function, formats its texts and builds RTCyclePeakToPeak,
 * which forwards its operands to RTFunctionBase and selects FDB_OT_CYCLE_PTP.
 */
using Perception.RTFormulaDatabase.ParseStackItems;
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase.Properties;
using Perception.RTFormulaDatabase.Functions; // For IRTFunctionInfo

namespace Perception.RTFormulaDatabase.StandardFunctions
{
    public sealed class RTCyclePeakToPeakInfo : RTCycleParamBaseInfo
    {
        /// <summary>
        /// Called by the base class only after every operand has passed its checks; it just pairs
        /// the operands with this info object.
        /// </summary>
        internal override RTFDBChannelBase CreateRTFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands)
        {
            return new RTCyclePeakToPeak(mf, channel, operands, this);
        }
        
        public static string Name
        {
            get { return "CyclePeakToPeak"; }
        }

        internal override string FunctionName
        {
            get { return RTCyclePeakToPeakInfo.Name; }
        }

        public override string Description
        {
            get { return string.Format(Resources.IDSDescriptionCyclePeakToPeak, ParameterNames[0], ParameterNames[1]); }
        }

        public override string Example
        {
            get { return string.Format(Resources.IDSExampleCyclePeakToPeak, Name, ParameterNames[1]?.ToLower()); }
        }
    }

    public class RTCyclePeakToPeak : RTFunctionBase
    {
        internal RTCyclePeakToPeak(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands, IRTFunctionInfo functionInfo) : base(mf, channel, operands, functionInfo)
        {
        }

        protected override CtrlRTFormulaDBOperation Operation
        {
            get { return CtrlRTFormulaDBOperation.FDB_OT_CYCLE_PTP; }
        }
    }
}
