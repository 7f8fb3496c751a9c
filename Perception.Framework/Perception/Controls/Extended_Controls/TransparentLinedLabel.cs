/*
 * Draws a label whose background lets its parent show through, then paints two one-pixel
 * horizontal lines across its full width at the bottom: the line colour on the second row from the
 * bottom and the shadow colour on the last row.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Perception.Controls.Extended_Controls
{
    /// <summary>A label on a transparent background with a line (and its shadow line) under the text.</summary>
    public class TransparentLinedLabel : Label
    {
        public TransparentLinedLabel()
        {
            // This style has to be on before Color.Transparent is assigned, since WinForms rejects
            // a transparent back colour otherwise.
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            BackColor = Color.Transparent;
        }

        public Color LineColor { get; set; } = Color.Black;
        public Color LineShadowColor { get; set; } = Color.Gray;

        protected override void OnPaint(PaintEventArgs e)
        {
            // The text and background are painted first so the two lines end up drawn over them.
            base.OnPaint(e);
            // For a height of 20 the lines fall on rows 18 and 19.
            int y = ClientSize.Height - 2;
            using (var line = new Pen(LineColor))
            using (var shadow = new Pen(LineShadowColor))
            {
                e.Graphics.DrawLine(line, 0, y, ClientSize.Width, y);
                e.Graphics.DrawLine(shadow, 0, y + 1, ClientSize.Width, y + 1);
            }
        }
    }
}
