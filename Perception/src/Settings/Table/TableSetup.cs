/*
 * Holds the defaults for new user tables. Apply stores the row count, column count and row heading
 * from the panel in the application settings, and Default refills the panel from each setting's
 * declared default.
 */
using System;
using System.Configuration;
using System.Windows.Forms;
using Perception.Components.Dialog.SetupForms;
using Perception.Settings.Table.Controls;

namespace Perception.Settings.Table
{
    class TableSetup : ISettingsControl
    {
        /// <summary>
        /// This is null until CreateUserControl runs, and Apply and Default both use it.
        /// </summary>
        TableSetupControl m_UserControl = null;

		/// <summary>
		/// Save all changes made within configuration panel
		/// </summary>
        public bool Apply()
        {
            Perception.Properties.Settings.Default.UserTableDefaultRowCount = m_UserControl.Setting_RowCount;
            Perception.Properties.Settings.Default.UserTableDefaultColumnCount = m_UserControl.Setting_ColumnCount;
            // The row heading is stored as its integer value, so the enum's numbers must stay the
            // same for saved settings to keep their meaning.
            Perception.Properties.Settings.Default.UserTableDefaultRowHeading = (int)m_UserControl.Setting_RowHeading;

            return true;
        }

		/// <summary>
		/// Revert back to default settings (<see cref="Perception.Properties.Settings.Default"/>
		/// </summary>
        public void Default()
        {
            SettingsProperty property = Perception.Properties.Settings.Default.Properties["UserTableDefaultRowCount"];
            if (property != null)
                m_UserControl.Setting_RowCount = (int)Convert.ChangeType(property.DefaultValue, property.PropertyType);

            property = Perception.Properties.Settings.Default.Properties["UserTableDefaultColumnCount"];
            if (property != null)
                m_UserControl.Setting_ColumnCount = (int)Convert.ChangeType(property.DefaultValue, property.PropertyType);

            property = Perception.Properties.Settings.Default.Properties["UserTableDefaultRowHeading"];
            // The stored integer is turned back into RowHeadingSelection, mirroring the cast in
            // Apply, and a missing setting leaves the panel's choice as it is.
            if (property != null)
                m_UserControl.Setting_RowHeading = (RowHeadingSelection)Convert.ChangeType(property.DefaultValue, property.PropertyType);

        }

        public System.Windows.Forms.UserControl CreateUserControl()
        {
            if (m_UserControl == null || m_UserControl.IsDisposed)
            {
                m_UserControl = new TableSetupControl();
            }
            return m_UserControl;
        }
    }
}
