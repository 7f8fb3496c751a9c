/*
 * Exposes the auto-layout page through ISettingsControl, holding one page instance that Apply and
 * Default forward to.
 */
using System.Resources;
using System.Windows.Forms;
using Perception.Controls;
namespace Perception.Settings.Display
{
	internal class AutoLayout : ISettingsControl
	{
        private Perception.Settings.Display.Controls.AutoLayoutControl m_UserControl = null;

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
			// A disposed page cannot be shown again, so a fresh one replaces it; otherwise the
			// cached page is returned.
			if (m_UserControl == null || m_UserControl.IsDisposed)
			{
				this.m_UserControl = new Perception.Settings.Display.Controls.AutoLayoutControl();
			}
			return this.m_UserControl;
		}
	}
}
