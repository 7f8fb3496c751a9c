using System.Windows.Forms;

namespace Perception.Controls
{
    /// <summary>A split container painted double-buffered whose first panel the user may collapse by a double click on the splitter.</summary>
    public class DoubleBufferedCollapsableSplitContainer : SplitContainer
    {
        public DoubleBufferedCollapsableSplitContainer()
        {
            DoubleBuffered = true;
        }

        /// <summary>Whether a double click on the splitter collapses (or brings back) the first panel.</summary>
        public bool Collapsable { get; set; }

        protected override void OnDoubleClick(System.EventArgs e)
        {
            base.OnDoubleClick(e);
            if (Collapsable && SplitterRectangle.Contains(PointToClient(MousePosition)))
                Panel1Collapsed = !Panel1Collapsed;
        }
    }
}
