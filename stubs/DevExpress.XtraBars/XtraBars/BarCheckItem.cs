// Stand-in for DevExpress.XtraBars.BarCheckItem (DevExpress.XtraBars library): an item with a check mark that
// a click turns over.
using System.Windows.Forms;

namespace DevExpress.XtraBars
{
    public class BarCheckItem : BarItem
    {
        private bool _checked;

        public bool Checked
        {
            get { return _checked; }
            set
            {
                _checked = value;
                foreach (var l in Links)
                {
                    var menu = l as ToolStripMenuItem;
                    if (menu != null) menu.Checked = value;
                    var button = l as ToolStripButton;
                    if (button != null) button.Checked = value;
                }
            }
        }

        /// <summary>
        /// Checked turns over before ItemClick runs, so handlers see the new state; no
        /// CheckedChanged event is raised, as DevExpress raises one.
        /// </summary>
        protected override void OnClick()
        {
            Checked = !Checked;
            base.OnClick();
        }

        internal override ToolStripItem CreateLink(bool inMenu)
        {
            ToolStripItem link = base.CreateLink(inMenu);
            var menu = link as ToolStripMenuItem;
            if (menu != null) menu.Checked = _checked;
            var button = link as ToolStripButton;
            if (button != null) button.Checked = _checked;
            return link;
        }
    }
}
