/*
 * Keeps the list of a workbook's docking panes that were added through it, creating each on the
 * owner's dock manager, finding them by pane type and removing them all on Clear.
 */
using System.Collections.Generic;
using DevExpress.XtraBars.Docking;
using Perception.Interfaces;
using Perception.UserKeys;

namespace Perception.DXperience
{
    /// <summary>The docking panes of a workbook.</summary>
    public class DockingPanes
    {
        private readonly DXperience _owner;
        private readonly List<DockPanelPlus> _panels = new List<DockPanelPlus>();

        internal DockingPanes(DXperience owner)
        {
            _owner = owner;
        }

        public List<DockPanelPlus> Panels { get { return _panels; } }

        public bool FindPanelsByType(PaneType paneType, out List<DockPanelPlus> panels)
        {
            panels = _panels.FindAll(p => p.PaneType == paneType);
            return panels.Count > 0;
        }

        /// <summary>
        /// Same search as the other overload, handing the panes out as IDockingPane.
        /// </summary>
        public bool FindPanelsByType(PaneType paneType, out List<IDockingPane> panes)
        {
            List<DockPanelPlus> panels;
            bool found = FindPanelsByType(paneType, out panels);
            panes = panels.ConvertAll(p => (IDockingPane)p);
            return found;
        }

        /// <summary>Adds a pane showing the keys of a user key group, its id from the group's resource id.</summary>
        public DockPanelPlus AddUserKeyGroupControl(IUserKeyGroup userKeyGroup)
        {
            int id;
            // A resource id that is not a whole number leaves id at 0, e.g. "7" gives 7 and "abc"
            // gives 0.
            int.TryParse(userKeyGroup.ResourceId, out id);
            // Needs the dock manager from SetDXperience; the pane docks on the right.
            DockPanelPlus panel = _owner.DockManager.AddPanel(DockingStyle.Right, PaneType.UserKeyGroup, id);
            panel.Text = userKeyGroup.Name;
            panel.Control = userKeyGroup.KeysControl;
            _panels.Add(panel);
            return panel;
        }

        public void Clear()
        {
            // Only panes in this list leave the dock manager, then the list is emptied.
            foreach (DockPanelPlus panel in _panels)
                _owner.DockManager.RemovePanel(panel);
            _panels.Clear();
        }
    }
}
