/*
 * Moves recording and storage options between the Recordings settings panel and the application
 * settings. Apply copies each panel value into Properties.Settings.Default and tracks whether any
 * storage-layout option changed. If one did, it calls UpdateStorageFlags once at the end, while a
 * change to automatic merging goes to SetAutoMerge right away. Default refills the panel from each
 * setting's declared default and stores nothing until Apply runs. Both methods use
 * m_RecordingsControl, which only CreateUserControl creates, so CreateUserControl has to be called
 * before either of them.
 */
using System;
using System.Configuration;
using System.Windows.Forms;
using Perception;
using Perception.Settings.Controls;
using Perception.Properties;

namespace Perception.Settings
{
    class Recordings : ISettingsControl
    {
        /// <summary>
        /// This panel is created on first use and created again after it has been disposed.
        /// </summary>
        RecordingsControl m_RecordingsControl = null;

		/// <summary>
		/// Save all changes made within configuration panel
		/// </summary>
        public bool Apply()
        {
            // Any change in the storage group below sets this flag, so several changes still lead
            // to a single UpdateStorageFlags call.
            bool restartStorage = false;

			Perception.Properties.Settings.Default.ShowAdvancedRecordingActions = m_RecordingsControl.Setting_ShowAdvancedRecordingActions;

            // Each option is compared before it is written, so restartStorage turns true only on a
            // real change, and reapplying unchanged values skips the storage update.
            if (Perception.Properties.Settings.Default.SingleFileRecording != m_RecordingsControl.Setting_SingleFileRecording)
            {
                Perception.Properties.Settings.Default.SingleFileRecording = m_RecordingsControl.Setting_SingleFileRecording;
                restartStorage = true;
            }

            if (Perception.Properties.Settings.Default.SplitRecording != m_RecordingsControl.Setting_SplitRecording)
            {
                Perception.Properties.Settings.Default.SplitRecording = m_RecordingsControl.Setting_SplitRecording;
                restartStorage = true;
            }

            if (Perception.Properties.Settings.Default.SuspendStorageAtStart != m_RecordingsControl.Setting_SuspendAtStart)
            {
                Perception.Properties.Settings.Default.SuspendStorageAtStart = m_RecordingsControl.Setting_SuspendAtStart;
                restartStorage = true;
            }

			if(Perception.Properties.Settings.Default.StoreSettings != m_RecordingsControl.Setting_StoreSettings)
			{
				Perception.Properties.Settings.Default.StoreSettings = m_RecordingsControl.Setting_StoreSettings;
				restartStorage = true;
			}

            // Continuous rollover is stored only while split recording is selected in the panel.
            // With split recording cleared, a toggled rollover checkbox leaves both the stored
            // value and restartStorage as they were.
            if (Perception.Properties.Settings.Default.UseContinuousRollover != m_RecordingsControl.Setting_UseContinuousRollover && m_RecordingsControl.Setting_SplitRecording)
            {
                Perception.Properties.Settings.Default.UseContinuousRollover = m_RecordingsControl.Setting_UseContinuousRollover;
                restartStorage = true;
            }

            if (Perception.Properties.Settings.Default.RolloverInSeconds != m_RecordingsControl.Setting_RolloverInSeconds)
            {
                Perception.Properties.Settings.Default.RolloverInSeconds = m_RecordingsControl.Setting_RolloverInSeconds;
                restartStorage = true;
            }

            // Auto-merge goes to GlobalManager at once with the value just stored, and it does not
            // count as a storage-layout change.
            if (Perception.Properties.Settings.Default.AutoMergeStorageEnabled != m_RecordingsControl.Setting_AutoMergeEnabled)
            {
                Perception.Properties.Settings.Default.AutoMergeStorageEnabled = m_RecordingsControl.Setting_AutoMergeEnabled;
                GlobalManager.Instance.SetAutoMerge(Perception.Properties.Settings.Default.AutoMergeStorageEnabled);
            }

            // The remaining options are stored when they differ, and they affect neither the
            // storage update nor auto-merge.
            if (Perception.Properties.Settings.Default.UseCurrentPerceptionStorage != m_RecordingsControl.Setting_UseCurrentStorageLocation)
                Perception.Properties.Settings.Default.UseCurrentPerceptionStorage = m_RecordingsControl.Setting_UseCurrentStorageLocation;

            if (Perception.Properties.Settings.Default.UseUserSelectedStorage != m_RecordingsControl.Setting_UseUserSelectedStorageLocation)
                Perception.Properties.Settings.Default.UseUserSelectedStorage = m_RecordingsControl.Setting_UseUserSelectedStorageLocation;

            if (Perception.Properties.Settings.Default.CurrentPerceptionStorage != m_RecordingsControl.Setting_CurrentPerceptionStorageLocation)
                Perception.Properties.Settings.Default.CurrentPerceptionStorage = m_RecordingsControl.Setting_CurrentPerceptionStorageLocation;

            if (Perception.Properties.Settings.Default.UserSelectedStorage != m_RecordingsControl.Setting_UserSelectedStorageLocation)
                Perception.Properties.Settings.Default.UserSelectedStorage = m_RecordingsControl.Setting_UserSelectedStorageLocation;

            if (Perception.Properties.Settings.Default.DeleteOriginalMergeFiles != m_RecordingsControl.Setting_DeleteAfterMerge)
                Perception.Properties.Settings.Default.DeleteOriginalMergeFiles = m_RecordingsControl.Setting_DeleteAfterMerge;

            if(Perception.Properties.Settings.Default.AutoMergeImmediately != m_RecordingsControl.Setting_AutoMergeImmediately)
                Perception.Properties.Settings.Default.AutoMergeImmediately = m_RecordingsControl.Setting_AutoMergeImmediately;

            if (Perception.Properties.Settings.Default.AutoMergeAfterRecordingClosed != m_RecordingsControl.Setting_AutoMergeAfterRecordingClosed)
                Perception.Properties.Settings.Default.AutoMergeAfterRecordingClosed = m_RecordingsControl.Setting_AutoMergeAfterRecordingClosed;

            if (Perception.Properties.Settings.Default.RecordingBlockSize != m_RecordingsControl.Setting_UseSmallBlockSize)
                Perception.Properties.Settings.Default.RecordingBlockSize = m_RecordingsControl.Setting_UseSmallBlockSize;

            // This runs after every value is stored, so the storage flags are rebuilt from the
            // final settings.
            if(restartStorage)
            {
                GlobalManager.Instance.UpdateStorageFlags();
            }
            return true;
        }

