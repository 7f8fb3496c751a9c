using System;
using System.Windows.Forms;
using Perception.PowerWizard.Interfaces;

namespace Perception.Sheets.eDrive
{
    /// <summary>
    /// Lets the user choose the application (setup template) of the eDrive sheet. Without the basic power method
    /// the basic templates are not offered.
    /// </summary>
    public class ApplicationModeForm : Form
    {
        private readonly ListBox _templates = new ListBox { Dock = DockStyle.Fill };

        public ApplicationModeForm(bool showBasicPowerMethod, PWTemplateType templateType)
        {
            Text = "Application";
            StartPosition = FormStartPosition.CenterParent;
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            AcceptButton = ok;
            CancelButton = cancel;
            Controls.Add(_templates);
            Controls.Add(buttons);

            foreach (PWTemplateType template in Enum.GetValues(typeof(PWTemplateType)))
            {
                if (!showBasicPowerMethod && (template == PWTemplateType.Basic_Mains || template == PWTemplateType.Basic_eMachine))
                    continue;
                if (!_templates.Items.Contains(template))
                    _templates.Items.Add(template);
            }
            // A template never chosen (or not offered) stands for ePowerMeter, the one the sheet builds its panel for then.
            _templates.SelectedItem = _templates.Items.Contains(templateType) ? templateType : PWTemplateType.ePowerMeter;
            _templates.DoubleClick += (s, e) => { DialogResult = DialogResult.OK; };
        }

        /// <summary>The template chosen.</summary>
        public PWTemplateType GetTemplateType()
        {
            return _templates.SelectedItem is PWTemplateType template ? template : PWTemplateType.ePowerMeter;
        }
    }
}
