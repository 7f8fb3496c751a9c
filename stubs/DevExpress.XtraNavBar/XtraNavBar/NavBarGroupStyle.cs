// Stand-in for DevExpress.XtraNavBar.NavBarGroupStyle (DevExpress.XtraNavBar library): what a group shows.
namespace DevExpress.XtraNavBar
{
    public enum NavBarGroupStyle
    {
        Default = 0,
        ControlContainer = 4,
    }
}
