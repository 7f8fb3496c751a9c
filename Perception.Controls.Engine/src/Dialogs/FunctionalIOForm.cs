using System.Windows.Forms;
using Perception.Controls.Engine.Properties;
using Perception.ILO.Engine.Interfaces;

namespace Perception.Controls.Engine.Dialogs
{
    /// <summary>
    /// The dialog of the mainframes' functional inputs and outputs (start/stop and the like): lists
    /// the connected mainframes of the acquisition system it is opened for.
    /// </summary>
    public class FunctionalIOForm : Form
    {
        public FunctionalIOForm(IAcquisitionSystem acquisitionSystem)
        {
            Text = Resources.IDS_LINK_FUNCTIONAL_IO;
            StartPosition = FormStartPosition.CenterParent;
            var list = new ListBox { Dock = DockStyle.Fill };
            if (acquisitionSystem?.Mainframes != null)
            {
                foreach (IMainframe mainframe in acquisitionSystem.Mainframes)
                    list.Items.Add(mainframe.Name + ": " + Resources.IDS_FUNCTIONALIO_STARTSTOP);
            }
            Controls.Add(list);
        }
    }
}
