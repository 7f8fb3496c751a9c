/*
 * Links the two licensing options on the Security panel to the application settings. Apply copies
 * both checkbox values into Properties.Settings.Default, and Default resets the checkboxes from
 * each setting's declared default without storing anything.
 */
using System;
using System.Configuration;
using System.Windows.Forms;
using Perception;
using Perception.Settings.Controls;

namespace Perception.Settings
{
    class Security : ISettingsControl
    {
        /// <summary>
        /// This is null until CreateUserControl runs, and both Apply and Default use it, so the
        /// panel has to be created first.
        /// </summary>
        SecurityControl m_SecurityControl = null;

		/// <summary>
		/// Save all changes made within configuration panel
		/// </summary>
        public bool Apply()
        {
            Perception.Properties.Settings.Default.CheckNetworkKey = m_SecurityControl.Setting_CheckNetworkKey;
            Perception.Properties.Settings.Default.AskStartInFreeModeWhenNoLicense = m_SecurityControl.Setting_AskStartInFreeModeWhenNoLicense;

            return true;
        }

		/// <summary>
		/// Revert back to default settings (<see cref="Properties.Settings.Default"/>
		/// </summary>
        public void Default()
        {
            // A setting missing from the collection leaves its checkbox unchanged, and an existing
            // one has its declared default converted to bool.
            SettingsProperty property = Perception.Properties.Settings.Default.Properties["CheckNetworkKey"];
            if (property != null)
                m_SecurityControl.Setting_CheckNetworkKey = (bool)Convert.ChangeType(property.DefaultValue, property.PropertyType);

            property = Perception.Properties.Settings.Default.Properties["AskStartInFreeModeWhenNoLicense"];
            if (property != null)
                m_SecurityControl.Setting_AskStartInFreeModeWhenNoLicense = (bool)Convert.ChangeType(property.DefaultValue, property.PropertyType);
        }

        public System.Windows.Forms.UserControl CreateUserControl()
        {
            if (m_SecurityControl == null || m_SecurityControl.IsDisposed)
            {
                m_SecurityControl = new SecurityControl();
            }
            return m_SecurityControl;
        }
    }
}
