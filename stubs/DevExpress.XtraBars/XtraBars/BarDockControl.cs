// Stand-in for DevExpress.XtraBars.BarDockControl (DevExpress.XtraBars library): a side of the form where bars dock.
// The strips dock themselves, so it is an empty control of no size.
using System.Windows.Forms;

namespace DevExpress.XtraBars
{
    public class BarDockControl : Control
    {
        /// <summary>The side of the form the control stands for.</summary>
        public BarDockStyle DockStyle { get; set; }

        public BarDockControl()
        {
            Size = new System.Drawing.Size(0, 0);
        }
    }
}
