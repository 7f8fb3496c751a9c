// Stand-in for the engine's group list (COM type library Perception.ILO.Engine): holds the group of all recorders.
namespace Perception.ILO.Engine
{
    public class CtrlGroups : System.Collections.IEnumerable
    {
        private readonly CtrlGroup _groupAll = new CtrlGroup();
        private readonly System.Collections.Generic.List<CtrlGroup> _groups = new System.Collections.Generic.List<CtrlGroup>();

        public CtrlGroup GroupAll { get { return _groupAll; } }

        /// <summary>Adds a group of recorders (a test or a start setting sets the system up).</summary>
        public void Add(CtrlGroup group)
        {
            _groups.Add(group);
        }

        /// <summary>The groups of recorders.</summary>
        public System.Collections.IEnumerator GetEnumerator()
        {
            return _groups.GetEnumerator();
        }
    }
}
