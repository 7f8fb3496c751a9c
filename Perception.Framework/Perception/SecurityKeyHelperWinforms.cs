using System.Windows.Forms;

namespace Perception
{
    /// <summary>
    /// Updates and checks the security key from the user interface. No key can be read here: an update is
    /// refused with its reason, and the key is never valid.
    /// </summary>
    public class SecurityKeyHelperWinforms
    {
        private static readonly SecurityKeyHelperWinforms s_instance = new SecurityKeyHelperWinforms();

        public static SecurityKeyHelperWinforms Instance { get { return s_instance; } }

        public bool UpdateKey(IWin32Window owner, out string errorComment)
        {
            errorComment = "No security key found.";
            return false;
        }

        public bool CheckValidity(bool notify, out bool keyPresent, out bool keyValid, out string message)
        {
            keyPresent = false;
            keyValid = false;
            message = "No security key found.";
            return false;
        }
    }
}
