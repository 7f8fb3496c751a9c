// Stand-in for DevExpress.XtraNavBar.NavBarControl (DevExpress.XtraNavBar library): a side bar of groups stacked from
// the top; each group shows a caption button that folds its content open and shut.
using System.ComponentModel;
using System.Windows.Forms;

namespace DevExpress.XtraNavBar
{
    public class NavBarControl : Panel, ISupportInitialize
    {
        private readonly NavBarGroupCollection _groups;

        public NavBarControl()
        {
            _groups = new NavBarGroupCollection(this);
            AutoScroll = true;
        }

        public NavBarGroupCollection Groups { get { return _groups; } }

        public string ContentButtonHint { get; set; }
        public bool StoreDefaultPaintStyleName { get; set; }

        public void BeginInit()
        {
            SuspendLayout();
        }

        public void EndInit()
        {
            ResumeLayout(true);
        }

        /// <summary>Shows the groups' captions and contents from the top in the order of the groups.</summary>
        internal void AddGroupControls(NavBarGroup group)
        {
            SuspendLayout();
            Controls.Clear();
            // Controls docked at the top are placed from the last in the collection: the first group goes last.
            for (int i = _groups.Count - 1; i >= 0; i--)
            {
                Controls.Add(_groups[i].ContentPanel);
                Controls.Add(_groups[i].CaptionButton);
            }
            ResumeLayout(true);
        }

        internal void RemoveGroupControls(NavBarGroup group)
        {
            Controls.Remove(group.CaptionButton);
            Controls.Remove(group.ContentPanel);
        }
    }
}
