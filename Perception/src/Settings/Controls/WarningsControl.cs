/*
 * A settings page of twelve check boxes that choose which warning and error dialogs appear. Each
 * box is seeded from its saved setting. The page exposes each box as a bool property, keyed by the
 * box's name, through the base panel.
 */
namespace Perception.Settings.Controls
{
    /// <summary>The editor of the Warnings page: which warning and error dialogs are shown.</summary>
    internal class WarningsControl : SettingsPanel
    {
        public WarningsControl()
        {
            // Each check box takes 26 pixels, so the twelve boxes run from y 8 down to 8 + 12 × 26
            // = 320, which is the base panel's height.
            AddCheck("DialogOnRecordingDoubleClick", "Ask when a recording is double-clicked");
            AddCheck("ShowFolderRemoveWarning", "Warn before a folder is removed");
            AddCheck("ShowDisplaySetupWarning", "Warn about the display setup");
            AddCheck("ShowLoadUsermodeChangedWarning", "Warn when loading changes the user mode");
            AddCheck("ShowSingleGroupRecorderWarning", "Warn when all recorders are in one group");
            AddCheck("ShowPerformanceErrorDialog", "Show performance errors");
            AddCheck("ShowPerformanceWarningDialog", "Show performance warnings");
            AddCheck("ShowSensorNotFound", "Warn when a sensor is not found");
            AddCheck("ShowSensorChanged", "Warn when sensor settings changed");
            AddCheck("ShowUnsupportedHardwareChanged", "Warn about unsupported mainframes");
            AddCheck("ShowSystemHealthError", "Show system health errors");
            AddCheck("ShowSystemHealthWarning", "Show system health warnings");
            // These assignments must come after every AddCheck, because each setter looks its box
            // up by name and a missing key throws KeyNotFoundException.
            Setting_DialogOnRecordingDoubleClick = Perception.Properties.Settings.Default.ShowRecordingDoubleClickWarning;
            Setting_ShowFolderRemoveWarning = Perception.Properties.Settings.Default.ShowFolderRemoveWarning;
            Setting_ShowDisplaySetupWarning = Perception.Properties.Settings.Default.ShowDisplaySetupWarning;
            Setting_ShowLoadUsermodeChangedWarning = Perception.Properties.Settings.Default.ShowLoadUsermodeChangedWarning;
            // Here the editor key and the saved setting differ in name:
            // ShowSingleGroupRecorderWarning pairs with ShowAllRecordersInOneGroupWarning.
            Setting_ShowSingleGroupRecorderWarning = Perception.Properties.Settings.Default.ShowAllRecordersInOneGroupWarning;
            Setting_ShowPerformanceErrorDialog = Perception.Properties.Settings.Default.ShowPerformanceErrorDialog;
            Setting_ShowPerformanceWarningDialog = Perception.Properties.Settings.Default.ShowPerformanceWarningDialog;
            // The two sensor boxes pair with saved settings whose names end differently,
            // ShowSensorNotFoundWarning and ShowSensorSettingsChangedWarning.
            Setting_ShowSensorNotFound = Perception.Properties.Settings.Default.ShowSensorNotFoundWarning;
            Setting_ShowSensorChanged = Perception.Properties.Settings.Default.ShowSensorSettingsChangedWarning;
            // The unsupported-hardware box pairs with WarnForUnsupportedMF.
            Setting_ShowUnsupportedHardwareChanged = Perception.Properties.Settings.Default.WarnForUnsupportedMF;
            // The two system-health boxes pair with the ProblemProvider dialog settings,
            // ShowProblemProviderErrorDialog and ShowProblemProviderWarningDialog.
            Setting_ShowSystemHealthError = Perception.Properties.Settings.Default.ShowProblemProviderErrorDialog;
            Setting_ShowSystemHealthWarning = Perception.Properties.Settings.Default.ShowProblemProviderWarningDialog;
        }

        /// <summary>
        /// Each property wraps GetBool and SetBool with a literal key. Renaming a key means
        /// changing it both here and in the matching AddCheck; otherwise the lookup throws
        /// KeyNotFoundException the first time the property is used.
        /// </summary>
        internal bool Setting_DialogOnRecordingDoubleClick { get { return GetBool("DialogOnRecordingDoubleClick"); } set { SetBool("DialogOnRecordingDoubleClick", value); } }
        internal bool Setting_ShowFolderRemoveWarning { get { return GetBool("ShowFolderRemoveWarning"); } set { SetBool("ShowFolderRemoveWarning", value); } }
        internal bool Setting_ShowDisplaySetupWarning { get { return GetBool("ShowDisplaySetupWarning"); } set { SetBool("ShowDisplaySetupWarning", value); } }
        internal bool Setting_ShowLoadUsermodeChangedWarning { get { return GetBool("ShowLoadUsermodeChangedWarning"); } set { SetBool("ShowLoadUsermodeChangedWarning", value); } }
        internal bool Setting_ShowSingleGroupRecorderWarning { get { return GetBool("ShowSingleGroupRecorderWarning"); } set { SetBool("ShowSingleGroupRecorderWarning", value); } }
        internal bool Setting_ShowPerformanceErrorDialog { get { return GetBool("ShowPerformanceErrorDialog"); } set { SetBool("ShowPerformanceErrorDialog", value); } }
        internal bool Setting_ShowPerformanceWarningDialog { get { return GetBool("ShowPerformanceWarningDialog"); } set { SetBool("ShowPerformanceWarningDialog", value); } }
        internal bool Setting_ShowSensorNotFound { get { return GetBool("ShowSensorNotFound"); } set { SetBool("ShowSensorNotFound", value); } }
        internal bool Setting_ShowSensorChanged { get { return GetBool("ShowSensorChanged"); } set { SetBool("ShowSensorChanged", value); } }
        internal bool Setting_ShowUnsupportedHardwareChanged { get { return GetBool("ShowUnsupportedHardwareChanged"); } set { SetBool("ShowUnsupportedHardwareChanged", value); } }
        internal bool Setting_ShowSystemHealthError { get { return GetBool("ShowSystemHealthError"); } set { SetBool("ShowSystemHealthError", value); } }
        /// <summary>
        /// This is the last of the twelve wrappers, and the order of the properties has no effect
        /// on layout. Only the order of the AddCheck calls decides where each box appears on the
        /// page.
        /// </summary>
        internal bool Setting_ShowSystemHealthWarning { get { return GetBool("ShowSystemHealthWarning"); } set { SetBool("ShowSystemHealthWarning", value); } }
    }
}
