// Stand-in for DevExpress.XtraBars.BarSubItem (DevExpress.XtraBars library): a sub menu whose links show
// its own item links.
using System.Collections.Generic;
using System.Windows.Forms;

namespace DevExpress.XtraBars
{
    public class BarSubItem : BarItem
    {
        private readonly BarItemLinkCollection _itemLinks;

        public BarSubItem()
        {
            _itemLinks = new BarItemLinkCollection(this);
        }

        public BarSubItem(BarManager manager, string caption) : base(manager, caption)
        {
            _itemLinks = new BarItemLinkCollection(this);
        }

        public BarItemLinkCollection ItemLinks { get { return _itemLinks; } }

        /// <summary>Raised when the sub menu is about to open.</summary>
        public event System.EventHandler Popup;

        public BarItemLink AddItem(BarItem item)
        {
            return _itemLinks.Add(item);
        }

        internal override ToolStripItem CreateLink(bool inMenu)
        {
            var link = new ToolStripMenuItem();
            ApplyTo(link);
            Links.Add(link);
            link.DropDownOpening += (s, e) => Popup?.Invoke(this, System.EventArgs.Empty);
            foreach (BarItemLink child in _itemLinks)
                link.DropDownItems.Add(child.CreateStripItem(true));
            return link;
        }

        internal void OnLinkAdded(BarItemLink child, int index)
        {
            foreach (ToolStripItem l in Links)
            {
                var menu = l as ToolStripMenuItem;
                if (menu != null)
                    menu.DropDownItems.Insert(System.Math.Min(index, menu.DropDownItems.Count), child.CreateStripItem(true));
            }
        }

        internal void OnLinksCleared()
        {
            foreach (ToolStripItem l in Links)
            {
                var menu = l as ToolStripMenuItem;
                if (menu == null)
                    continue;
                foreach (ToolStripItem child in menu.DropDownItems)
                    (child.Tag as BarItem)?.RemoveLink(child);
                menu.DropDownItems.Clear();
            }
        }
    }
}
