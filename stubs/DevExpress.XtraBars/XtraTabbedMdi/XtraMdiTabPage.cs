// Stand-in for DevExpress.XtraTabbedMdi.XtraMdiTabPage (DevExpress.XtraBars library): the tab of one MDI child.
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraTabbedMdi
{
    public class XtraMdiTabPage
    {
        private readonly ToolStripButton _button = new ToolStripButton();

        internal XtraMdiTabPage(Form mdiChild)
        {
            MdiChild = mdiChild;
            _button.Text = mdiChild.Text;
            _button.Click += (s, e) => { if (!MdiChild.IsDisposed) MdiChild.Activate(); };
            mdiChild.TextChanged += (s, e) => _button.Text = MdiChild.Text;
        }

        public Form MdiChild { get; private set; }
        /// <summary>
        /// Setting this to false leaves the tab button on the strip in this stub, whereas in
        /// DevExpress it hides the page's tab.
        /// </summary>
        public bool PageVisible { get; set; } = true;
        public object Tag { get; set; }
        internal ToolStripButton Button { get { return _button; } }

        public string Text
        {
            get { return _button.Text; }
            set { _button.Text = value; }
        }

        public Image Image
        {
            get { return _button.Image; }
            set { _button.Image = value; }
        }
    }
}
