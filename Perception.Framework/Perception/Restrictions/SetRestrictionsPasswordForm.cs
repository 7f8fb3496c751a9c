/*
 * Dialog that sets the restrictions password without asking for the current one.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Perception.Restrictions
{
    /// <summary>Sets the password that guards the restrictions.</summary>
    public class SetRestrictionsPasswordForm : Perception.Dialogs.SimpleDialog
    {
        private readonly TextBox _password = new TextBox { UseSystemPasswordChar = true, Location = new Point(12, 40), Width = 200 };

        public SetRestrictionsPasswordForm() : base("Set password", "New password:", true)
        {
            Controls.Add(_password);
            _password.BringToFront();
        }

        /// <summary>
        /// Only an OK close stores the entry. An empty entry means no password is required, because
        /// RestrictionsPassword treats empty like none.
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            if (DialogResult == DialogResult.OK)
                PerceptionObjectManager.Instance.RestrictionsObjectManager.RestrictionsPassword.SetPassword(_password.Text);
            base.OnFormClosed(e);
        }
    }
}
