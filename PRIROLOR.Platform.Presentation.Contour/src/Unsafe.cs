/*
 * Reads and writes 32-bit pixels directly in a bitmap back buffer reached through a raw pointer,
 * where each row starts stride bytes after the one before and holds one uint per pixel. Every
 * method reaches pixels through Row, so x counts pixels while y counts rows. Lines are stepped
 * with Bresenham's integer error term. The fill variants first paint each column between the line
 * and a target row, then draw the line on top. Bounds are checked per pixel only on the clipping
 * paths (the *Clip methods and LineToThick); the others rely on the caller's coordinates.
 */
namespace PRIROLOR.Platform.Presentation.Contour
{
    using System;

    /// <summary>
    /// Draws straight into a 32-bit (Pbgra32) bitmap back buffer: one uint per pixel, rows of
    /// <c>stride</c> bytes. Callers lock the bitmap and keep the coordinates inside it, except the
    /// *Clip methods, which clip to the given pixel size.
    /// </summary>
    internal static unsafe class Unsafe
    {
        private static uint* Row(IntPtr buffer, int stride, int y)
        {
            // Offsets in bytes, so stride may include row padding, and the long product keeps y *
            // stride from overflowing int; e.g. stride 4000 and y 3 give byte offset 12000.
            return (uint*)((byte*)buffer + (long)y * stride);
        }

        public static void SetPixel(IntPtr buffer, int stride, int x, int y, uint color)
        {
            // The uint pointer makes x a pixel index, not a byte offset.
            Row(buffer, stride, y)[x] = color;
        }

        /// <summary>
        /// Copies the width x height pixels from (x, y) on, row after row.
        /// </summary>
        public static uint[] GetPixelRect(IntPtr buffer, int stride, int x, int y, int width, int height)
        {
            // Row-major result: pixel (column, row) lands at row * width + column, so with width
            // 3, column 2 of row 1 is index 5.
            var pixels = new uint[width * height];
            for (int row = 0; row < height; row++)
            {
                uint* line = Row(buffer, stride, y + row);
                for (int column = 0; column < width; column++)
                    pixels[row * width + column] = line[x + column];
            }
            return pixels;
        }

        public static void HorizontalLine(IntPtr buffer, int stride, int width, int y, uint color)
        {
            // Spans columns 0 through width - 1 of row y.
            HorizontalLine(buffer, stride, 0, width - 1, y, color);
        }

        public static void HorizontalLine(IntPtr buffer, int stride, int x1, int x2, int y, uint color)
        {
            // Either end may come first; both are inclusive, so x1 == x2 paints one pixel.
            if (x1 > x2) Swap(ref x1, ref x2);
            uint* line = Row(buffer, stride, y);
            for (int x = x1; x <= x2; x++)
                line[x] = color;
        }

        public static void VerticalLine(IntPtr buffer, int stride, int height, int x, uint color)
        {
            VerticalLine(buffer, stride, 0, height - 1, x, color);
        }

        public static void VerticalLine(IntPtr buffer, int stride, int y1, int y2, int x, uint color)
        {
            if (y1 > y2) Swap(ref y1, ref y2);
            for (int y = y1; y <= y2; y++)
                Row(buffer, stride, y)[x] = color;
        }

        /// <summary>
        /// Every other pixel of the column.
        /// </summary>
        public static void VerticalDottedLine(IntPtr buffer, int stride, int y1, int y2, int x, uint color)
        {
            if (y1 > y2) Swap(ref y1, ref y2);
            // Steps by two from the lower end: y1 = 2, y2 = 7 paints rows 2, 4 and 6.
            for (int y = y1; y <= y2; y += 2)
                Row(buffer, stride, y)[x] = color;
        }

