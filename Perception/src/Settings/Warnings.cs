/*
 * Turns the application's warning and error dialogs on and off from the Warnings panel. Apply
 * copies twelve checkbox values into Properties.Settings.Default. Default walks the same twelve
 * setting names and resets each checkbox from its declared default. Several panel properties are
 * stored under different names, so the pairing of property and setting has to stay identical in
 * both methods. Both methods work through m_WarningsControl, which CreateUserControl must have
 * created.
 */
using System;
using System.Configuration;
using System.Windows.Forms;
using Perception.Settings.Controls;

namespace Perception.Settings
{
    class Warnings : ISettingsControl
    {
        /// <summary>
        /// This is null until CreateUserControl runs, and every Apply and Default call reads
        /// through it.
        /// </summary>
        WarningsControl m_WarningsControl = null;

		/// <summary>
		/// Save all changes made within configuration panel
		/// </summary>
        public bool Apply()
        {
            // For example, Setting_DialogOnRecordingDoubleClick is stored as
            // ShowRecordingDoubleClickWarning, and Setting_ShowSingleGroupRecorderWarning is
            // stored as ShowAllRecordersInOneGroupWarning.
            Perception.Properties.Settings.Default.ShowRecordingDoubleClickWarning = m_WarningsControl.Setting_DialogOnRecordingDoubleClick;
            Perception.Properties.Settings.Default.ShowFolderRemoveWarning = m_WarningsControl.Setting_ShowFolderRemoveWarning;
            Perception.Properties.Settings.Default.ShowDisplaySetupWarning = m_WarningsControl.Setting_ShowDisplaySetupWarning;
            Perception.Properties.Settings.Default.ShowLoadUsermodeChangedWarning = m_WarningsControl.Setting_ShowLoadUsermodeChangedWarning;
            Perception.Properties.Settings.Default.ShowAllRecordersInOneGroupWarning = m_WarningsControl.Setting_ShowSingleGroupRecorderWarning;

            // The performance error dialog and the performance warning dialog are kept as two
            // separate switches.
            Perception.Properties.Settings.Default.ShowPerformanceErrorDialog = m_WarningsControl.Setting_ShowPerformanceErrorDialog;
            Perception.Properties.Settings.Default.ShowPerformanceWarningDialog = m_WarningsControl.Setting_ShowPerformanceWarningDialog;

            // The sensor pair is written with not-found first while Default resets changed first,
            // which has no effect because each assignment stands alone.
            Perception.Properties.Settings.Default.ShowSensorNotFoundWarning = m_WarningsControl.Setting_ShowSensorNotFound;
            Perception.Properties.Settings.Default.ShowSensorSettingsChangedWarning = m_WarningsControl.Setting_ShowSensorChanged;

            // The unsupported hardware checkbox is stored under WarnForUnsupportedMF.
            Perception.Properties.Settings.Default.WarnForUnsupportedMF = m_WarningsControl.Setting_ShowUnsupportedHardwareChanged;

            // The system health error and warning checkboxes are stored as the two
            // ShowProblemProvider settings.
            Perception.Properties.Settings.Default.ShowProblemProviderErrorDialog = m_WarningsControl.Setting_ShowSystemHealthError;
            Perception.Properties.Settings.Default.ShowProblemProviderWarningDialog = m_WarningsControl.Setting_ShowSystemHealthWarning;

            return true;
        }

		/// <summary>
		/// Revert back to default settings (<see cref="Perception.Properties.Settings.Default"/>
		/// </summary>
        public void Default()
        {
            // Each reset follows the same pattern: look up the setting by name, skip it when the
            // lookup returns null, and otherwise convert the declared default to the setting's
            // type and unbox it as bool. The unboxing throws if the setting is not a bool, and a
            // default text of "True" ticks the checkbox.
            SettingsProperty property = Perception.Properties.Settings.Default.Properties["ShowRecordingDoubleClickWarning"];
            if (property != null)
                m_WarningsControl.Setting_DialogOnRecordingDoubleClick = (bool)Convert.ChangeType(property.DefaultValue, property.PropertyType);


            property = Perception.Properties.Settings.Default.Properties["ShowFolderRemoveWarning"];
            if (property != null)
                m_WarningsControl.Setting_ShowFolderRemoveWarning = (bool)Convert.ChangeType(property.DefaultValue, property.PropertyType);

            property = Perception.Properties.Settings.Default.Properties["ShowDisplaySetupWarning"];
            if (property != null)
                m_WarningsControl.Setting_ShowDisplaySetupWarning = (bool)Convert.ChangeType(property.DefaultValue, property.PropertyType);

            property = Perception.Properties.Settings.Default.Properties["ShowLoadUsermodeChangedWarning"];
            if (property != null)
                m_WarningsControl.Setting_ShowLoadUsermodeChangedWarning = (bool)Convert.ChangeType(property.DefaultValue, property.PropertyType);

            property = Perception.Properties.Settings.Default.Properties["ShowAllRecordersInOneGroupWarning"];
            if (property != null)
                m_WarningsControl.Setting_ShowSingleGroupRecorderWarning = (bool)Convert.ChangeType(property.DefaultValue, property.PropertyType);

            property = Perception.Properties.Settings.Default.Properties["ShowPerformanceErrorDialog"];
            if (property != null)
                m_WarningsControl.Setting_ShowPerformanceErrorDialog = (bool)Convert.ChangeType(property.DefaultValue, property.PropertyType);

            property = Perception.Properties.Settings.Default.Properties["ShowPerformanceWarningDialog"];
            if (property != null)
                m_WarningsControl.Setting_ShowPerformanceWarningDialog = (bool)Convert.ChangeType(property.DefaultValue, property.PropertyType);

            property = Perception.Properties.Settings.Default.Properties["ShowSensorSettingsChangedWarning"];
            if (property != null)
                m_WarningsControl.Setting_ShowSensorChanged = (bool)Convert.ChangeType(property.DefaultValue, property.PropertyType);

            property = Perception.Properties.Settings.Default.Properties["ShowSensorNotFoundWarning"];
            if (property != null)
                m_WarningsControl.Setting_ShowSensorNotFound = (bool)Convert.ChangeType(property.DefaultValue, property.PropertyType);


            // This reads its default from WarnForUnsupportedMF, the same setting that Apply writes
            // for this checkbox.
            property = Perception.Properties.Settings.Default.Properties["WarnForUnsupportedMF"];
            if (property != null)
                m_WarningsControl.Setting_ShowUnsupportedHardwareChanged = (bool)Convert.ChangeType(property.DefaultValue, property.PropertyType);


            // The two system health checkboxes are reset from the ShowProblemProvider settings
            // that Apply writes.
            property = Perception.Properties.Settings.Default.Properties["ShowProblemProviderErrorDialog"];
            if (property != null)
                m_WarningsControl.Setting_ShowSystemHealthError = (bool)Convert.ChangeType(property.DefaultValue, property.PropertyType);

            property = Perception.Properties.Settings.Default.Properties["ShowProblemProviderWarningDialog"];
            if (property != null)
                m_WarningsControl.Setting_ShowSystemHealthWarning = (bool)Convert.ChangeType(property.DefaultValue, property.PropertyType);
        }

        /// <summary>
        /// The panel is reused while it is alive and rebuilt after disposal, so Apply and Default
        /// act on the panel returned last.
        /// </summary>
        public System.Windows.Forms.UserControl CreateUserControl()
        {
            if (m_WarningsControl == null || m_WarningsControl.IsDisposed)
            {
                m_WarningsControl = new WarningsControl();
            }
            return m_WarningsControl;
        }
    }
}
