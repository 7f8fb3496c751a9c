// Stand-in for DevExpress.XtraTabbedMdi.XtraTabbedMdiManager (DevExpress.XtraBars library): shows the MDI children
// of its parent form as tabs on a strip below the bars; a click on a tab activates its child.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraTab;

namespace DevExpress.XtraTabbedMdi
{
    public class XtraTabbedMdiManager : Component, ISupportInitialize
    {
        private readonly List<XtraMdiTabPage> _pages = new List<XtraMdiTabPage>();
        private readonly ToolStrip _strip = new ToolStrip();
        private Form _mdiParent;

        public XtraTabbedMdiManager()
        {
            _strip.Dock = DockStyle.Top;
            _strip.GripStyle = ToolStripGripStyle.Hidden;
        }

        public XtraTabbedMdiManager(IContainer container) : this()
        {
            if (container != null)
                container.Add(this);
        }

        public BarAndDockingController Controller { get; set; }
        /// <summary>
        /// This stub only stores the flags and its tab strip shows no close or scroll buttons,
        /// whereas in DevExpress they choose which buttons the tab header shows.
        /// </summary>
        public TabButtons HeaderButtons { get; set; }
        public object Images { get; set; }
        public IList<XtraMdiTabPage> Pages { get { return _pages; } }

        public XtraMdiTabPage SelectedPage
        {
            get
            {
                Form active = _mdiParent == null ? null : _mdiParent.ActiveMdiChild;
                return active == null ? null : Find(active);
            }
            set
            {
                if (value != null && !value.MdiChild.IsDisposed)
                    value.MdiChild.Activate();
            }
        }

        public event EventHandler SelectedPageChanged;
        public event EventHandler<MdiTabPageEventArgs> PageAdded;
        public event EventHandler<MdiTabPageEventArgs> PageRemoved;

        public Form MdiParent
        {
            get { return _mdiParent; }
            set
            {
                if (_mdiParent != null)
                {
                    _mdiParent.MdiChildActivate -= OnMdiChildActivate;
                    _mdiParent.Controls.Remove(_strip);
                }
                _mdiParent = value;
                if (_mdiParent != null)
                {
                    _mdiParent.MdiChildActivate += OnMdiChildActivate;
                    _mdiParent.Controls.Add(_strip);
                }
            }
        }

        private XtraMdiTabPage Find(Form child)
        {
            foreach (XtraMdiTabPage page in _pages)
                if (page.MdiChild == child)
                    return page;
            return null;
        }

        private void OnMdiChildActivate(object sender, EventArgs e)
        {
            Form active = _mdiParent.ActiveMdiChild;
            if (active != null && Find(active) == null)
            {
                var page = new XtraMdiTabPage(active);
                _pages.Add(page);
                _strip.Items.Add(page.Button);
                active.FormClosed += (s, a) =>
                {
                    _pages.Remove(page);
                    _strip.Items.Remove(page.Button);
                    PageRemoved?.Invoke(this, new MdiTabPageEventArgs(page));
                };
                PageAdded?.Invoke(this, new MdiTabPageEventArgs(page));
            }
            foreach (XtraMdiTabPage page in _pages)
                page.Button.Checked = page.MdiChild == active;
            SelectedPageChanged?.Invoke(this, EventArgs.Empty);
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                MdiParent = null;
            base.Dispose(disposing);
        }
    }

    public class MdiTabPageEventArgs : EventArgs
    {
        public MdiTabPageEventArgs(XtraMdiTabPage page)
        {
            Page = page;
        }

        public XtraMdiTabPage Page { get; private set; }
    }
}
