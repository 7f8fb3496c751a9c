/*
 * Adapts the general display page to ISettingsControl; the page is built lazily, and Apply or
 * Default only reach it after CreateUserControl has run.
 */
using System.Resources;
using System.Windows.Forms;
using Perception.Controls;

namespace Perception.Settings.Display
{
	internal class General : ISettingsControl
	{
        private Perception.Settings.Display.Controls.GeneralControl m_GeneralControl = null;

        public bool Apply()
		{
			return (m_GeneralControl == null || m_GeneralControl.Apply());
		}

		public void Default()
		{
			// Before any page exists there are no edited values to reset.
			if (m_GeneralControl != null)
			{
                m_GeneralControl.Default();
			}
		}

		public UserControl CreateUserControl()
		{
			if (m_GeneralControl == null || m_GeneralControl.IsDisposed)
			{
				this.m_GeneralControl = new Perception.Settings.Display.Controls.GeneralControl();
			}
			return this.m_GeneralControl;
		}
	}
}
