// Stand-in for DevExpress.XtraBars.Docking.DockPanel (DevExpress.XtraBars library): a titled panel docked at a
// side of the form; its ControlContainer holds the panel's content.
using System;
using System.Windows.Forms;

namespace DevExpress.XtraBars.Docking
{
    public class DockPanel : Panel
    {
        private readonly Label _title = new Label();
        private readonly ControlContainer _container = new ControlContainer();
        private DockVisibility _visibility = DockVisibility.Visible;

        public DockPanel()
        {
            _title.Dock = System.Windows.Forms.DockStyle.Top;
            _title.Height = 18;
            _container.Dock = System.Windows.Forms.DockStyle.Fill;
            Controls.Add(_container);
            Controls.Add(_title);
            Width = 200;
            Height = 200;
        }

        public Guid ID { get; set; } = Guid.NewGuid();
        public DockManager DockManager { get; internal set; }
        public ControlContainer ControlContainer { get { return _container; } }
        public int ImageIndex { get; set; } = -1;

        public override string Text
        {
            get { return _title.Text; }
            set { _title.Text = value; }
        }

        public DockingStyle DockedAs { get; internal set; }

        public DockVisibility Visibility
        {
            get { return _visibility; }
            // AutoHide leaves the panel shown and docked as usual; DevExpress collapses an
            // auto-hidden panel to a tab at the form's edge.
            set { _visibility = value; Visible = value != DockVisibility.Hidden; }
        }

        public event EventHandler ClosingPanel;

        public void Close()
        {
            ClosingPanel?.Invoke(this, EventArgs.Empty);
            Visibility = DockVisibility.Hidden;
        }
    }

    public class ControlContainer : Panel
    {
    }
}
