/*
 * Wraps the eDrive UI behavior page and its help text; Apply and Default reach the page directly,
 * so they depend on CreateUserControl having run.
 */
using System;
using System.Resources;
using System.Windows.Forms;
using Perception.Controls;
namespace Perception.Settings.eDrive
{
	internal class eDriveSetupUIBehavior : ISettingsControl, ISettingsControlHelp
	{
		private Perception.Settings.eDrive.Controls.eDriveSetupUIBehaviorControl m_UserControl = null;

		public bool Apply()
		{
			// The page is told to apply, but success is reported regardless of its outcome.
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
				this.m_UserControl = new Perception.Settings.eDrive.Controls.eDriveSetupUIBehaviorControl();
			}
			return this.m_UserControl;
		}

		string ISettingsControlHelp.HelpText
		{
			get
			{
				// Shares its resource with the setup parameters page, so both show the same help,
				// with {0} replaced by a line break.
				return string.Format(Perception.Properties.Resources.IDS_TOOLTIP_EPOWERGENERICSETTINGS, Environment.NewLine);
			}
		}
	}
}
