/*
 * Stores the start-up choices from the StartUp panel and, when asked, writes a quick start
 * workbench file. Apply saves the start-dialog and quick start flags. It creates the file only
 * when quick start is on and the panel requests a new file, then clears that request so the next
 * Apply does not repeat it. Default resets the start-dialog checkbox from its declared default.
 */
using System;
using System.Configuration;
using System.Windows.Forms;
using System.IO;
using Perception.Settings.Controls;
using Perception.Win32;

namespace Perception.Settings
{
    class StartUp : ISettingsControl
    {
        StartUpControl m_StartUpControl = null;

		/// <summary>
		/// Save all changes made within configuration panel
		/// </summary>
        public bool Apply()
        {
            Perception.Properties.Settings.Default.AskForPerceptionStartSelection = m_StartUpControl.Setting_ShowStartDialog;
            Perception.Properties.Settings.Default.UseQuickStart = m_StartUpControl.Setting_UseQuickStart;
            // Both conditions are needed: a pending new-file request is ignored while quick start
            // is off, and the request is cleared either way.
            if(m_StartUpControl.Setting_UseQuickStart && m_StartUpControl.CreateNewQuickStartFile)
            {
                CreateQuickStartFile();
            }
            
            m_StartUpControl.CreateNewQuickStartFile = false;

            return true;
        }

        private void CreateQuickStartFile()
        {
            // The workbench is saved first, so the file exists before its timestamps are set to
            // the date held by the panel.
            GlobalManager.Instance.Workbench.SaveAsDefault();
            try
            {
                File.SetCreationTime(GlobalManager.Instance.Workbench.DefaultVwb, m_StartUpControl.NewQuickStartFileCreationDate);
                File.SetLastWriteTime(GlobalManager.Instance.Workbench.DefaultVwb, m_StartUpControl.NewQuickStartFileCreationDate);
            }
            catch (Exception exception)
            {
                // A failure while setting the timestamps is reported through the assertion helper
                // and does not stop Apply, which still returns true.
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exception);
            }
        }

		/// <summary>
		/// Revert back to default settings (<see cref="Properties.Settings.Default"/>
		/// </summary>
        public void Default()
        {
            SettingsProperty property = Perception.Properties.Settings.Default.Properties["AskForPerceptionStartSelection"];
            if (property != null)
                m_StartUpControl.Setting_ShowStartDialog = (bool)Convert.ChangeType(property.DefaultValue, property.PropertyType);
        }

        public System.Windows.Forms.UserControl CreateUserControl()
        {
            if (m_StartUpControl == null || m_StartUpControl.IsDisposed)
            {
                m_StartUpControl = new StartUpControl();
            }
            return m_StartUpControl;
        }
    }
}
