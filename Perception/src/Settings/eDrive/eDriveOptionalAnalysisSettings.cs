/*
 * Connects the eDrive optional analysis panel to the settings dialog. Apply and Default are passed
 * on to the panel, so CreateUserControl must have created it first.
 */
using Perception.Settings.eDrive.Controls;
using System.Windows.Forms;

namespace Perception.Settings.eDrive
{
	class eDriveOptionalAnalysisSettings : ISettingsControl, ISettingsControlHelp
	{
		eDriveOptionalAnalysisSettingsControl m_UserControl;

		public bool Apply()
		{
			m_UserControl.Apply();
			return true;
		}

		public void Default()
		{
			m_UserControl.Default();
		}

		public UserControl CreateUserControl()
		{
			if(null == m_UserControl || m_UserControl.IsDisposed)
				m_UserControl = new eDriveOptionalAnalysisSettingsControl();
			return m_UserControl;
		}

		string ISettingsControlHelp.HelpText
		{
		    // The newline is format argument 0 of the shared help text, so line breaks come from
		    // the resource.
		    get { return string.Format(Properties.Resources.IDS_TOOLTIP_EPOWERGENERICSETTINGS, System.Environment.NewLine); }
		}
	}

}
