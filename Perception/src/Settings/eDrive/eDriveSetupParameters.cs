/*
 * Wraps the eDrive setup parameters page and its help text; Apply and Default call straight into
 * the page, so CreateUserControl must come first.
 */
using System;
using System.Resources;
using System.Windows.Forms;
using Perception.Controls;
namespace Perception.Settings.eDrive
{
	internal class eDriveSetupParameters : ISettingsControl, ISettingsControlHelp
	{
		private Perception.Settings.eDrive.Controls.eDriveSetupParametersControl m_UserControl = null;

		public bool Apply()
		{
			// Any result from the page's Apply is discarded; this method always reports success.
			this.m_UserControl.Apply();
			return true;
		}

		public void Default()
		{
			this.m_UserControl.Default();
		}

		public UserControl CreateUserControl()
		{
			if (m_UserControl == null || m_UserControl.IsDisposed)
			{
				this.m_UserControl = new Perception.Settings.eDrive.Controls.eDriveSetupParametersControl();
			}
			return this.m_UserControl;
		}

		string ISettingsControlHelp.HelpText
		{
			get
			{
				// Environment.NewLine is the only format argument, so each {0} in the resource
				// string becomes a line break.
				return string.Format(Perception.Properties.Resources.IDS_TOOLTIP_EPOWERGENERICSETTINGS, Environment.NewLine);
			}
		}
	}
}
