// Stand-in for ObjectListView's BrightIdeasSoftware.BlockFormat: how one block (list header, column header, cell)
// of a printed list is drawn.
using System.Drawing;

namespace BrightIdeasSoftware
{
    public class BlockFormat
    {
        public Font Font { get; set; }
        public bool CanWrap { get; set; } = true;
        public Color TopBorderColor { get; set; } = Color.Empty;
        public Color BottomBorderColor { get; set; } = Color.Empty;
        public Color LeftBorderColor { get; set; } = Color.Empty;
        public Color RightBorderColor { get; set; } = Color.Empty;

        /// <summary>Draws the text in the cell with the borders that have a colour.</summary>
        internal void Draw(Graphics g, string text, RectangleF cell, Font fallbackFont)
        {
            var format = new StringFormat { Trimming = StringTrimming.EllipsisCharacter };
            if (!CanWrap)
                format.FormatFlags |= StringFormatFlags.NoWrap;
            g.DrawString(text ?? string.Empty, Font ?? fallbackFont, Brushes.Black, cell, format);
            DrawLine(g, TopBorderColor, cell.Left, cell.Top, cell.Right, cell.Top);
            DrawLine(g, BottomBorderColor, cell.Left, cell.Bottom, cell.Right, cell.Bottom);
            DrawLine(g, LeftBorderColor, cell.Left, cell.Top, cell.Left, cell.Bottom);
            DrawLine(g, RightBorderColor, cell.Right, cell.Top, cell.Right, cell.Bottom);
        }

        private static void DrawLine(Graphics g, Color color, float x1, float y1, float x2, float y2)
        {
            if (color.IsEmpty)
                return;
            using (var pen = new Pen(color))
                g.DrawLine(pen, x1, y1, x2, y2);
        }
    }
}
