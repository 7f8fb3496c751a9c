using System.Drawing;
using System.Windows.Forms;
using Perception.Common;

namespace Perception.Restrictions
{
    /// <summary>
    /// Asks for the restrictions password: OK with the right one, Yes to set a new one (also only with the right one); a
    /// wrong one is told and the dialog stays.
    /// </summary>
    public class EnterRestrictionsPasswordForm : Perception.Dialogs.SimpleDialog
    {
        private readonly TextBox _password = new TextBox { UseSystemPasswordChar = true, Location = new Point(12, 40), Width = 200 };

        public EnterRestrictionsPasswordForm() : base("Password", "Restrictions password:", true)
        {
            Controls.Add(_password);
            _password.BringToFront();
            Controls.Add(new Button { Text = "New password...", DialogResult = DialogResult.Yes, Location = new Point(12, 104), Size = new Size(120, 26) });
        }

        public string Password
        {
            get { return _password.Text; }
            set { _password.Text = value; }
        }

        /// <summary>Whether the password entered is the restrictions password.</summary>
        public bool PasswordValid
        {
            get { return PerceptionObjectManager.Instance.RestrictionsObjectManager.RestrictionsPassword.Check(_password.Text); }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            e.Cancel = RefusedPassword(this, PasswordValid);
            base.OnFormClosing(e);
        }

        /// <summary>Tells a dialog answered OK or Yes with a wrong password so; true then (the dialog is to stay).</summary>
        internal static bool RefusedPassword(Form dialog, bool valid)
        {
            if (valid || (dialog.DialogResult != DialogResult.OK && dialog.DialogResult != DialogResult.Yes))
                return false;
            PerceptionMessageBox.Show(dialog, "Wrong password.", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return true;
        }
    }
}
