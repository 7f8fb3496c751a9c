using Perception.ILO.Engine;

namespace Perception.RTFormulaDatabase
{
    /// <summary>A constant every formula of a sheet can use (Pi, e); it is no line of the sheet and cannot be edited.</summary>
    internal class RTSystemConstant : RTFormula
    {
        internal RTSystemConstant(RTFormulas owner, int lineNumber, int channelId)
            : base(owner, lineNumber, "System.Constants.", channelId)
        {
        }

        internal override bool HasTextLine
        {
            get { return false; }
        }

        public override Capabilities GetCapabilities(RTFormulaCapabilities capability)
        {
            return new Capabilities(CtrlSettingUsage.Locked);
        }
    }
}
