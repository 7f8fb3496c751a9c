/*
 * WPF control whose template holds a contour plot, two line graphs, axes and a color scale, each
 * looked up by name on every access. After the template is applied, it subscribes to the plot's
 * cursor and color-table events. Cursor moves fill the line graphs with the row or column under
 * the cursor, table changes feed the color scale, and clip-range changes move the overlay masks of
 * the line graphs. Dispose removes those handlers from the plot in the current template. As
 * ICallback2 it delegates cursor moves to CallbackCursor and returns a value ramp.
 */
namespace PRIROLOR.Platform.Presentation.Contour
{
    using System;
    using System.Windows;
    using System.Windows.Controls;

    public class Spectrogram : Control, ICallback2, IDisposable
    {
        /// <summary>
        /// Defaults to "Ready" and becomes "(x, y)" once a crosshair cursor moves.
        /// </summary>
        public static readonly DependencyProperty CursorTextProperty = DependencyProperty.Register("CursorText", typeof(string), typeof(Spectrogram), new PropertyMetadata("Ready"));
        private bool disposed = false;

        static Spectrogram()
        {
            // Points the default style key at this type, so a theme style for Spectrogram supplies
            // the template whose named parts the Find methods look up.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Spectrogram), new FrameworkPropertyMetadata(typeof(Spectrogram)));
        }

        public Spectrogram()
        {
            this.Focusable = false;

            this.Background = System.Windows.Media.Brushes.White;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The plot only exists once the template is applied, so the handlers are attached here
            // rather than in the constructor.
            var plot = this.FindContourPlot();

            if (plot != null)
            {
                plot.CursorPositionChanged += this.OnCursorPositionChanged;
                plot.ColorTableChanged += this.OnColorTableChanged;
                plot.ColorTableClipRangeChanged += this.OnColorTableClipRangeChanged;
            }
        }

        /// <summary>
        /// Each of these properties performs a fresh FindName and returns null before a template is
        /// applied.
        /// </summary>
        public HorizontalGraph HorizontalGraph
        {
            get { return this.FindHorizontalGraph(); }
        }

        public VerticalGraph VerticalGraph
        {
            get { return this.FindVerticalGraph(); }
        }

        public VerticalAxis VerticalGraphAxis
        {
            get { return this.FindVerticalGraphAxis(); }
        }

        public VerticalAxis ColorScaleAxis
        {
            get { return this.FindVerticalColorScaleAxis(); }
        }

        public Plot ContourPlot
        {
            get { return this.FindContourPlot(); }
        }

        public ColorScale ColorScale
        {
            get { return this.FindColorScale(); }
        }

        public string CursorText
        {
            get { return (string)this.GetValue(CursorTextProperty); }
            private set { this.SetValue(CursorTextProperty, value); }
        }

        private void OnCursorPositionChanged(object sender, CursorPositionChangedEventArgs e)
        {
            int horizontalOffset = PropertyMap.GetHorizontalStartIndex(e.PlotData);
            int verticalOffset = PropertyMap.GetVerticalStartIndex(e.PlotData);

            IPlotData original = e.PlotData?.Original;

            // Without original data no graph is updated and CursorText keeps its previous value.
            if (original == null) return;

            {
                var verticalCursor = e.Cursor as IVerticalCursor;
                if (verticalCursor != null)
                {
                    var verticalGraph = this.FindVerticalGraph();
                    if (verticalGraph != null)
                    {
                        // For a vertical cursor, the column at the cursor index is normalized with
                        // the min and max of the whole data set, not of the line.
                        float[] line = original.GetVerticalRange(verticalCursor.Index);
                        Normalize.Array(line, original.GetMin(), original.GetMax());
                        verticalGraph.DataContext = GraphDataFactory.Create(line);
                    }
                }
            }

            var cursor = e.Cursor as ICrossHairCursor;
            if (cursor != null)
            {
                // For example, a crosshair at X 12 and Y 40 shows "(12, 40)".
                this.CursorText = $"({cursor.Point.X}, {cursor.Point.Y})";

                var horizontalGraph = this.FindHorizontalGraph();
                if (horizontalGraph != null)
                {
                    // Takes the row at the cursor's Y, one value per horizontal position,
                    // normalized with the whole data set's min and max.
                    int width = original.HorizontalLength;
                    var line = new float[width];
                    for (int i = 0; i < width; i++)
                    {
                        line[i] = original[i, cursor.Point.Y];
                    }
                    Normalize.Array(line, original.GetMin(), original.GetMax());

                    horizontalGraph.DataContext = GraphDataFactory.Create(line);
                }
            }
        }

        private void OnColorTableChanged(object sender, ColorTableChangedEventArgs e)
        {
            // Looks up the color scale directly and gives it the new table as DataContext.
            var colorScale = this.Template.FindName("colorScale", this) as ColorScale;

            if (colorScale != null)
            {
                colorScale.DataContext = e.NewTable;
            }
        }

