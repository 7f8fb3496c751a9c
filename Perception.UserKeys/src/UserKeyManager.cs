using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Perception.Interfaces;
using Perception.UserKeys.Scripting;

namespace Perception.UserKeys
{
    /// <summary>The program's user key groups, its script manager and the pool values its keys set.</summary>
    public class UserKeyManager
    {
        private static readonly UserKeyManager s_instance = new UserKeyManager();
        private readonly List<IUserKeyGroup> _groups = new List<IUserKeyGroup>();
        private readonly ScriptManager _scriptManager = new ScriptManager();
        private readonly PoolValuesManager _poolValuesManager = new PoolValuesManager();

        /// <summary>The script manager offers the cursor-navigation actions of this assembly.</summary>
        private UserKeyManager()
        {
            var actions = new IScriptAction[]
            {
                new GoToNextLocalMaxScriptAction(), new GoToPrevLocalMaxScriptAction(),
                new GoToNextLocalMinScriptAction(), new GoToPrevLocalMinScriptAction(),
                new GoToNextMarkerScriptAction(), new GoToPrevMarkerScriptAction(),
                new GoToNextTriggerScriptAction(), new GoToPrevTriggerScriptAction(),
                new GoToNextVoiceMarkScriptAction(), new GoToPrevVoiceMarkScriptAction(),
                new GoToPrevLevelCrossingScriptAction(), new GotoSpecifiedPositionScriptAction(),
            };
            foreach (IScriptAction action in actions)
                _scriptManager.RegisterAction(action);
        }

        public static UserKeyManager Instance { get { return s_instance; } }

        public ScriptManager ScriptManager { get { return _scriptManager; } }
        public PoolValuesManager PoolValuesManager { get { return _poolValuesManager; } }
        public IList<IUserKeyGroup> UserKeyGroups { get { return _groups; } }

        /// <summary>Scripts (macros) run only with an enterprise package on the security key, as the main program decides.</summary>
        public bool MacrosAllowed
        {
            get
            {
                return SecurityKeyHelper.Instance.OptionAllowed(PerceptionOptions.PackageEnterprise)
                    || SecurityKeyHelper.Instance.OptionAllowed(PerceptionOptions.PackageViewerEnterprise);
            }
        }

        /// <summary>Whether the keys give times relative to the trigger (the keys' context menu switches it).</summary>
        public bool UseRelativeTimeToTrigger { get; set; }

        public IUserKeyGroup CreateNewUserKeyGroup(string name, string resourceId, ScriptManager scriptManager)
        {
            return new UserKeyGroup(name, resourceId);
        }

        public void AddUserKeyGroup(IUserKeyGroup group)
        {
            if (!_groups.Contains(group))
                _groups.Add(group);
        }

        /// <summary>
        /// Edits the cursor navigation keys: the display cursor keys of the first user key pane shown (a closed pane's
        /// keys are disposed). None when no pane is shown.
        /// </summary>
        public DialogResult EditCursorNavigationProperties(IWin32Window owner)
        {
            UserKeysControl keys = _groups.Select(g => g.KeysControl).OfType<UserKeysControl>().FirstOrDefault(c => !c.IsDisposed);
            return keys == null ? DialogResult.None : keys.DisplayCursorKeys.EditProperties(owner);
        }
    }
}
