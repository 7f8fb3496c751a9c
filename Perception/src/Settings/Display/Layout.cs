/*
 * Wraps the layout settings page, caching one instance across CreateUserControl calls and
 * forwarding Apply and Default to it.
 */
using System.Resources;
using System.Windows.Forms;
using Perception.Controls;
namespace Perception.Settings.Display
{
	internal class Layout : ISettingsControl
	{
        private Perception.Settings.Display.Controls.LayoutControl m_UserControl = null;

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
			// Rebuilding only when null or disposed keeps one live page, so repeated calls return
			// the same instance.
			if (m_UserControl == null || m_UserControl.IsDisposed)
			{
				this.m_UserControl = new Perception.Settings.Display.Controls.LayoutControl();
			}
			return this.m_UserControl;
		}
	}
}
