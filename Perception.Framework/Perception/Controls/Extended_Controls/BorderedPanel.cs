using System.Drawing;
using System.Windows.Forms;

namespace Perception.Controls.Extended_Controls
{
    /// <summary>A panel with a one-pixel border in its own colour.</summary>
    public class BorderedPanel : Panel
    {
        private Color _borderColor = SystemColors.ControlDark;

        public Color BorderColor
        {
            get { return _borderColor; }
            set
            {
                _borderColor = value;
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // DrawRectangle reaches one pixel past the size it is given, hence the minus one. For
            // a 100×50 client area the edges fall on x 0 and 99 and on y 0 and 49.
            using (var pen = new Pen(_borderColor))
                e.Graphics.DrawRectangle(pen, 0, 0, ClientSize.Width - 1, ClientSize.Height - 1);
        }
    }
}
