using System.Windows.Forms;
using DevExpress.XtraNavBar;

namespace Perception.DXperience
{
    /// <summary>Builds the groups of the program's side bars.</summary>
    public static class NavBarSupport
    {
        /// <summary>Adds an open group with the caption that shows the control as its content.</summary>
        public static NavBarGroup CreateControlGroup(NavBarControl navBar, string caption, Control control)
        {
            var container = new NavBarGroupControlContainer();
            control.Dock = DockStyle.Fill;
            container.Controls.Add(control);
            var group = new NavBarGroup(caption)
            {
                Name = caption,
                GroupStyle = NavBarGroupStyle.ControlContainer,
                ControlContainer = container,
                GroupClientHeight = control.Height,
                Expanded = true,
            };
            navBar.Groups.Add(group);
            return group;
        }
    }
}
