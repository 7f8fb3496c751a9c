using System;
using System.Text.RegularExpressions;
using Perception.Interfaces;

namespace Perception
{
    /// <summary>The objects outside programs reach through the program; holds the restrictions of the definer mode.</summary>
    public class PerceptionObjectManager : IPerceptionObjectManager
    {
        private static readonly PerceptionObjectManager s_instance = new PerceptionObjectManager();
        private readonly RestrictionsManager _restrictions = new RestrictionsManager();

        public static PerceptionObjectManager Instance { get { return s_instance; } }

        public IRestrictionsManager RestrictionsObjectManager { get { return _restrictions; } }

        public event EventHandler RestrictionsChanged;

        /// <summary>
        /// Whether a menu item is allowed: it is unless its command is restricted (under its handler's name, as the menu
        /// restrictions name it: HelpViewHelp is Menu_Help_ViewHelp); in the definer mode restricted items stay available.
        /// </summary>
        public bool Allowed(MenuItemType item)
        {
            return !_restrictions.IsRestricted("Menu_" + Regex.Replace(item.ToString(), "^[A-Z][a-z]+", "$0_"))
                || (Common.ProgramProvider.Program != null && Common.ProgramProvider.Program.DefinerMode);
        }

        /// <summary>Restricts (or frees) a command by name.</summary>
        public void SetRestricted(string name, bool restricted)
        {
            _restrictions.SetRestricted(name, restricted);
            RestrictionsChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
