// Stand-in for DevExpress.XtraBars.BarItem (DevExpress.XtraBars library): a command shown by the links of
// bars and sub menus. Each link is a Windows Forms tool strip item that follows the item's caption, state and
// visibility; a click raises ItemClick.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraBars
{
    public class BarItem : IDisposable
    {
        private readonly List<ToolStripItem> _links = new List<ToolStripItem>();
        private string _caption = string.Empty;
        private bool _enabled = true;
        private BarItemVisibility _visibility = BarItemVisibility.Always;
        private Image _glyph;
        private string _hint;

        public BarItem()
        {
        }

        public BarItem(BarManager manager, string caption)
        {
            Caption = caption;
            if (manager != null)
                manager.Items.Add(this);
        }

        public BarManager Manager { get; set; }
        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public object Tag { get; set; }
        public int ImageIndex { get; set; } = -1;
        public SuperToolTip SuperTip { get; set; }
        public Keys ShortcutKeys { get; set; }

        public string Caption
        {
            get { return _caption; }
            set { _caption = value ?? string.Empty; foreach (var l in _links) l.Text = _caption; }
        }

        public string Hint
        {
            get { return _hint; }
            set { _hint = value; foreach (var l in _links) l.ToolTipText = value; }
        }

        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; foreach (var l in _links) l.Enabled = value; }
        }

        public BarItemVisibility Visibility
        {
            get { return _visibility; }
            // Only Never hides a link here, so OnlyInCustomizing items stay visible at run time;
            // DevExpress hides them outside customization.
            set { _visibility = value; foreach (var l in _links) l.Visible = value != BarItemVisibility.Never; }
        }

        public Image Glyph
        {
            get { return _glyph; }
            set { _glyph = value; foreach (var l in _links) l.Image = value; }
        }

        /// <summary>The tool strip items that show this item.</summary>
        public IList<ToolStripItem> Links { get { return _links; } }

        public event ItemClickEventHandler ItemClick;

        /// <summary>Raises ItemClick, as a click on one of the item's links does.</summary>
        public virtual void PerformClick()
        {
            OnClick();
        }

        protected virtual void OnClick()
        {
            // The link argument is null here; DevExpress passes the link that was clicked.
            ItemClick?.Invoke(this, new ItemClickEventArgs(this, null));
            Manager?.RaiseItemClick(this);
        }

        /// <summary>Makes a new tool strip item that shows this item.</summary>
        internal virtual ToolStripItem CreateLink(bool inMenu)
        {
            ToolStripItem link = inMenu ? (ToolStripItem)new ToolStripMenuItem() : new ToolStripButton();
            ApplyTo(link);
            link.Click += (s, e) => OnClick();
            _links.Add(link);
            return link;
        }

        protected void ApplyTo(ToolStripItem link)
        {
            link.Text = _caption;
            link.Enabled = _enabled;
            link.Visible = _visibility != BarItemVisibility.Never;
            link.Image = _glyph;
            // SuperTip and ImageIndex are kept but never applied to links here, while DevExpress
            // shows the super tip and the manager's image at that index.
            link.ToolTipText = _hint;
            link.Tag = this;
        }

        internal void RemoveLink(ToolStripItem link)
        {
            _links.Remove(link);
        }

        public virtual void Dispose()
        {
            foreach (var l in _links.ToArray())
            {
                l.Owner?.Items.Remove(l);
                l.Dispose();
            }
            _links.Clear();
        }
    }
}
