/*
 * A settings page with two licence-related check boxes. Each is seeded from its saved setting when
 * the page is built and is read back by name through the base panel.
 */
namespace Perception.Settings.Controls
{
    /// <summary>The editor of the Security page.</summary>
    internal class SecurityControl : SettingsPanel
    {
        public SecurityControl()
        {
            AddCheck("AskStartInFreeModeWhenNoLicense", "Ask to start in free mode when no licence is found");
            AddCheck("CheckNetworkKey", "Look for a network key");
            // Setting these before the AddCheck calls would throw, because SetBool looks each box
            // up by the name given there.
            Setting_AskStartInFreeModeWhenNoLicense = Perception.Properties.Settings.Default.AskStartInFreeModeWhenNoLicense;
            Setting_CheckNetworkKey = Perception.Properties.Settings.Default.CheckNetworkKey;
        }

        internal bool Setting_AskStartInFreeModeWhenNoLicense { get { return GetBool("AskStartInFreeModeWhenNoLicense"); } set { SetBool("AskStartInFreeModeWhenNoLicense", value); } }
        internal bool Setting_CheckNetworkKey { get { return GetBool("CheckNetworkKey"); } set { SetBool("CheckNetworkKey", value); } }
    }
}