        /// <summary>
        /// Bresenham line from (x1, y1) to (x2, y2), both ends included.
        /// </summary>
        public static void LineTo(IntPtr buffer, int stride, int x1, int y1, int x2, int y2, uint color)
        {
            int dx = Math.Abs(x2 - x1), sx = x1 < x2 ? 1 : -1;
            int dy = -Math.Abs(y2 - y1), sy = y1 < y2 ? 1 : -1;
            // dy is kept negative, so err starts at dx + dy and one signed value decides both
            // steps. Tracing (0,0) to (3,1): dx = 3, dy = -1, err = 2, which paints (0,0), (1,0),
            // (2,1), (3,1).
            int err = dx + dy;
            while (true)
            {
                Row(buffer, stride, y1)[x1] = color;
                // The loop ends only on the exact end point, which is painted first.
                if (x1 == x2 && y1 == y2) break;
                int e2 = 2 * err;
                if (e2 >= dy) { err += dy; x1 += sx; }
                // Both tests can pass in one pass, giving a diagonal step.
                if (e2 <= dx) { err += dx; y1 += sy; }
            }
        }

        /// <summary>
        /// The line, with the pixels outside size left out.
        /// </summary>
        public static void LineToClip(IntPtr buffer, int stride, Int32Size size, int x1, int y1, int x2, int y2, uint color)
        {
            int dx = Math.Abs(x2 - x1), sx = x1 < x2 ? 1 : -1;
            int dy = -Math.Abs(y2 - y1), sy = y1 < y2 ? 1 : -1;
            int err = dx + dy;
            while (true)
            {
                // Pixels outside size are skipped but stepping goes on, so a line that enters the
                // area later is still drawn.
                if (x1 >= 0 && x1 < size.Width && y1 >= 0 && y1 < size.Height)
                    Row(buffer, stride, y1)[x1] = color;
                if (x1 == x2 && y1 == y2) break;
                int e2 = 2 * err;
                if (e2 >= dy) { err += dy; x1 += sx; }
                if (e2 <= dx) { err += dx; y1 += sy; }
            }
        }

        /// <summary>
        /// The line drawn thickness pixels wide (extra copies below and right of it), inside width x height.
        /// </summary>
        public static void LineToThick(IntPtr buffer, int stride, int x1, int y1, int x2, int y2, int width, int height, uint color, int thickness)
        {
            var size = new Int32Size(width, height);
            // Thickness 0 or below still draws one line; thickness 3 adds copies shifted by 1 and
            // 2 pixels right and down.
            for (int t = 0; t < Math.Max(1, thickness); t++)
            {
                LineToClip(buffer, stride, size, x1 + t, y1, x2 + t, y2, color);
                LineToClip(buffer, stride, size, x1, y1 + t, x2, y2 + t, color);
            }
        }

        /// <summary>
        /// The line, with the area below it down to the last row (height - 1) filled.
        /// </summary>
        public static void LineToFill(IntPtr buffer, int stride, int x1, int y1, int x2, int y2, int height, uint color, uint fillColor)
        {
            LineToFillDown(buffer, stride, x1, y1, x2, y2, height, color, fillColor);
        }

        public static void LineToFillDown(IntPtr buffer, int stride, int x1, int y1, int x2, int y2, int height, uint color, uint fillColor)
        {
            // The fill goes first so the line drawn after it keeps its own colour where both meet.
            FillColumns(buffer, stride, x1, y1, x2, y2, height - 1, fillColor);
            LineTo(buffer, stride, x1, y1, x2, y2, color);
        }

        /// <summary>
        /// The line, with the area above it up to the first row filled.
        /// </summary>
        public static void LineToFillUp(IntPtr buffer, int stride, int x1, int y1, int x2, int y2, uint color, uint fillColor)
        {
            // Target row 0 fills each column up to the top of the buffer.
            FillColumns(buffer, stride, x1, y1, x2, y2, 0, fillColor);
            LineTo(buffer, stride, x1, y1, x2, y2, color);
        }

