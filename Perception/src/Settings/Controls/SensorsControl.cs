/*
 * A settings page with two sensor check boxes, the ANSI thermocouple colour code and limiting the
 * choice to the user sensor database, each seeded from its saved setting.
 */
namespace Perception.Settings.Controls
{
    /// <summary>The editor of the Sensors page.</summary>
    internal class SensorsControl : SettingsPanel
    {
        public SensorsControl()
        {
            AddCheck("ANSI_ColorCode", "Thermocouple colours after ANSI");
            AddCheck("UserSensorDBSensorsOnly", "Only sensors of the user sensor database");
            Setting_ANSI_ColorCode = Perception.Properties.Settings.Default.ThermoCoupleColorCodeANSI;
            Setting_UserSensorDBSensorsOnly = Perception.Properties.Settings.Default.UserSensorDBSensorsOnly;
        }

        /// <summary>
        /// The editor key differs from the saved setting ThermoCoupleColorCodeANSI; the two are
        /// paired only in the constructor.
        /// </summary>
        internal bool Setting_ANSI_ColorCode { get { return GetBool("ANSI_ColorCode"); } set { SetBool("ANSI_ColorCode", value); } }
        internal bool Setting_UserSensorDBSensorsOnly { get { return GetBool("UserSensorDBSensorsOnly"); } set { SetBool("UserSensorDBSensorsOnly", value); } }
    }
}
