using System.Drawing;
using System.Windows.Forms;

namespace Perception.Controls.Extended_Controls
{
    /// <summary>A label drawn with a one-pixel border in its own colour.</summary>
    public class BorderedLabel : Label
    {
        private Color _borderColor = Color.Black;

        public Color BorderColor
        {
            get { return _borderColor; }
            set
            {
                _borderColor = value;
                // Repaints at once so the new colour shows.
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // Drawn after the base paint so the text and background do not cover the border.
            ControlPaint.DrawBorder(e.Graphics, ClientRectangle, _borderColor, ButtonBorderStyle.Solid);
        }
    }
}
