/*
 * Serves the zoom style page through ISettingsControl, creating it on demand and passing Apply and
 * Default to it.
 */
using System.Resources;
using System.Windows.Forms;
using Perception.Controls;

namespace Perception.Settings.Display
{
	internal class ZoomStyle : ISettingsControl
	{
        private Perception.Settings.Display.Controls.ZoomStyleControl m_UserControl = null;

        public bool Apply()
		{
			return (m_UserControl == null || m_UserControl.Apply());
		}

		public void Default()
		{
			if (m_UserControl != null)
			{
                m_UserControl.Default();
			}
		}

		public UserControl CreateUserControl()
		{
			// Null or disposed both need a new page, since a disposed control cannot be shown
			// again.
			if (m_UserControl == null || m_UserControl.IsDisposed)
			{
				this.m_UserControl = new Perception.Settings.Display.Controls.ZoomStyleControl();
			}
			return this.m_UserControl;
		}
	}
}
