using System.Drawing;
using System.Windows.Forms;

namespace Perception.Restrictions
{
    /// <summary>Asks for the restrictions password; OK only with the right one.</summary>
    public class EnterRestrictionsPasswordForm : Perception.Dialogs.SimpleDialog
    {
        private readonly TextBox _password = new TextBox { UseSystemPasswordChar = true, Location = new Point(12, 40), Width = 200 };

        public EnterRestrictionsPasswordForm() : base("Password", "Restrictions password:", true)
        {
            Controls.Add(_password);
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
    }
}
