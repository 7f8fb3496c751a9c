namespace PRIROLOR.Platform.Presentation.Contour
{
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    /// <summary>
    /// The colour bar beside a contour plot: the colours of its colour table (or of the colour
    /// table that is its data context) from the first (bottom) to the last (top).
    /// </summary>
    public class ColorScale : FrameworkElement
    {
        public ColorScale()
        {
            this.DataContextChanged += (s, e) => InvalidateVisual();
        }

        public static readonly DependencyProperty ColorTableProperty = DependencyProperty.Register("ColorTable", typeof(IColorTable), typeof(ColorScale), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        public IColorTable ColorTable
        {
            get { return (IColorTable)GetValue(ColorTableProperty); }
            set { SetValue(ColorTableProperty, value); }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            var table = this.ColorTable ?? this.DataContext as IColorTable;
            if (table == null || table.Length == 0)
                return;

            var pixels = new uint[table.Length];
            for (int i = 0; i < table.Length; i++)
                pixels[table.Length - 1 - i] = 0xFF000000 | table.GetIntColor(i);
            var bitmap = BitmapSource.Create(1, table.Length, 96, 96, PixelFormats.Bgra32, null, pixels, 4);
            drawingContext.DrawImage(bitmap, new Rect(this.RenderSize));
        }
    }
}
