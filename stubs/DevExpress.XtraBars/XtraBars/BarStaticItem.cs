// Stand-in for DevExpress.XtraBars.BarStaticItem (DevExpress.XtraBars library): a text shown on a bar.
namespace DevExpress.XtraBars
{
    public class BarStaticItem : BarItem
    {
    }
}
