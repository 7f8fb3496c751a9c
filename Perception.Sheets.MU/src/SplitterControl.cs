/*
 * Draws a thin dark bar with a centred arrow picture and raises StatusToggled when the bar or the
 * arrow is clicked. The arrow image follows UpStatus and switches to its active version while the
 * mouse is over it. A click itself leaves UpStatus unchanged.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Perception.Sheets.MU.Properties;

namespace Perception.Sheets.MU
{
    /// <summary>
    /// Bar between the efficiency results and the power pages. Its arrow shows whether the results
    /// above are open (UpStatus: a click closes them) or closed; a click tells StatusToggled.
    /// </summary>
    public class SplitterControl : UserControl
    {
        private readonly PictureBox picArrow;
        private bool _upStatus;

        public event EventHandler StatusToggled;

        public SplitterControl()
        {
            picArrow = new PictureBox { Size = new Size(16, 8), SizeMode = PictureBoxSizeMode.CenterImage, Cursor = Cursors.Hand };
            Controls.Add(picArrow);
            Height = 10;
            BackColor = SystemColors.ControlDark;
            // Both the arrow and the bar raise the event, since a click on the picture box does
            // not reach the bar's own Click.
            picArrow.Click += (s, e) => StatusToggled?.Invoke(this, EventArgs.Empty);
            Click += (s, e) => StatusToggled?.Invoke(this, EventArgs.Empty);
            picArrow.MouseEnter += (s, e) => ShowArrow(true);
            picArrow.MouseLeave += (s, e) => ShowArrow(false);
            ShowArrow(false);
        }

        [Category("Custom")]
        [DefaultValue(false)]
        public bool UpStatus
        {
            get { return _upStatus; }
            // Redraws the arrow at once, in its inactive image.
            set { _upStatus = value; ShowArrow(false); }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Keeps the arrow centred; for example, a bar 600 px wide and 10 px high puts the 16 ×
            // 8 picture at (292, 1).
            picArrow.Location = new Point((Width - picArrow.Width) / 2, (Height - picArrow.Height) / 2);
        }

        private void ShowArrow(bool active)
        {
            picArrow.Image = _upStatus ? (active ? Resources.GrapUpActive : Resources.GrapUp) : (active ? Resources.GrapDownActive : Resources.GrapDown);
        }
    }
}
