namespace Perception
{
    /// <summary>The password that guards the restrictions; required once one is set.</summary>
    public class RestrictionsPassword
    {
        private string _password;

        public bool PasswordRequired { get { return !string.IsNullOrEmpty(_password); } }

        /// <summary>The password as kept in the restrictions file.</summary>
        internal string Password { get { return _password ?? string.Empty; } }

        public void SetPassword(string password)
        {
            _password = password;
        }

        public bool Check(string password)
        {
            return !PasswordRequired || _password == password;
        }
    }
}
