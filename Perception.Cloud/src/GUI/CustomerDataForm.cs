/*
 * Wizard page that collects optional contact details and returns them as metadata. Three labelled
 * text boxes sit on the base class's Content panel at fixed heights. Cancel, Upload and Back close
 * the page with Cancel, OK and No. Metadata builds a new dictionary on every read, with a key only
 * for each box that has text after trimming.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Perception.Cloud.GUI
{
    /// <summary>
    /// Contact data sent with the report. Metadata holds the fields the user filled in. Back answers No.
    /// </summary>
    public class CustomerDataForm : WizardForm
    {
        private readonly TextBox contactAddressTextBox;
        private readonly TextBox referenceTextBox;
        private readonly TextBox descriptionTextBox;

        public CustomerDataForm(string title)
            : base(title, "Contact data (optional)")
        {
            contactAddressTextBox = AddField("contactAddressTextBox", "E-mail address:", 12);
            referenceTextBox = AddField("referenceTextBox", "SELDAVIK contact:", 44);
            descriptionTextBox = AddField("descriptionTextBox", "Description:", 76);
            descriptionTextBox.Multiline = true;
            descriptionTextBox.Height = 100;

            // Through CancelButton and AcceptButton, Escape acts as Cancel and Enter as Upload;
            // Back has no key.
            CancelButton = AddButton("cancelButton", "Cancel", DialogResult.Cancel);
            AcceptButton = AddButton("uploadButton", "Upload", DialogResult.OK);
            AddButton("backButton", "< Back", DialogResult.No);
        }

        public Dictionary<string, string> Metadata
        {
            get
            {
                // Example: with only the description filled as "  Broken  ", the result is
                // {Description: "Broken"}.
                var metadata = new Dictionary<string, string>();
                AddIfFilled(metadata, "ContactAddress", contactAddressTextBox);
                AddIfFilled(metadata, "SELDAVIKReference", referenceTextBox);
                AddIfFilled(metadata, "Description", descriptionTextBox);
                return metadata;
            }
        }

        private static void AddIfFilled(Dictionary<string, string> metadata, string key, TextBox textBox)
        {
            // A box holding only whitespace counts as empty and adds no key.
            if (textBox.Text.Trim().Length > 0)
            {
                metadata.Add(key, textBox.Text.Trim());
            }
        }

        private TextBox AddField(string name, string text, int top)
        {
            // The label sits 3 pixels lower than its box so that the label text lines up with the
            // box text.
            Content.Controls.Add(new Label { Text = text, Location = new Point(12, top + 3), AutoSize = true });
            var textBox = new TextBox { Name = name, Location = new Point(140, top), Width = 310 };
            Content.Controls.Add(textBox);
            return textBox;
        }
    }
}
