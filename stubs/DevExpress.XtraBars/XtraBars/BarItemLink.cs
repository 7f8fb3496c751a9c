// Stand-in for DevExpress.XtraBars.BarItemLink (DevExpress.XtraBars library): one place where an item is shown.
using System.Windows.Forms;

namespace DevExpress.XtraBars
{
    public class BarItemLink
    {
        internal BarItemLink(BarItem item)
        {
            Item = item;
        }

        public BarItem Item { get; private set; }
        public bool BeginGroup { get; set; }

        internal ToolStripItem CreateStripItem(bool inMenu)
        {
            return Item.CreateLink(inMenu);
        }
    }
}
