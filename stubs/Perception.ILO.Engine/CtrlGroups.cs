// Stand-in for the engine's group list (COM type library Perception.ILO.Engine): holds the group of all recorders.
namespace Perception.ILO.Engine
{
    public class CtrlGroups
    {
        private readonly CtrlGroup _groupAll = new CtrlGroup();

        public CtrlGroup GroupAll { get { return _groupAll; } }
    }
}
