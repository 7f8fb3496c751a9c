using Perception.ILO.Engine;

namespace Perception.EngineCommon
{
    /// <summary>The acquisition engine of the process.</summary>
    public static class EngineHelper
    {
        /// <summary>
        /// True when both references are the same COM object (or both null).
        /// </summary>
        public static bool ComObjectsEqual(object a, object b)
        {
            if (a == null || b == null)
                return a == null && b == null;
            return ReferenceEquals(a, b) || a.Equals(b);
        }

        public static CtrlAcquisitionSystem Engine
        {
            get { return CtrlAcquisitionSystemFactory.Create(); }
        }
    }
}
