/*
 * Dialog that replaces the restrictions password. The old password is checked when the dialog
 * closes, and the new one is stored only after an OK close with the right old password.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Perception.Restrictions
{
    /// <summary>Changes the password that guards the restrictions; the old one must be given.</summary>
    public class ChangeRestrictionsPasswordForm : Perception.Dialogs.SimpleDialog
    {
        private readonly TextBox _old = new TextBox { UseSystemPasswordChar = true, Location = new Point(12, 40), Width = 170 };
        private readonly TextBox _new = new TextBox { UseSystemPasswordChar = true, Location = new Point(190, 40), Width = 170 };

        public ChangeRestrictionsPasswordForm() : base("Change password", "Old and new password:", true)
        {
            Controls.Add(_old);
            _old.BringToFront();
            Controls.Add(_new);
            _new.BringToFront();
        }

        /// <summary>
        /// An OK or Yes close with a wrong old password shows a warning and cancels the close, so
        /// the dialog stays open.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            e.Cancel = EnterRestrictionsPasswordForm.RefusedPassword(this, PerceptionObjectManager.Instance.RestrictionsObjectManager.RestrictionsPassword.Check(_old.Text));
            base.OnFormClosing(e);
        }

        /// <summary>
        /// The old password is checked again before saving. When no password is set, Check accepts
        /// any old entry. An empty new password leaves none required.
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            RestrictionsPassword password = PerceptionObjectManager.Instance.RestrictionsObjectManager.RestrictionsPassword;
            if (DialogResult == DialogResult.OK && password.Check(_old.Text))
                password.SetPassword(_new.Text);
            base.OnFormClosed(e);
        }
    }
}
