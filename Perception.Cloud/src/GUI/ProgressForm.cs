using System;
using System.Drawing;
using System.Windows.Forms;

namespace Perception.Cloud.GUI
{
    /// <summary>
    /// Progress of an upload (steps Zipping, Encrypting, Uploading) or of an offline save. Close is enabled once
    /// the work has finished or failed.
    /// </summary>
    public class ProgressForm : WizardForm
    {
        /// <summary>
        /// All three step markers are three characters wide, and the step labels use a monospace
        /// font, so the step names stay aligned whatever state they show.
        /// </summary>
        private const string cWaiting = "   ";
        private const string cBusy = ">  ";
        private const string cDone = "OK ";

        private readonly Label zippingLabel;
        private readonly Label encryptingLabel;
        private readonly Label uploadingLabel;
        private readonly ProgressBar progressBar;
        private readonly Label statusLabel;
        private readonly Button closeButton;

        public ProgressForm(string title)
            : base(title, "Sending the data")
        {
            // Without a control box the title bar offers no way to close, so the form closes only
            // through the Close button once it is enabled.
            ControlBox = false;
            zippingLabel = AddStep("zippingLabel", "Zipping", 12);
            encryptingLabel = AddStep("encryptingLabel", "Encrypting", 36);
            uploadingLabel = AddStep("uploadingLabel", "Uploading", 60);
            progressBar = new ProgressBar { Name = "progressBar", Location = new Point(12, 96), Width = 440, Minimum = 0, Maximum = 100 };
            statusLabel = new Label { Name = "statusLabel", Location = new Point(12, 128), Size = new Size(440, 90) };
            Content.Controls.Add(progressBar);
            Content.Controls.Add(statusLabel);
            closeButton = AddButton("closeButton", "Close", DialogResult.OK);
            // Finish enables it, after a finish state or an error state.
            closeButton.Enabled = false;
        }

        public void SetProgressText(string text)
        {
            statusLabel.Text = text;
        }

        public void SetProgress(int value, bool increment)
        {
            // ProgressBar.Value throws outside Minimum..Maximum, so the result is clamped to
            // 0..100; e.g. increment 30 at 85 gives 100, and -20 at 10 gives 0.
            progressBar.Value = Math.Max(0, Math.Min(100, increment ? progressBar.Value + value : value));
        }

        public void SetFinishState(string reportIdentifier, string contactAddress)
        {
            progressBar.Value = 100;
            statusLabel.Text = $"The upload is complete.\r\nReport id: {reportIdentifier}\r\nContact: {contactAddress}";
            Finish();
        }

        public void SetFileSavingFinishState()
        {
            progressBar.Value = 100;
            statusLabel.Text = "The data has been saved. Run CloudUploadTool.exe from the storage device on an online PC to finish the upload.";
            Finish();
        }

        public void SetErrorState(bool error)
        {
            // Passing false only restores the normal colour and leaves Close as it was.
            statusLabel.ForeColor = error ? Color.Red : SystemColors.ControlText;
            if (error)
            {
                Finish();
            }
        }

        public void HideSteps()
        {
            zippingLabel.Visible = false;
            encryptingLabel.Visible = false;
            uploadingLabel.Visible = false;
        }

        public void SetZippingBusy() => SetStep(zippingLabel, cBusy);

        public void SetZippingDone() => SetStep(zippingLabel, cDone);

        public void SetEncryptingBusy() => SetStep(encryptingLabel, cBusy);

        public void SetEncryptingDone() => SetStep(encryptingLabel, cDone);

        public void SetUploadingBusy() => SetStep(uploadingLabel, cBusy);

        public void SetUploadingDone() => SetStep(uploadingLabel, cDone);

        private void Finish()
        {
            closeButton.Enabled = true;
            // Makes Enter close the form once the work is over.
            AcceptButton = closeButton;
        }

        private static void SetStep(Label label, string state)
        {
            // Tag keeps the bare step name, so each call replaces the prefix instead of stacking a
            // new one.
            label.Text = state + label.Tag;
        }

        private Label AddStep(string name, string text, int top)
        {
            // The form's font size with a monospace face, so the state prefixes take equal width.
            var label = new Label { Name = name, Tag = text, Text = cWaiting + text, Location = new Point(12, top), AutoSize = true, Font = new Font(FontFamily.GenericMonospace, Font.Size) };
            Content.Controls.Add(label);
            return label;
        }
    }
}