        private void OnColorTableClipRangeChanged(object sender, ColorTableClipRangeChangedEventArgs e)
        {
            // Converts the clip start and stop from color-table indices to fractions with
            // Normalize.FromIndex.
            double stop = Normalize.FromIndex(e.Table.ClipRange.Stop, e.Table.Length);
            double start = Normalize.FromIndex(e.Table.ClipRange.Start, e.Table.Length);

            {
                var graph = this.FindHorizontalGraph();
                if (graph != null)
                {
                    double left = graph.OverlayMask.Left;
                    double top = graph.OverlayMask.Top;
                    double width = graph.OverlayMask.Width;
                    double height = graph.OverlayMask.Height;
                    // The horizontal graph's band is measured from the top, and left and width are
                    // kept. For example, start 0.2 and stop 0.7 give top 0.3 and height 0.5.
                    top = 1.0 - stop;
                    height = stop - start;
                    // An unclipped table resets the band to the full 0..1 height.
                    if (!e.Table.IsClipped) { top = 0.0; height = 1.0; }

                    graph.OverlayMask = OverlayMaskRect.GetRect(left, top, width, height);
                }
            }

            {
                var graph = this.FindVerticalGraph();
                if (graph != null)
                {
                    double left = graph.OverlayMask.Left;
                    double top = graph.OverlayMask.Top;
                    double width = graph.OverlayMask.Width;
                    double height = graph.OverlayMask.Height;
                    // The vertical graph shows values along its horizontal extent, left to right,
                    // so the band runs from left = start over width, with top and height kept.
                    left = start;
                    // For example, start 0.2 and stop 0.7 give left 0.2 and width 0.5.
                    width = stop - start;

                    // An unclipped table resets the band to the full width.
                    if (!e.Table.IsClipped) { left = 0.0; width = 1.0; }

                    graph.OverlayMask = OverlayMaskRect.GetRect(left, top, width, height);
                }
            }
        }

        /// <summary>
        /// Each Find helper returns null when no template is applied, or when the named element is
        /// missing or of another type.
        /// </summary>
        private HorizontalGraph FindHorizontalGraph()
        {
            if (this.Template == null)
            {
                return null;
            }
            return this.Template.FindName("horizontalGraph", this) as HorizontalGraph;
        }

        private VerticalGraph FindVerticalGraph()
        {
            if (this.Template == null)
            {
                return null;
            }
            return this.Template.FindName("verticalGraph", this) as VerticalGraph;
        }

        private VerticalAxis FindVerticalGraphAxis()
        {
            if (this.Template == null)
            {
                return null;
            }
            return this.Template.FindName("verticalGraphAxis", this) as VerticalAxis;
        }

        private VerticalAxis FindVerticalColorScaleAxis()
        {
            if (this.Template == null)
            {
                return null;
            }
            return this.Template.FindName("verticalColorScaleAxis", this) as VerticalAxis;
        }

        private Plot FindContourPlot()
        {
            if (this.Template == null)
            {
                return null;
            }
            return this.Template.FindName("plot", this) as Plot;
        }

        private ColorScale FindColorScale()
        {
            if (this.Template == null)
            {
                return null;
            }
            return this.Template.FindName("colorScale", this) as ColorScale;
        }

        public void Dispose()
        {
            // Calls after the first do nothing.
            if (this.disposed) return;

            var plot = this.FindContourPlot();

            if (plot != null)
            {
                plot.CursorPositionChanged -= this.OnCursorPositionChanged;
                plot.ColorTableChanged -= this.OnColorTableChanged;
                plot.ColorTableClipRangeChanged -= this.OnColorTableClipRangeChanged;
            }

            // Set even when no plot was found, so later calls return early.
            this.disposed = true;
        }

        #region ICallback2 Members

        public PixelPoint? GetNextCursorPosition(CursorMoveDirection direction, int step, IPlotData plotData, PixelSize pixelSize, ICallbackCursor cursor)
        {
            // Cursor movement is handled entirely by CallbackCursor.
            return CallbackCursor.GetNextCursorPosition(direction, step, plotData, pixelSize, cursor);
        }

        public float[] GetValues(PixelPoint point, PixelSize pixelSize, IPlotData plotData, ICallbackCursor cursor, ref bool verticalLine, ref bool horizontalLine, ref VerticalAxisDir verticalAxisDir)
        {
            // The result depends only on the plot's horizontal length: a ramp 0..width-1, for
            // example 0,1,2,3 for width 4, passed to Normalize.Array with bounds 0 and 3. The
            // point, size, cursor and ref flags are left as passed.
            int width = plotData.Original.HorizontalLength;
            var v = new float[width];
            for (int i = 0; i < width; i++)
            {
                v[i] = i;
            }

            Normalize.Array(v, 0f, width - 1);

            return v;
        }

        #endregion
    }
}
