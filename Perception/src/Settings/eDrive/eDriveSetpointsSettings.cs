/*
 * Connects the eDrive setpoints panel to the settings dialog. Apply and Default are passed on to
 * the panel, so CreateUserControl must have created it first, and a disposed panel is replaced.
 */
using Perception.Settings.eDrive.Controls;
using System.Windows.Forms;
namespace Perception.Settings.eDrive   
{
	class eDriveSetpointsSettings : ISettingsControl, ISettingsControlHelp
	{
        eDriveSetpointsSettingsControl m_UserControl;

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
	            m_UserControl = new eDriveSetpointsSettingsControl();
	        return m_UserControl;
        }

        string ISettingsControlHelp.HelpText
        {
            // The newline is passed as format argument 0, so the shared resource text decides
            // where its lines break.
            get { return string.Format(Properties.Resources.IDS_TOOLTIP_EPOWERGENERICSETTINGS, System.Environment.NewLine); }
        }
	}
}