		/// <summary>
		/// Revert back to default settings (<see cref="Properties.Settings.Default"/>
		/// </summary>
        public void Default()
        {
			// Each fallback value here is used only when the named setting is missing from the
			// settings collection; otherwise the declared default wins.
			m_RecordingsControl.Setting_ShowAdvancedRecordingActions = GetPropDefault("ShowAdvancedRecordingActions", false);
            m_RecordingsControl.Setting_SingleFileRecording = GetPropDefault("SingleFileRecording", true);
            m_RecordingsControl.Setting_SplitRecording = GetPropDefault("SplitRecording", false);
            m_RecordingsControl.Setting_SuspendAtStart = GetPropDefault("SuspendStorageAtStart", false);
            m_RecordingsControl.Setting_UseContinuousRollover = GetPropDefault("UseContinuousRollover", false);
            m_RecordingsControl.Setting_RolloverInSeconds = GetPropDefault("RolloverInSeconds", 10);
			m_RecordingsControl.Setting_StoreSettings = GetPropDefault("StoreSettings", false);

            m_RecordingsControl.Setting_AutoMergeEnabled = GetPropDefault("AutoMergeStorageEnabled", false);
            m_RecordingsControl.Setting_UseCurrentStorageLocation = GetPropDefault("UseCurrentPerceptionStorage", true);
            m_RecordingsControl.Setting_UseUserSelectedStorageLocation = GetPropDefault("UseUserSelectedStorage", false);
            m_RecordingsControl.Setting_CurrentPerceptionStorageLocation = GetPropDefault("CurrentPerceptionStorage", @"C:\Instrument Recordings");
            m_RecordingsControl.Setting_UserSelectedStorageLocation = GetPropDefault("UserSelectedStorage", @"C:\Instrument Recordings");
            m_RecordingsControl.Setting_DeleteAfterMerge = GetPropDefault("DeleteOriginalMergeFiles", false);
            m_RecordingsControl.Setting_AutoMergeImmediately = GetPropDefault("AutoMergeImmediately", false);
            m_RecordingsControl.Setting_AutoMergeAfterRecordingClosed = GetPropDefault("AutoMergeAfterRecordingClosed", true);
            m_RecordingsControl.Setting_UseSmallBlockSize = GetPropDefault("RecordingBlockSize", 65536);
        }

		/// <summary>
		/// Get the specified value as defined in <see cref="Properties.Settings.Default"/>.
		/// If null will return the defaultValue. 
		/// </summary>
        private T GetPropDefault<T>(string name, T defaultValue)
        {
            // Looks up the setting by name and converts its declared default to the setting's own
            // type; for example, a default text of "False" on a bool setting becomes false.
            SettingsProperty property = Perception.Properties.Settings.Default.Properties[name];
            if (property != null)
            {
                // The cast after ChangeType unboxes to T, so T must match the setting's type
                // exactly, or an InvalidCastException is thrown instead of the fallback being
                // used.
                return (T)Convert.ChangeType(property.DefaultValue, property.PropertyType);
            }

            // This is reached only when the lookup yields no property, and the caller's fallback
            // is returned unchanged.
            return defaultValue;
        }

        public System.Windows.Forms.UserControl CreateUserControl()
        {
            // Every call returns the same panel while it is alive, and a disposed panel is
            // replaced by a new one.
            if (m_RecordingsControl == null || m_RecordingsControl.IsDisposed)
            {
                m_RecordingsControl = new RecordingsControl();
            }
            return m_RecordingsControl;
        }
    }
}
