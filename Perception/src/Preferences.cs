/*
 * Builds the set of settings pages, keyed by localized resource captions, and exposes it through
 * ISettings together with the application's default settings. Licence checks through
 * SecurityKeyHelper decide which optional pages are added. The remoting page needs the
 * RemoteControl option. Wake-on-LAN needs either mainframe option. The eDrive pages need the
 * eDrive option and also a first eDrive setup sheet that carries a PowerWizard setup. These checks
 * run only in the constructor, so later licence or sheet changes are not reflected in an existing
 * instance.
 */
using System;
using System.Configuration;
using System.Collections.Generic;

using Perception.Interfaces;
using Perception.Properties;

namespace Perception
{
    /// <summary>
    /// Manages the Application's Preferences
    /// </summary>
    internal class Preferences : ISettings
    {
        /// <summary>
        /// Maps each caption to its page control. Dictionary.Add throws ArgumentException on a
        /// duplicate key, so two resources with identical caption text would make construction
        /// fail.
        /// </summary>
        private Dictionary<String, ISettingsControl> m_SettingsControls;
   
        #region "Licensing"

        /// <summary>
        /// Asks the licence helper on every access; the result is not cached.
        /// </summary>
        internal static bool RemoteControlAllowed
        {
            get
            {
                bool isAllowed = false;
                var helper = SecurityKeyHelper.Instance;

                // must have RemoteControl license
                isAllowed = helper.OptionAllowed(PerceptionOptions.RemoteControl);

                return isAllowed;
            }
        }

        internal static bool HardwareControlAllowed
        {
            get
            {
                var helper = SecurityKeyHelper.Instance;
                bool isAllowed = helper.OptionAllowed(PerceptionOptions.SingleMainframe);
                // Either mainframe option is enough: with SingleMainframe false and MultiMainframe
                // true, the OR yields true.
                isAllowed |= helper.OptionAllowed(PerceptionOptions.MultiMainframe);

                return isAllowed;
            }
        }

        /// <summary>
        /// Checks return false at the first missing requirement, so SheetManager is queried only
        /// when the eDrive licence is present.
        /// </summary>
        internal static bool eDriveAllowed
        {
            get
            {
                // must have eDrive license
                var helper = SecurityKeyHelper.Instance;
                bool isAllowed = helper.OptionAllowed(PerceptionOptions.eDrive);
                if (!isAllowed)
                {
                    return false;
                }

                // but there must also be an eDriveSetup Sheet
                // AND it must have valid PowerWizard Setup
                var eDriveSetupSheets = SheetManager.Instance.GetAllOfType<IeDriveSetupSheet>();
                if (eDriveSetupSheets.Count <= 0)
                {
                    return false;
                }
                // Only the first eDrive setup sheet is examined; any further sheets have no effect
                // on the result.
                var eDriveSetupSheet = eDriveSetupSheets[0];
                if (eDriveSetupSheet == null)
                {
                    return false;
                }
                if (eDriveSetupSheet.PowerWizardSetup == null)
                {
                    return false;
                }

                return true;    // must be true to get this far
            }
        }

        #endregion

