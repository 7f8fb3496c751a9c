namespace Perception.Settings.Controls
{
    /// <summary>The editor of the Perception keys page: the keys configuration text ("group;key;key...").</summary>
    internal class PerceptionKeysSettingUserControl : SettingsPanel
    {
        public PerceptionKeysSettingUserControl(KeysSettingsControl page)
        {
            var box = AddText("Configuration", "Perception keys");
            box.Text = string.IsNullOrEmpty(page.newConfiguration) ? Perception.Properties.Settings.Default.PreferencePerceptionKeys : page.newConfiguration;
            box.TextChanged += (s, e) => page.newConfiguration = box.Text;
        }
    }
}
