/*
 * Dialog that removes the restrictions password after the current one is entered and the dialog is
 * confirmed with OK.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Perception.Restrictions
{
    /// <summary>Clears the restrictions password; the password must be given.</summary>
    public class ClearRestrictionsPasswordForm : Perception.Dialogs.SimpleDialog
    {
        private readonly TextBox _password = new TextBox { UseSystemPasswordChar = true, Location = new Point(12, 40), Width = 200 };

        public ClearRestrictionsPasswordForm() : base("Clear password", "Restrictions password:", true)
        {
            Controls.Add(_password);
            _password.BringToFront();
        }

        /// <summary>
        /// An OK or Yes close with a wrong password warns and cancels the close, keeping the dialog
        /// open.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            e.Cancel = EnterRestrictionsPasswordForm.RefusedPassword(this, PerceptionObjectManager.Instance.RestrictionsObjectManager.RestrictionsPassword.Check(_password.Text));
            base.OnFormClosing(e);
        }

        /// <summary>
        /// Setting null makes PasswordRequired false, so every later Check passes until a password
        /// is set again. The recheck keeps a wrong entry from clearing it.
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            RestrictionsPassword password = PerceptionObjectManager.Instance.RestrictionsObjectManager.RestrictionsPassword;
            if (DialogResult == DialogResult.OK && password.Check(_password.Text))
                password.SetPassword(null);
            base.OnFormClosed(e);
        }
    }
}
