/*
 * Connects the eDrive mean and standard deviation panel to the settings dialog. Apply and Default
 * are passed on to the panel, which must already exist through CreateUserControl. A disposed panel
 * is replaced by a new one.
 */
using Perception.Settings.eDrive.Controls;
using System.Windows.Forms;

namespace Perception.Settings.eDrive
{
	class eDriveMeanStdDevSettings : ISettingsControl, ISettingsControlHelp
	{
	    eDriveMeanStdDevSettingsControl m_UserControl;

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
                m_UserControl = new eDriveMeanStdDevSettingsControl();
            return m_UserControl;
        }

        string ISettingsControlHelp.HelpText
        {
            // The newline is passed as format argument 0, so the resource text decides where line
            // breaks go.
            get { return string.Format(Properties.Resources.IDS_TOOLTIP_EPOWERGENERICSETTINGS, System.Environment.NewLine); }
        }
	}

}
