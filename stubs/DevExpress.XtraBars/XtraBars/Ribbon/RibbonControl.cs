// Stand-in for DevExpress.XtraBars.Ribbon.RibbonControl and RibbonStatusBar (DevExpress.XtraBars library):
// named only as control types that stay on top of docked panels.
using System.Windows.Forms;

namespace DevExpress.XtraBars.Ribbon
{
    public class RibbonControl : Control
    {
    }

    public class RibbonStatusBar : Control
    {
    }
}
