using System;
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

        /// <summary>Whether a menu item is allowed: it is unless restricted.</summary>
        public bool Allowed(MenuItemType item)
        {
            return !_restrictions.IsRestricted(item.ToString());
        }

        /// <summary>Restricts (or frees) a command by name.</summary>
        public void SetRestricted(string name, bool restricted)
        {
            _restrictions.SetRestricted(name, restricted);
            RestrictionsChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
