using Perception.ILO.Engine;

namespace Perception.EngineCommon
{
    /// <summary>The acquisition engine of the process.</summary>
    public static class EngineHelper
    {
        public static CtrlAcquisitionSystem Engine
        {
            get { return CtrlAcquisitionSystemFactory.Create(); }
        }
    }
}
