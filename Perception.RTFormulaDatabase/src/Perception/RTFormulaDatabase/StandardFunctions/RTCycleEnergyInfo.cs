/*
 * Describes the CycleEnergy formula function on top of RTCycleParamBaseInfo, which supplies the
 * ParameterNames used here to fill the localized description and example.
 */
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase.ParseStackItems;
using Perception.RTFormulaDatabase.Properties;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
    public sealed class RTCycleEnergyInfo : RTCycleParamBaseInfo
    {
        /// <summary>
        /// Builds the channel with this descriptor as its function info; this override itself
        /// checks no operands.
        /// </summary>
        internal override RTFDBChannelBase CreateRTFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands)
        {
            return new RTCycleEnergy(mf, channel, operands, this);
        }

        public static string Name => @"CycleEnergy";

        internal override string FunctionName => Name;

        public override string Description => string.Format(Resources.IDSDescriptionCycleEnergy, ParameterNames[0], ParameterNames[1]);

        /// <summary>
        /// The ?. operator passes a null name on to the format call as null instead of throwing.
        /// </summary>
        public override string Example => string.Format(Resources.IDSExampleCycleEnergy, Name, ParameterNames[1]?.ToLower());
    }
}
