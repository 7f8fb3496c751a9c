// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine): the recorder groups of the system.
namespace Perception.ILO.Engine
{
    public class CtrlGroups
    {
        private readonly CtrlGroup _all = new CtrlGroup();

        /// <summary>The group of all recorders.</summary>
        public CtrlGroup GroupAll { get { return _all; } }
    }
}
