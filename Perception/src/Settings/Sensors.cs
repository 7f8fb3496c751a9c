/*
 * Links the UserSensorDBSensorsOnly and ThermoCoupleColorCodeANSI options to the Sensors panel.
 * Apply copies the two checkbox values into Properties.Settings.Default, and Default resets the
 * checkboxes from each setting's declared default.
 */
using System;
using System.Configuration;
using System.Windows.Forms;
using Perception.Settings.Controls;

namespace Perception.Settings
{
    class Sensors : ISettingsControl
    {
        /// <summary>
        /// CreateUserControl creates this panel, and Apply and Default use it, so the panel must
        /// exist before either is called.
        /// </summary>
        SensorsControl m_SensorsControl = null;

        /// <summary>
        /// Save all changes made within configuration panel
        /// </summary>
        public bool Apply()
        {
            Perception.Properties.Settings.Default.UserSensorDBSensorsOnly = m_SensorsControl.Setting_UserSensorDBSensorsOnly;

            Perception.Properties.Settings.Default.ThermoCoupleColorCodeANSI = m_SensorsControl.Setting_ANSI_ColorCode;

            return true;
        }

        /// <summary>
        /// Revert back to default settings (<see cref="Properties.Settings.Default"/>
        /// </summary>
        public void Default()
        {
            // When a name is absent from the settings, the matching checkbox keeps the user's last
            // choice.
            SettingsProperty property = Perception.Properties.Settings.Default.Properties["UserSensorDBSensorsOnly"];
            if (property != null)
                m_SensorsControl.Setting_UserSensorDBSensorsOnly = (bool)Convert.ChangeType(property.DefaultValue, property.PropertyType);

            property = Perception.Properties.Settings.Default.Properties["ThermoCoupleColorCodeANSI"];
            if (property != null)
                m_SensorsControl.Setting_ANSI_ColorCode = (bool)Convert.ChangeType(property.DefaultValue, property.PropertyType);
        }

        public System.Windows.Forms.UserControl CreateUserControl()
        {
            if (m_SensorsControl == null || m_SensorsControl.IsDisposed)
            {
                m_SensorsControl = new SensorsControl();
            }
            return m_SensorsControl;
        }
    }
}
