using System.Configuration;

namespace Perception.Sheets.eDrive
{
    /// <summary>
    /// The eDrive sheet's user settings: the setup template last chosen and whether the sheet has started before. It
    /// stands in the sheet's namespace, not in .Properties: there the name Settings would find the namespace
    /// Perception.Sheets.Settings first.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings s_default = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return s_default; }
        }

        /// <summary>The PWTemplateType (as an int) the setup panel is built for.</summary>
        [UserScopedSetting]
        [DefaultSettingValue("-1")]
        public int TemplateType
        {
            get { return (int)this["TemplateType"]; }
            set { this["TemplateType"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool FirstTimeStarted
        {
            get { return (bool)this["FirstTimeStarted"]; }
            set { this["FirstTimeStarted"] = value; }
        }
    }
}
