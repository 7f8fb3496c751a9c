using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace PRIROLOR.Platform.Presentation.Contour
{
    /// <summary>
    /// Converts between device-independent units (1/96 inch) and device pixels using the DPI of the
    /// monitor that hosts a visual, falling back to 96x96 when no presentation source is available.
    /// </summary>
    public static class Screen
    {
        /// <summary>
        /// Reference point for the WPF unit: 96 units per inch on both axes. Transforming it by the
        /// device matrix yields the actual DPI.
        /// </summary>
        private static readonly Point point96x96 = new Point(96d, 96d);

        /// <summary>
        /// Gets the screen dpi.
        /// </summary>
        /// <param name="visual">The visual.</param>
        /// <returns>DPI info from the screen 'hosting' the given visual.</returns>
        public static DotsPerInch GetScreenDPI(Visual visual)
        {
            DotsPerInch? dpi;
            // A visual that is not yet connected to a window has no presentation source, so
            // callers get 96x96 instead of a failure.
            if (GetScreenDPI(visual, out dpi))
                return dpi.Value;
            return new DotsPerInch(point96x96);
        }

        private static bool GetScreenDPI(Visual visual, out DotsPerInch? dpi)
        {
            dpi = null;
            if (visual == null)
                return false;

            PresentationSource preSource = PresentationSource.FromVisual(visual);
            if (preSource == null)
                return false;

            CompositionTarget target = preSource.CompositionTarget;
            if (target == null)
                return false;

            // TransformToDevice scales WPF units to device pixels. At 150% scaling, M11 is 1.5, so
            // (96, 96) becomes (144, 144).
            Matrix matrix = target.TransformToDevice;
            Point point = matrix.Transform(point96x96);

            dpi = new DotsPerInch(point);
            return true;
        }

        /// <summary>
        /// Gets the screen dpi factor.
        /// </summary>
        /// <param name="visual">The visual.</param>
        /// <returns></returns>
        public static double GetScreenDPIFactor(Visual visual)
        {
            // Returns the inverse of the horizontal device scale. At 150% scaling, M11 is 1.5 and
            // the factor is 0.667. Without a presentation source it is 1.0, which matches 96 DPI.
            if (visual == null)
                return 1.0;

            PresentationSource preSource = PresentationSource.FromVisual(visual);
            if (preSource == null)
                return 1.0;

            CompositionTarget target = preSource.CompositionTarget;
            if (target == null)
                return 1.0;

            Matrix matrix = target.TransformToDevice;
            return 1.0 / matrix.M11;
        }

        /// <summary>
        /// Gets the size of the pixel.
        /// </summary>
        /// <param name="wpfWidth">Width of the WPF.</param>
        /// <param name="wpfHeight">Height of the WPF.</param>
        /// <param name="visual">The visual.</param>
        /// <param name="size">The pixel size.</param>
        /// <returns></returns>
        public static bool GetPixelSize(double wpfWidth, double wpfHeight, Visual visual, out Int32Size size)
        {
            size = Int32Size.Empty;

            // Negative, NaN or infinite sizes are rejected before the cast to int, where they
            // would give meaningless pixel counts.
            if (wpfWidth < 0 || wpfHeight < 0)
                return false;
            if (double.IsNaN(wpfWidth) || double.IsNaN(wpfHeight))
                return false;
            if (double.IsInfinity(wpfWidth) || double.IsInfinity(wpfHeight))
                return false;

            double wpfInchWidth = wpfWidth / 96.0;
            double wpfInchHeight = wpfHeight / 96.0;

            DotsPerInch dpi = GetScreenDPI(visual);
            // Rounding up makes sure the pixel size covers the whole element. For example, 100.5
            // units at 144 DPI is 150.75 pixels, which becomes 151.
            int width = (int)Math.Ceiling(wpfInchWidth * dpi.Horizontal);
            int height = (int)Math.Ceiling(wpfInchHeight * dpi.Vertical);

            size = new Int32Size(width, height);

            return true;
        }

        /// <summary>
        /// Gets the size of the pixel.
        /// </summary>
        /// <param name="wpfWidth">Width of the WPF.</param>
        /// <param name="wpfHeight">Height of the WPF.</param>
        /// <param name="visual">The visual.</param>
        /// <returns></returns>
        public static PixelSize? GetPixelSize(double wpfWidth, double wpfHeight, Visual visual)
        {
            Int32Size size;
            if (!GetPixelSize(wpfWidth, wpfHeight, visual, out size))
                return null;
            return new PixelSize(size.Width, size.Height);
        }

        /// <summary>
        /// Snaps to pixel.
        /// </summary>
        /// <param name="wpfValue">WPF value.</param>
        /// <returns></returns>
        public static int SnapToPixel(double wpfValue)
        {
            // Truncates toward negative infinity without any DPI scaling, so -0.5 becomes -1.
            return (int)Math.Floor(wpfValue);
        }

        /// <summary>
        /// Gets the pixel width and height from the given <see cref="Size" />, taking the DPI of the monitor of the
        /// < paramref name="visual" /> into account in the process. If the source <see cref="Size" /> is empty, the 
        /// result PixelSize will be empty.
        /// </summary>
        /// <param name="wpfSize">The WPF size.</param>
        /// <param name="visual">The visual used to determine to DPI of the hosting monitor.</param>
        /// <returns></returns>
        public static PixelSize? GetPixelSize(Size wpfSize, Visual visual)
        {
            return GetPixelSize(wpfSize.Width, wpfSize.Height, visual);
        }

        /// <summary>
        /// Like <see cref="GetPixelSize(Size, Visual)" />, but will return an empty instance instead of null left.
        /// </summary>
        /// <param name="wpfSize">The WPF size.</param>
        /// <param name="visual">The visual.</param>
        /// <returns></returns>
        public static PixelSize GetPixelSizeOrEmpty(Size wpfSize, Visual visual)
        {
            var result = GetPixelSize(wpfSize, visual);
            return (result.HasValue) ? result.Value : PixelSize.Empty;
        }

        /// <summary>
        /// Like <see cref="GetPixelSize(Size, Visual)" />, but will return an empty instance instead of null left.
        /// </summary>
        /// <param name="wpfWidth">Width of the WPF.</param>
        /// <param name="wpfHeight">Height of the WPF.</param>
        /// <param name="visual">The visual.</param>
        /// <returns></returns>
        public static PixelSize GetPixelSizeOrEmpty(double wpfWidth, double wpfHeight, Visual visual)
        {
            var result = GetPixelSize(wpfWidth, wpfHeight, visual);
            return (result.HasValue) ? result.Value : PixelSize.Empty;
        }

        /// <summary>
        /// Gets the pixel dimensions of the given FrameworkElement's actual size.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns></returns>
        public static PixelSize? GetPixelSize(FrameworkElement element)
        {
            if (element == null)
                return null;
            return GetPixelSize(element.ActualWidth, element.ActualHeight, element);
        }

        /// <summary>
        /// Like <see cref="GetPixelSize(FrameworkElement)" />, but will return an empty instance instead of null left.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns></returns>
        public static PixelSize GetPixelSizeOrEmpty(FrameworkElement element)
        {
            var result = GetPixelSize(element);
            return result.HasValue ? result.Value : PixelSize.Empty;
        }

        /// <summary>
        /// Returns 0 when the element is null. A DPI-scaled width is returned even for an element
        /// that has not been laid out, since its ActualWidth is then 0.
        /// </summary>
        public static int GetPixelSizeWidth(FrameworkElement element)
        {
            var result = GetPixelSize(element);
            return result.HasValue ? result.Value.Width : 0;
        }

        public static int GetPixelSizeHeight(FrameworkElement element)
        {
            var result = GetPixelSize(element);
            return result.HasValue ? result.Value.Height : 0;
        }

        public static PixelSize GetActualPixelSize(FrameworkElement element)
        {
            var result = GetPixelSize(element);
            return result.HasValue ? result.Value : PixelSize.Empty;
        }

        /// <summary>
        /// Gets the pixel point from the given <see cref="Point" />, taking the DPI of the monitor of the
        /// < paramref name="visual" /> into account in the process.
        /// </summary>
        /// <param name="wpfPoint">The WPF point.</param>
        /// <param name="visual">The visual.</param>
        /// <returns></returns>
        public static PixelPoint GetPixelPoint(Point wpfPoint, Visual visual)
        {
            DotsPerInch dpi = GetScreenDPI(visual);
            // Flooring assigns a fractional position to the pixel that contains it. For example,
            // 10.9 units at 120 DPI is 13.625 pixels, which becomes 13.
            int x = (int)Math.Floor((wpfPoint.X * dpi.Horizontal) / 96.0);
            int y = (int)Math.Floor((wpfPoint.Y * dpi.Vertical) / 96.0);

            return new PixelPoint(x, y);
        }

        /// <summary>
        /// Converts a Pixel Size (depending on actual monitor) to a WPF Size.
        /// </summary>
        /// <param name="pixelSize">Size of the pixel.</param>
        /// <param name="dpi">The current DPI.</param>
        /// <returns></returns>
        /// <seealso cref="PixelSize" />
        public static Size GetWPFSize(PixelSize pixelSize, DotsPerInch dpi)
        {
            if (pixelSize.IsEmpty)
            {
                return new Size(0, 0);
            }

            // At the default DPI, pixels and WPF units are identical, so no division takes place.
            if (dpi.IsWindowsDefault)
            {
                return new Size(pixelSize.Width, pixelSize.Height);
            }

            double wpfWidth = 0d;
            // A negative dimension is mapped to 0 instead of a negative WPF length.
            if (pixelSize.Width >= 0)
            {
                // Inverse of the pixel conversion. For example, 150 pixels at 144 DPI gives 100
                // units.
                wpfWidth = (pixelSize.Width * 96f) / dpi.Horizontal;
            }

            double wpfHeight = 0d;
            if (pixelSize.Height >= 0)
            {
                wpfHeight = (pixelSize.Height * 96f) / dpi.Vertical;
            }

            return new Size(wpfWidth, wpfHeight);
        }

        /// <summary>
        /// Converts a Pixel Size (depending on actual monitor) to a WPF Size.
        /// </summary>
        /// <param name="pixelSize">Size of the pixel.</param>
        /// <param name="visual">The visual.</param>
        /// <returns></returns>
        /// <seealso cref="PixelSize" />
        public static Size GetWPFSize(PixelSize pixelSize, Visual visual)
        {
            return GetWPFSize(pixelSize, GetScreenDPI(visual));
        }

        /// <summary>
        /// Converts a Pixel Size (depending on actual monitor) to a WPF Size.
        /// </summary>
        /// <param name="pixelWidth">Size of the pixel.</param>
        /// <param name="pixelHeight">Size of the pixel.</param>
        /// <param name="visual">The visual.</param>
        /// <returns></returns>
        /// <seealso cref="PixelSize" />
        public static Size GetWPFSize(int pixelWidth, int pixelHeight, Visual visual)
        {
            return GetWPFSize(new PixelSize(pixelWidth, pixelHeight), GetScreenDPI(visual));
        }

        /// <summary>
        /// Gets the size of the WPF from metric dimensions (mm).
        /// </summary>
        /// <param name="widthMillimeter">The width millimeter.</param>
        /// <param name="heightMillimeter">The height millimeter.</param>
        /// <returns></returns>
        public static Size GetWPFSizeFromMetric(double widthMillimeter, double heightMillimeter)
        {
            // Passing null always yields 96x96, so the result does not depend on any monitor. For
            // example, 25.4 mm gives 96 units.
            DotsPerInch dpi = GetScreenDPI(null);
            // Millimetres are converted to inches by dividing by 25.4 and then multiplied by DPI.
            // At 96 DPI this matches WPF units.
            return new Size((widthMillimeter / 25.4) * dpi.Horizontal, (heightMillimeter / 25.4) * dpi.Vertical);
        }

        /// <summary>
        /// Converts a Pixel width (depending on actual monitor) to a WPF width.
        /// </summary>
        /// <param name="pixelWidth">Width of the pixel.</param>
        /// <param name="visual">The visual.</param>
        /// <returns></returns>
        public static double GetWPFWidth(int pixelWidth, Visual visual)
        {
            DotsPerInch dpi = GetScreenDPI(visual);

            if (dpi.IsWindowsDefault)
            {
                return pixelWidth;
            }

            return (pixelWidth * 96f) / dpi.Horizontal;
        }

        /// <summary>
        /// Converts a Pixel height (depending on actual monitor) to a WPF height.
        /// </summary>
        /// <param name="pixelHeight">Height of the pixel.</param>
        /// <param name="visual">The visual.</param>
        /// <returns></returns>
        public static double GetWPFHeight(int pixelHeight, Visual visual)
        {
            DotsPerInch dpi = GetScreenDPI(visual);

            if (dpi.IsWindowsDefault)
            {
                return pixelHeight;
            }

            return (pixelHeight * 96f) / dpi.Vertical;
        }

        /// <summary>
        /// Copies the specified element to clipboard.
        /// </summary>
        /// <param name="element">The element.</param>
        public static bool CopyElementToClipboard(FrameworkElement element)
        {
            BitmapSource image = CreateBitmapFromElement(element);

            if (image == null)
                return false;
            
            // Clipboard.SetImage must be called on an STA thread such as the WPF UI thread.
            Clipboard.SetImage(image);
            return true;
        }

        /// <summary>
        /// Creates the bitmap from the given element.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns></returns>
        public static BitmapSource CreateBitmapFromElement(FrameworkElement element)
        {
            if (element == null)
                return null;
            double wpfWidth = element.ActualWidth;
            if (double.IsNaN(wpfWidth))
                return null;

            double wpfHeight = element.ActualHeight;
            if (double.IsNaN(wpfHeight))
                return null;

            // An empty pixel size also covers a null element. RenderTargetBitmap would throw for
            // zero dimensions, so such elements are rejected here.
            PixelSize pixelSize = GetPixelSizeOrEmpty(element);
            if (pixelSize.IsEmpty)
                return null;

            // The bitmap is declared at 96 DPI but sized in device pixels, so one WPF unit in the
            // drawing maps to one bitmap pixel.
            var bmp = new RenderTargetBitmap(pixelSize.Width, pixelSize.Height, 96d, 96d, PixelFormats.Default);
            var dv = new DrawingVisual();

            using (DrawingContext dc = dv.RenderOpen())
            {
                bool drawWhiteBackgroundFirst = false;
                var panel = element as Panel;
                // When a panel or control has no background, its transparent areas would come out
                // black on the clipboard, so white is painted underneath first.
                if (panel != null && panel.Background == null)
                    drawWhiteBackgroundFirst = true;

                var control = element as Control;
                if (control != null && control.Background == null)
                    drawWhiteBackgroundFirst = true;

                if (drawWhiteBackgroundFirst)
                    dc.DrawRectangle(Brushes.White, null, new Rect(0, 0, bmp.PixelWidth, bmp.PixelHeight));

                // The element is drawn through a VisualBrush stretched over the full bitmap. This
                // avoids rendering the element directly, which would include its layout offset
                // from its parent.
                var v = new VisualBrush(element);
                dc.DrawRectangle(v, null, new Rect(0, 0, bmp.PixelWidth, bmp.PixelHeight));
            }
            bmp.Render(dv);

            return bmp;
        }
    }
}
