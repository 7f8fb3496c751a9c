using DevExpress.XtraBars.Docking;
using Perception.Interfaces;

namespace Perception.DXperience
{
    /// <summary>The dock manager of a workbook: its panes have a pane type.</summary>
    public class DockManagerPlus : DockManager
    {
        public DockPanelPlus AddPanel(DockingStyle dock, PaneType paneType, int id)
        {
            var panel = new DockPanelPlus(paneType, id);
            AddPanel(panel, dock);
            return panel;
        }
    }
}
