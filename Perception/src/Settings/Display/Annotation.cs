/*
 * Wraps the annotation settings page, creating it on first request and forwarding Apply and
 * Default to it.
 */
using System.Resources;
using System.Windows.Forms;
using Perception.Controls;

namespace Perception.Settings.Display
{
	internal class Annotation : ISettingsControl
	{
        private Perception.Settings.Display.Controls.AnnotationControl m_UserControl = null;

		public bool Apply()
		{
			// There is nothing to apply before the page is created, so that case reports success.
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
				this.m_UserControl = new Perception.Settings.Display.Controls.AnnotationControl();
			}
			return this.m_UserControl;
		}
	}
}
