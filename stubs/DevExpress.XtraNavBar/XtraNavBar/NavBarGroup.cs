// Stand-in for DevExpress.XtraNavBar.NavBarGroup (DevExpress.XtraNavBar library): a group of the side bar, a caption
// button and the content (its control container) below it that the caption folds open and shut.
using System;
using System.Windows.Forms;

namespace DevExpress.XtraNavBar
{
    public class NavBarGroup
    {
        private readonly Button _caption = new Button { Dock = DockStyle.Top, Height = 24, TextAlign = System.Drawing.ContentAlignment.MiddleLeft };
        private NavBarGroupControlContainer _container = new NavBarGroupControlContainer { Dock = DockStyle.Top };
        private bool _expanded = true;

        public NavBarGroup()
        {
            _caption.Click += (sender, e) => Expanded = !Expanded;
        }

        public NavBarGroup(string caption) : this()
        {
            Caption = caption;
        }

        public NavBarControl NavBar { get; internal set; }

        public string Caption
        {
            get { return _caption.Text; }
            set { _caption.Text = value; }
        }

        public string Name { get; set; }
        /// <summary>
        /// This stub only stores the style and shows the control container whatever it is set to;
        /// in DevExpress only the ControlContainer style shows it, and the default style shows the
        /// group's item links instead.
        /// </summary>
        public NavBarGroupStyle GroupStyle { get; set; }

        /// <summary>The height of the content when open.</summary>
        public int GroupClientHeight
        {
            get { return _container.Height; }
            set { _container.Height = value; }
        }

        public bool Expanded
        {
            get { return _expanded; }
            set
            {
                if (_expanded == value)
                    return;
                _expanded = value;
                _container.Visible = value;
                ExpandedChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public NavBarGroupControlContainer ControlContainer
        {
            get { return _container; }
            set
            {
                if (value == null || value == _container)
                    return;
                NavBarControl navBar = NavBar;
                if (navBar != null)
                    navBar.RemoveGroupControls(this);
                value.Dock = DockStyle.Top;
                value.Height = _container.Height;
                value.Visible = _expanded;
                _container = value;
                if (navBar != null)
                    navBar.AddGroupControls(this);
            }
        }

        public event EventHandler ExpandedChanged;

        internal Button CaptionButton { get { return _caption; } }
        internal Control ContentPanel { get { return _container; } }
    }
}
