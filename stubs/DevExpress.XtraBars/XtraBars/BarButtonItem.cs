// Stand-in for DevExpress.XtraBars.BarButtonItem (DevExpress.XtraBars library): a plain command item.
namespace DevExpress.XtraBars
{
    public class BarButtonItem : BarItem
    {
        public BarButtonItem()
        {
        }

        public BarButtonItem(BarManager manager, string caption) : base(manager, caption)
        {
        }
    }
}
