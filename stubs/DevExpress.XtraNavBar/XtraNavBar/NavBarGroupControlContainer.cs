// Stand-in for DevExpress.XtraNavBar.NavBarGroupControlContainer (DevExpress.XtraNavBar library): the panel a group
// shows as its content when its style is ControlContainer.
using System.Windows.Forms;

namespace DevExpress.XtraNavBar
{
    public class NavBarGroupControlContainer : Panel
    {
    }
}
