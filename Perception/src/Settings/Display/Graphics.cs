/*
 * Lazily creates and caches the graphics settings page, passing Apply and Default through to it
 * when present.
 */
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using Perception.Controls;

namespace Perception.Settings.Display
{
	internal class Graphics : ISettingsControl
	{
        private Perception.Settings.Display.Controls.GraphicsControl m_UserControl = null;

		public bool Apply()
		{
			// Short-circuits to true when no page was created; otherwise the result is whatever
			// the page's Apply returns.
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
			if (m_UserControl == null || m_UserControl.IsDisposed)
			{
				this.m_UserControl = new Perception.Settings.Display.Controls.GraphicsControl();
			}
			return this.m_UserControl;
		}
	}
}
