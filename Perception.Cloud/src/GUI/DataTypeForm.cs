/*
 * First wizard page, choosing between the program's diagnostics data and files picked by the user.
 * SelectedDataType reads the two radio buttons, and SetRadioButton preselects one of them. OK
 * means Next and Cancel ends the wizard.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Perception.Cloud.GUI
{
    /// <summary>
    /// First page of the wizard: upload the program's diagnostics data or files and folders of the user's choice.
    /// </summary>
    public class DataTypeForm : WizardForm
    {
        public enum UploadDataType
        {
            None,
            PerceptionData,
            CustomData
        }

        private readonly RadioButton perceptionDataRadioButton;
        private readonly RadioButton customDataRadioButton;

        public DataTypeForm(string title)
            : base(title, "What would you like to upload?")
        {
            perceptionDataRadioButton = new RadioButton { Name = "perceptionDataRadioButton", Text = "Perception diagnostics data", Location = new Point(12, 12), AutoSize = true };
            customDataRadioButton = new RadioButton { Name = "customDataRadioButton", Text = "Files and folders of my choice", Location = new Point(12, 40), AutoSize = true };
            // Both buttons share one container, so checking one of them unchecks the other.
            Content.Controls.Add(perceptionDataRadioButton);
            Content.Controls.Add(customDataRadioButton);
            CancelButton = AddButton("cancelButton", "Cancel", DialogResult.Cancel);
            AcceptButton = AddButton("nextButton", "Next >", DialogResult.OK);
        }

        /// <summary>
        /// Returns None while neither button is checked, for example when Next is pressed before
        /// SetRadioButton was called or any choice was made.
        /// </summary>
        public UploadDataType SelectedDataType
        {
            get
            {
                if (perceptionDataRadioButton.Checked)
                {
                    return UploadDataType.PerceptionData;
                }
                return customDataRadioButton.Checked ? UploadDataType.CustomData : UploadDataType.None;
            }
        }

        public void SetRadioButton(bool perceptionData)
        {
            perceptionDataRadioButton.Checked = perceptionData;
            // Setting both buttons explicitly makes the result hold even before the form is shown.
            customDataRadioButton.Checked = !perceptionData;
        }
    }
}
