/*
 * A docking pane that carries a pane type and an id, fixed at construction, and shows at most one
 * control filling the pane.
 */
using System.Windows.Forms;
using DevExpress.XtraBars.Docking;
using Perception.Interfaces;

namespace Perception.DXperience
{
    /// <summary>A docking pane of a known type, holding one control.</summary>
    public class DockPanelPlus : DockPanel, IDockingPane
    {
        public DockPanelPlus(PaneType paneType, int id)
        {
            PaneType = paneType;
            Id = id;
        }

        public PaneType PaneType { get; private set; }
        public int Id { get; private set; }

        /// <summary>The control the pane shows.</summary>
        public Control Control
        {
            // The first control in the container counts as the shown one; an empty pane gives
            // null.
            get { return ControlContainer.Controls.Count > 0 ? ControlContainer.Controls[0] : null; }
            set
            {
                // Clearing first keeps one control at most; setting null just empties the pane.
                ControlContainer.Controls.Clear();
                if (value == null)
                    return;
                value.Dock = DockStyle.Fill;
                ControlContainer.Controls.Add(value);
            }
        }
    }
}
