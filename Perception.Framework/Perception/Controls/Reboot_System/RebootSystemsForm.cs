/*
 * Lists the mainframes of a newly created acquisition system in a checked list, and when the
 * dialog's accept button is clicked calls Reboot on each checked mainframe in list order.
 */
using System.Drawing;
using System.Windows.Forms;
using Perception.ILO.Engine;

namespace Perception.Controls.Reboot_System
{
    /// <summary>Lists the connected mainframes; OK reboots those checked, through the engine.</summary>
    public class RebootSystemsForm : Perception.Dialogs.SimpleDialog
    {
        /// <summary>
        /// DisplayMember "Name" shows each mainframe by its Name property rather than its ToString.
        /// </summary>
        private readonly CheckedListBox _mainFrames = new CheckedListBox { Location = new Point(12, 34), Size = new Size(356, 64), CheckOnClick = true, DisplayMember = "Name" };

        public RebootSystemsForm()
            : base("Reboot systems", "Mainframes to reboot:", true)
        {
            foreach (CtrlMainFrame mainFrame in CtrlAcquisitionSystemFactory.Create().MainFrames)
                _mainFrames.Items.Add(mainFrame);
            Controls.Add(_mainFrames);
            // Keeps the list above any base dialog control overlapping the same area.
            _mainFrames.BringToFront();
            ((Button)AcceptButton).Click += (sender, e) =>
            {
                // With nothing checked no mainframe is rebooted.
                foreach (CtrlMainFrame mainFrame in _mainFrames.CheckedItems)
                    mainFrame.Reboot();
            };
        }
    }
}
