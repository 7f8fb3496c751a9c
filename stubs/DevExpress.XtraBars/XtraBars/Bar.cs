// Stand-in for DevExpress.XtraBars.Bar (DevExpress.XtraBars library): a menu bar, tool bar or status bar.
// The bar shows its links on a tool strip: the manager's main menu on a MenuStrip, its status bar on a
// StatusStrip, others on a ToolStrip, docked at the bar's side of the manager's form.
using System;
using System.Windows.Forms;

namespace DevExpress.XtraBars
{
    public class Bar : IDisposable
    {
        private readonly BarItemLinkCollection _itemLinks;
        private readonly BarOptions _optionsBar = new BarOptions();
        private ToolStrip _strip;
        private bool _visible = true;

        public Bar()
        {
            _itemLinks = new BarItemLinkCollection(this);
        }

        public Bar(BarManager manager, string name) : this()
        {
            BarName = name;
            Text = name;
            if (manager != null)
                manager.Bars.Add(this);
        }

        public BarManager Manager { get; internal set; }
        public string BarName { get; set; }
        public string Text { get; set; }
        public int Id { get; set; }
        /// <summary>
        /// DockCol and DockRow are only kept here and place no strip, while DevExpress orders
        /// docked bars by them.
        /// </summary>
        public int DockCol { get; set; }
        public int DockRow { get; set; }
        public BarDockStyle DockStyle { get; set; } = BarDockStyle.Top;
        public BarCanDockStyle CanDockStyle { get; set; } = BarCanDockStyle.All;
        public BarOptions OptionsBar { get { return _optionsBar; } }
        public BarItemLinkCollection ItemLinks { get { return _itemLinks; } }

        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; if (_strip != null) _strip.Visible = value; }
        }

        /// <summary>The tool strip that shows the bar, once its manager has a form.</summary>
        public ToolStrip Strip { get { return _strip; } }

        public BarItemLink AddItem(BarItem item)
        {
            return _itemLinks.Add(item);
        }

        internal void Attach(BarManager manager)
        {
            Manager = manager;
            if (_strip != null || manager.Form == null)
                return;
            if (manager.MainMenu == this)
                _strip = new MenuStrip();
            else if (manager.StatusBar == this)
                _strip = new StatusStrip();
            else
                _strip = new ToolStrip();
            _strip.Name = BarName;
            _strip.Visible = _visible;
            // None and Standalone fall back to the top edge here; DevExpress puts a Standalone bar
            // in a standalone dock control.
            _strip.Dock = DockStyle == BarDockStyle.Bottom ? System.Windows.Forms.DockStyle.Bottom
                : DockStyle == BarDockStyle.Left ? System.Windows.Forms.DockStyle.Left
                : DockStyle == BarDockStyle.Right ? System.Windows.Forms.DockStyle.Right : System.Windows.Forms.DockStyle.Top;
            foreach (BarItemLink link in _itemLinks)
                _strip.Items.Add(link.CreateStripItem(manager.MainMenu == this));
            manager.Form.Controls.Add(_strip);
            if (manager.MainMenu == this && manager.Form is Form)
                ((Form)manager.Form).MainMenuStrip = (MenuStrip)_strip;
        }

        internal void OnLinkAdded(BarItemLink link, int index)
        {
            if (_strip != null)
                _strip.Items.Insert(Math.Min(index, _strip.Items.Count), link.CreateStripItem(Manager != null && Manager.MainMenu == this));
        }

        internal void OnLinksCleared()
        {
            if (_strip != null)
                _strip.Items.Clear();
        }

        public void Dispose()
        {
            if (_strip != null)
            {
                _strip.Parent?.Controls.Remove(_strip);
                _strip.Dispose();
                _strip = null;
            }
        }
    }
}
