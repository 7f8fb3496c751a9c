/*
 * Resets this setup form to its first tab each time it becomes visible and passes delete-key
 * handling on to its Colormap child.
 */
using Perception.Controls.WPF;
using System.Windows;
using System.Windows.Controls;

namespace Perception.Sheets.PowerWizard.Controls.DropDownForms.SetpointMapSetup
{
    public partial class SetpointmapSetup : UserControl
    {
        public SetpointmapSetup()
        {
            InitializeComponent();
        }

        private void SetpointmapSetup_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
			// NewValue is true only on becoming visible; hiding leaves the selected tab as it was.
			if ((bool)e.NewValue)
            {
                Tab.SelectedIndex = 0;
            }
        }

        public void OnDeleteKeyDown()
        {
            Colormap.OnDeleteKeyDown();
        }
    }
}
