// Stand-in for the engine's group list (COM type library Perception.ILO.Engine): holds the group of all recorders.
namespace Perception.ILO.Engine
{
    public class CtrlGroups : System.Collections.IEnumerable
    {
        private readonly CtrlGroup _groupAll = new CtrlGroup();
        private readonly System.Collections.Generic.List<CtrlGroup> _groups = new System.Collections.Generic.List<CtrlGroup>();

        public CtrlGroup GroupAll { get { return _groupAll; } }

        public delegate void GroupChangedDelegate(object sender, CtrlGroup group);

        public event GroupChangedDelegate GroupAdded;
        public event GroupChangedDelegate GroupRemoved;

        /// <summary>The group of that name, or null.</summary>
        public CtrlGroup this[string name]
        {
            get { return _groups.Find(g => g.Name == name); }
        }

        /// <summary>Makes a group of that name and tells of it.</summary>
        public CtrlGroup CreateGroup(string name)
        {
            var group = new CtrlGroup(name);
            _groups.Add(group);
            GroupAdded?.Invoke(this, group);
            return group;
        }

        /// <summary>Removes the group and tells of it.</summary>
        public void RemoveGroup(CtrlGroup group)
        {
            if (_groups.Remove(group))
                GroupRemoved?.Invoke(this, group);
        }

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
