/*
 * Draws text lines as an optionally filled and bordered box into a WriteableBitmap's back buffer,
 * and can zero that buffer. Every RenderTextBox overload ends in the one with boxSize. That
 * overload measures the lines, draws them into an off-screen DrawingVisual, rasterizes it at 96
 * DPI and copies the pixels straight into the target at (x, y). The bitmap must be locked around
 * these calls, for example with WriteableBitmapLock, because they write to its back buffer.
 */
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace PRIROLOR.Platform.Presentation.Contour
{
    static class WriteableBitmapHelper
    {
        [DllImport("kernel32.dll", SetLastError = false)]
        static extern void RtlZeroMemory(System.IntPtr dst, int length);

        public static bool RenderTextBox(WriteableBitmap source, FormattedText textLine, int x, int y, Brush fill, Pen borderPen, double opasity)
        {
            return RenderTextBox(source, new FormattedText[] { textLine }, x, y, double.NaN, fill, borderPen, opasity);
        }

        public static bool RenderTextBox(WriteableBitmap source, FormattedText textLine, int x, int y, double minWidth, Brush fill, Pen borderPen, double opasity)
        {
            return RenderTextBox(source, new FormattedText[] { textLine }, x, y, minWidth, fill, borderPen, opasity);
        }

        public static bool RenderTextBox(WriteableBitmap source, FormattedText[] textLines, int x, int y, double minWidth, Brush fill, Pen borderPen, double opasity)
        {
            var boxSize = Int32Size.Empty;
            return RenderTextBox(source, textLines, x, y, minWidth, fill, borderPen, opasity, out boxSize);
        }

        /// <summary>
        /// Returns false without drawing on null input, a negative position, a zero height or a box
        /// that does not fit; when the box does not fit, boxSize is already set.
        /// </summary>
        public static bool RenderTextBox(WriteableBitmap source, FormattedText[] textLines, int x, int y, double minWidth, Brush fill, Pen borderPen, double opasity, out Int32Size boxSize)
        {
            boxSize = Int32Size.Empty;
            if (source == null)
                return false;
            if (textLines == null)
                return false;
            if (x < 0)
                return false;
            if (y < 0)
                return false;

            var textSize = FontFactory.GetFormattedTextSize(textLines);
            double width = textSize.Width;
            double height = textSize.Height;
            // A given minWidth replaces the measured width even when it is smaller.
            if (!double.IsNaN(minWidth))
                width = minWidth;

            if (height <= 0)
                return false;

            int sourceWidth = source.PixelWidth;
            int sourceHeight = source.PixelHeight;

            DrawingVisual drawingVisual = new DrawingVisual();
            TextOptions.SetTextFormattingMode(drawingVisual, TextFormattingMode.Ideal);
            TextOptions.SetTextRenderingMode(drawingVisual, TextRenderingMode.Aliased);
            RenderOptions.SetEdgeMode(drawingVisual, EdgeMode.Aliased);

            int bw = (borderPen != null) ? 1 : 0;
            const int padding = 1;
            // Adds one pixel of padding on each side, plus a one-pixel border when a pen is given;
            // for example, width 40.6 with a pen gives 1+1+41+1+1 = 45, and height 12.3 gives 12+2
            // = 14.
            int backWidth = bw + padding + (int)System.Math.Floor(width + 0.5) + padding + bw;
            int backHeight = (int)System.Math.Floor(height + 0.5) + 2 * bw;

            boxSize = new Int32Size(backWidth, backHeight);
            
            var context = drawingVisual.RenderOpen();

            if (fill != null || borderPen != null)
            {
                // The opacity applies only to the background and border, not to the text.
                context.PushOpacity(opasity);
                context.DrawRectangle(fill, borderPen, new Rect(0, 0, backWidth, backHeight));
                context.Pop();
            }

            double yOffset = 0;

            foreach (var textLine in textLines)
            {
                // Lines are stacked from the top, each advanced by its own height, and inset
                // horizontally by the border and padding.
                context.DrawText(textLine, new Point(bw + padding, yOffset));
                yOffset += textLine.Height;
            }

            context.Close();

            var renderBitmap = new RenderTargetBitmap(backWidth, backHeight, 96, 96, PixelFormats.Pbgra32);
            renderBitmap.Render(drawingVisual);

            // A box that runs past the right edge is moved left so it ends at x; for example,
            // source width 100, box width 20 and x 90 moves x to 71.
            if (x + backWidth > sourceWidth - 1)
            {
                x -= backWidth - 1;
                if (x < 0)
                    return false;
            }
            if (y + backHeight > sourceHeight - 1)
            {
                return false;
            }

            int backStride = source.BackBufferStride;
            var pBackBuffer = source.BackBuffer;
            // Uses 4 bytes per pixel, so the target is expected in a 32-bit format that matches
            // Pbgra32.
            renderBitmap.CopyPixels(Int32Rect.Empty, pBackBuffer + y * backStride + x * 4, source.PixelWidth * source.PixelHeight * 4, backStride);
            return true;
        }

        public static bool Clear(WriteableBitmap source)
        {
            if (source == null)
                return false;
            if ((source.PixelWidth <= 0) || (source.PixelHeight <= 0))
                return false;

            // Zero bytes are transparent black in a premultiplied BGRA format.
            RtlZeroMemory(source.BackBuffer, source.PixelWidth * source.PixelHeight * 4);
            return true;
        }
    }
}