        public Preferences()
        {
            // The capacity of 12 is only a starting size. At least 15 pages are always added, and
            // 22 when every option passes, so the dictionary grows during construction.
            m_SettingsControls = new Dictionary<string, ISettingsControl>(12);

            // Application Settings
            m_SettingsControls.Add(Perception.Properties.Resources.IDS_SETTINGS_APP_GENERAL, new Perception.Settings.Display.General());
            m_SettingsControls.Add(Perception.Properties.Resources.IDS_SETTINGS_APP_STARTUP, new Perception.Settings.StartUp());

            // Optional pages are decided once here and inserted in their fixed position among the
            // unconditional ones.
            if (RemoteControlAllowed)
            {
                m_SettingsControls.Add(Perception.Properties.Resources.IDS_SETTINGS_APP_REMOTING, new Perception.Settings.Remoting());
            }

            m_SettingsControls.Add(Perception.Properties.Resources.IDS_SETTINGS_APP_SECURITY, new Perception.Settings.Security());
            m_SettingsControls.Add(Perception.Properties.Resources.IDS_SETTINGS_APP_WARNINGS, new Perception.Settings.Warnings());
            m_SettingsControls.Add(Perception.Properties.Resources.IDS_SETTINGS_APP_RECORDINGS, new Perception.Settings.Recordings());
            m_SettingsControls.Add(Perception.Properties.Resources.IDS_SETTINGS_APP_SENSORS, new Perception.Settings.Sensors());
            if (HardwareControlAllowed)
            {
                m_SettingsControls.Add(Perception.Properties.Resources.IDS_SETTINGS_APP_WAKEONLAN, new Perception.Settings.WakeOnLAN());
            }
            m_SettingsControls.Add(Perception.Properties.Resources.IDS_SETTINGS_APP_WORKBENCH, new Perception.Settings.WorkbenchSettings());
            m_SettingsControls.Add(Perception.Properties.Resources.IDS_SETTINGS_APP_PERCEPTION_KEYS, new Perception.Settings.KeysSettingsControl());

            // Display Settings
            m_SettingsControls.Add(Perception.Properties.Resources.IDS_SETTINGS_DISPLAY_LAYOUT, new Perception.Settings.Display.Layout());
            m_SettingsControls.Add(Perception.Properties.Resources.IDS_SETTINGS_DISPLAY_ANNOTATION, new Perception.Settings.Display.Annotation());
            m_SettingsControls.Add(Perception.Properties.Resources.IDS_SETTINGS_DISPLAY_YANNOTATION, new Perception.Settings.Display.YAnnotation());
            m_SettingsControls.Add(Perception.Properties.Resources.IDS_SETTINGS_DISPLAY_GRAPHICS, new Perception.Settings.Display.Graphics());
            m_SettingsControls.Add(Perception.Properties.Resources.IDS_SETTINGS_DISPLAY_AUTOLAYOUT, new Perception.Settings.Display.AutoLayout());
            m_SettingsControls.Add(Perception.Properties.Resources.IDS_SETTINGS_DISPLAY_ZOOMSTYLE, new Perception.Settings.Display.ZoomStyle());

            // Table Settings
            m_SettingsControls.Add(Perception.Properties.Resources.IDS_SETTINGS_USERTABLE_SETUP, new Perception.Settings.Table.TableSetup());

            // This also depends on SheetManager state, so the eDrive pages appear only if a
            // suitable setup sheet already exists when Preferences is constructed.
            if (eDriveAllowed)
            {
                // eDrive Settings
                m_SettingsControls.Add(Perception.Properties.Resources.IDS_SETTINGS_EDRIVE_GENERIC_UI_BEHAVIOR, new Perception.Settings.eDrive.eDriveSetupUIBehavior());
                m_SettingsControls.Add(Perception.Properties.Resources.IDS_SETTINGS_EDRIVE_GENERIC_SETUP_PARAMETERS, new Perception.Settings.eDrive.eDriveSetupParameters());
                m_SettingsControls.Add(Perception.Properties.Resources.IDS_SETTINGS_EDRIVE_GENERIC_AVERAGING, new Perception.Settings.eDrive.eDriveSetpointsSettings());
                m_SettingsControls.Add(Perception.Properties.Resources.IDS_SETTINGS_EDRIVE_GENERIC_MEAN_STDDEV, new Perception.Settings.eDrive.eDriveMeanStdDevSettings());
                m_SettingsControls.Add(Perception.Properties.Resources.IDS_SETTINGS_EDRIVE_OPTIONAL_ANALYSIS, new Perception.Settings.eDrive.eDriveOptionalAnalysisSettings());
            }
        }

        #region ISettings Implementation
        public ApplicationSettingsBase Settings
        {
            // Returns the generated Settings.Default singleton, so changes made through it are
            // seen application-wide.
            get { return Perception.Properties.Settings.Default; }
        }

        public Dictionary<string, ISettingsControl> SettingControls
        {
            // Returns the live dictionary, so callers that add or remove entries change this
            // instance's page set.
            get { return m_SettingsControls; }
        }
        #endregion
    }
}