        public static void LineToFillDownClip(IntPtr buffer, int stride, Int32Size size, int x1, int y1, int x2, int y2, int height, uint color, uint fillColor)
        {
            // height sets the target row separately from size, which only clips.
            FillColumnsClip(buffer, stride, size, x1, y1, x2, y2, height - 1, fillColor);
            LineToClip(buffer, stride, size, x1, y1, x2, y2, color);
        }

        public static void LineToFillUpClip(IntPtr buffer, int stride, Int32Size size, int x1, int y1, int x2, int y2, uint color, uint fillColor)
        {
            FillColumnsClip(buffer, stride, size, x1, y1, x2, y2, 0, fillColor);
            LineToClip(buffer, stride, size, x1, y1, x2, y2, color);
        }

        private static void FillColumns(IntPtr buffer, int stride, int x1, int y1, int x2, int y2, int toY, uint color)
        {
            // With maximal size the width test and bottom clamp do nothing, but negative columns
            // are still skipped and rows still clamped at 0.
            FillColumnsClip(buffer, stride, new Int32Size(int.MaxValue, int.MaxValue), x1, y1, x2, y2, toY, color);
        }

        private static void FillColumnsClip(IntPtr buffer, int stride, Int32Size size, int x1, int y1, int x2, int y2, int toY, uint color)
        {
            // Both coordinates swap together so each y stays with its x.
            if (x1 > x2) { Swap(ref x1, ref x2); Swap(ref y1, ref y2); }
            for (int x = x1; x <= x2; x++)
            {
                if (x < 0 || x >= size.Width) continue;
                // A single column uses y1 to avoid dividing by zero. Otherwise y is interpolated
                // and rounded half to even: (0,0) to (4,10) at x = 1 gives 2.5, which rounds to 2.
                int y = x2 == x1 ? y1 : y1 + (int)Math.Round((double)(y2 - y1) * (x - x1) / (x2 - x1));
                // Whichever of the line row and toY is smaller starts the span, then both ends are
                // clamped to rows 0 through size.Height - 1.
                int from = Math.Max(0, Math.Min(y, toY));
                int to = Math.Min(size.Height - 1, Math.Max(y, toY));
                for (int row = from; row <= to; row++)
                    Row(buffer, stride, row)[x] = color;
            }
        }

        /// <summary>
        /// Fills the rectangle and draws its border; an open top or bottom leaves that border side out.
        /// </summary>
        public static void FillRect(IntPtr buffer, int stride, PixelRect rect, uint borderColor, uint fillColor, bool openTop = false, bool openBottom = false)
        {
            // An empty rectangle draws nothing.
            if (rect.IsEmpty) return;
            FillRect(buffer, stride, rect.Left, rect.Top, rect.Right, rect.Bottom, borderColor, fillColor);
            // Repainting with the fill colour between the corners opens that side while the corner
            // pixels keep the border colour.
            if (openTop)
                HorizontalLine(buffer, stride, rect.Left + 1, rect.Right - 1, rect.Top, fillColor);
            if (openBottom)
                HorizontalLine(buffer, stride, rect.Left + 1, rect.Right - 1, rect.Bottom, fillColor);
        }

        public static void FillRect(IntPtr buffer, int stride, int left, int top, int right, int bottom, uint borderColor, uint fillColor)
        {
            // The whole rectangle, border rows included, is filled before the border is drawn over
            // it.
            for (int y = top; y <= bottom; y++)
                HorizontalLine(buffer, stride, left, right, y, fillColor);
            HorizontalLine(buffer, stride, left, right, top, borderColor);
            HorizontalLine(buffer, stride, left, right, bottom, borderColor);
            VerticalLine(buffer, stride, top, bottom, left, borderColor);
            VerticalLine(buffer, stride, top, bottom, right, borderColor);
        }

        private static void Swap(ref int a, ref int b)
        {
            int t = a; a = b; b = t;
        }
    }
}
