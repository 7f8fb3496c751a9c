using System.Collections.Generic;
using System.Windows.Forms;

namespace Perception.UserKeys
{
    /// <summary>The program's user key groups and script manager. (Interim piece of part 036 for the main program.)</summary>
    public class UserKeyManager
    {
        private static readonly UserKeyManager s_instance = new UserKeyManager();
        private readonly List<IUserKeyGroup> _groups = new List<IUserKeyGroup>();
        private readonly ScriptManager _scriptManager = new ScriptManager();

        public static UserKeyManager Instance { get { return s_instance; } }

        public ScriptManager ScriptManager { get { return _scriptManager; } }
        public IList<IUserKeyGroup> UserKeyGroups { get { return _groups; } }

        public IUserKeyGroup CreateNewUserKeyGroup(string name, string resourceId, ScriptManager scriptManager)
        {
            return new UserKeyGroup(name, resourceId);
        }

        public void AddUserKeyGroup(IUserKeyGroup group)
        {
            if (!_groups.Contains(group))
                _groups.Add(group);
        }

        /// <summary>The cursor navigation keys have no properties to edit here.</summary>
        public DialogResult EditCursorNavigationProperties(IWin32Window owner)
        {
            return DialogResult.None;
        }
    }
}
