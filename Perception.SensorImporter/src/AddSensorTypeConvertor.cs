/*
 * Holds two combo boxes under an info label, with OK and Cancel at the bottom. Both buttons set
 * DialogResult and close the dialog. The controls are public, so the caller fills the lists and
 * reads the chosen values.
 */
using System.Windows.Forms;
using Perception.DXperience;

namespace Perception.SensorImporter
{
    /// <summary>
    /// The dialog that adds or changes one conversion pair: a source value and the destination value it maps to.
    /// </summary>
    public class AddSensorTypeConvertor : PerceptionForm
    {
        public readonly Label InfoLabel = new Label { Dock = DockStyle.Top, Height = 40 };
        public readonly ComboBox cbxSourceValues = new ComboBox { Dock = DockStyle.Top };
        /// <summary>
        /// DropDownList allows only listed destinations, while the source box also takes typed
        /// text.
        /// </summary>
        public readonly ExComboBox cbxDestinationValue = new ExComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };

        public AddSensorTypeConvertor()
        {
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 34 };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            // Docking handles later controls first, so the button row takes the bottom. The info
            // label ends topmost, then the source box, then the destination box.
            Controls.Add(cbxDestinationValue);
            Controls.Add(cbxSourceValues);
            Controls.Add(InfoLabel);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new System.Drawing.Size(360, 130);
        }

        /// <summary>Selects the destination entry shown with that text.</summary>
        public void SetDestinationValue(string descriptiveDestination)
        {
            // With no exact match, FindStringExact gives -1, which clears the selection.
            cbxDestinationValue.SelectedIndex = cbxDestinationValue.FindStringExact(descriptiveDestination);
        }
    }
}
