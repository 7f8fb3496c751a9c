/*
 * Adapts the Y annotation page to ISettingsControl; with no page created yet, Apply succeeds and
 * Default does nothing.
 */
using System.Resources;
using System.Windows.Forms;
using Perception.Controls;

namespace Perception.Settings.Display
{
	internal class YAnnotation : ISettingsControl
	{
        private Perception.Settings.Display.Controls.YAnnotationControl m_UserControl = null;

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
			// The page is kept after creation, so later Apply and Default calls act on the same
			// instance the caller displayed.
			if (m_UserControl == null || m_UserControl.IsDisposed)
			{
				this.m_UserControl = new Perception.Settings.Display.Controls.YAnnotationControl();
			}
			return this.m_UserControl;
		}
	}
}
