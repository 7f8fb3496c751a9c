/*
 * Renders the plot data into a WriteableBitmap, one pixel per data point, stretches it over the
 * element, and then draws each visible plot cursor into the same bitmap. Update is the one redraw
 * path: data context, colour table and direction changes, as well as the cursor position,
 * visibility and adorner callbacks, all end in it. A left press either starts a rubber-band
 * selection or drags the current point cursor, depending on RubberbandMode. dragStart and
 * isDraggingCursor carry that state from button down to button up, and the arrow keys step the
 * current cursor through its own Move method.
 */
namespace PRIROLOR.Platform.Presentation.Contour
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    /// <summary>
    /// The contour plot: draws its data context (an <see cref="IPlotData"/>) as an image, one pixel
    /// per data point, coloured through the colour table from the data's minimum to maximum, and
    /// the visible cursors on top. It holds the cursors, moves the current one with the arrow keys
    /// and the mouse, and reports rubber-band selections.
    /// </summary>
    public class Plot : FrameworkElement, ICursorContainerInternal, ICursorContainer
    {
        public delegate void CursorPositionChangedEventHandler(object sender, CursorPositionChangedEventArgs e);

        public delegate void CursorIsVisibleChangedEventHandler(object sender, PlotCursorIsVisibleChangedEventArgs e);

        public delegate void CursorDragStartEventHandler(object sender, CursorDragStartEventArgs e);

        public delegate void CursorDragStopEventHandler(object sender, CursorDragStopEventArgs e);

        public delegate void ColorTableChangedEventHandler(object sender, ColorTableChangedEventArgs e);

        public delegate void ColorTableClipRangeChangedEventHandler(object sender, ColorTableClipRangeChangedEventArgs e);

        public delegate void RubberbandSelectionStartedEventHandler(object sender, RubberbandSelectionStartedEventArgs e);

        public delegate void RubberbandSelectionCompletedEventHandler(object sender, RubberbandSelectionCompletedEventArgs e);

        /// <summary>
        /// The cursor set lasts as long as the plot, and the container callbacks ignore any cursor
        /// that is not in it.
        /// </summary>
        private readonly CursorCollection cursors = CursorCollection.Empty();
        private IColorTable colorTable = ColorManager.DefaultColorTable;
        /// <summary>
        /// Null whenever there is no drawable data; otherwise it is rebuilt only when the data's
        /// dimensions change.
        /// </summary>
        private WriteableBitmap bitmap;
        private VerticalAxisDir verticalAxisDir = VerticalAxisDir.BottomUp;
        private bool isInterpolationEnabled;
        /// <summary>
        /// Where the left button went down, in element coordinates, and null when no press is in
        /// progress; button up needs it to finish a drag or a selection.
        /// </summary>
        private Point? dragStart;
        /// <summary>
        /// True from a press outside rubber-band mode until the release. It decides whether mouse
        /// moves move the cursor, goes out with position-change events, and makes button up end a
        /// drag instead of a selection.
        /// </summary>
        private bool isDraggingCursor;

        /// <summary>
        /// Focusable, so the arrow keys reach OnKeyDown after a click; a new data context rebuilds
        /// the bitmap, while a resize only redraws it stretched to the new size.
        /// </summary>
        public Plot()
        {
            this.Focusable = true;
            this.DataContextChanged += (s, e) => Update();
            this.SizeChanged += (s, e) => InvalidateVisual();
        }

        public event CursorPositionChangedEventHandler CursorPositionChanged;

        public event CursorIsVisibleChangedEventHandler CursorIsVisibleChanged;

        public event CursorDragStartEventHandler CursorDragStart;

        public event CursorDragStopEventHandler CursorDragStop;

        public event ColorTableChangedEventHandler ColorTableChanged;

        public event ColorTableClipRangeChangedEventHandler ColorTableClipRangeChanged;

        public event RubberbandSelectionStartedEventHandler RubberbandSelectionStarted;

        public event RubberbandSelectionCompletedEventHandler RubberbandSelectionCompleted;

        public CursorCollection Cursors
        {
            get { return this.cursors; }
        }

        /// <summary>
        /// The cursor the keyboard and the mouse move.
        /// </summary>
        public ICursor CurrentCursor
        {
            get { return this.cursors.Current; }
            set { this.cursors.Current = value; }
        }

        public IAxisMapping AxisMapping { get; set; }

        public RubberbandMode RubberbandMode { get; set; }

        public IColorTable ColorTable
        {
            get { return this.colorTable; }
            // Null and the same instance are ignored; otherwise the image is rebuilt before
            // ColorTableChanged fires, so handlers see the new colours already drawn.
            set
            {
                if (value == null || ReferenceEquals(value, this.colorTable))
                    return;
                var old = this.colorTable;
                this.colorTable = value;
                Update();
                this.ColorTableChanged?.Invoke(this, new ColorTableChangedEventArgs(old, value));
            }
        }

        /// <summary>
        /// Clips the colour table to the level index range and redraws.
        /// </summary>
        public void SetColorTableClipRange(IndexRange range)
        {
            // Changes the current table in place, so no ColorTableChanged is raised; only the
            // clip-range event follows the redraw.
            this.colorTable.ClipRange = range;
            Update();
            this.ColorTableClipRangeChanged?.Invoke(this, new ColorTableClipRangeChangedEventArgs(this.colorTable));
        }

        /// <summary>
        /// Smooths the image when it is stretched, instead of showing each data point as a block.
        /// </summary>
        public bool IsInterpolationEnabled
        {
            get { return this.isInterpolationEnabled; }
            set
            {
                this.isInterpolationEnabled = value;
                // Linear scaling blends neighbouring data points when the bitmap is stretched,
                // while nearest neighbour keeps each point a sharp block; only rendering changes,
                // so the bitmap is not rebuilt.
                RenderOptions.SetBitmapScalingMode(this, value ? BitmapScalingMode.Linear : BitmapScalingMode.NearestNeighbor);
                InvalidateVisual();
            }
        }

        public VerticalAxisDir VerticalAxisDir
        {
            get { return this.verticalAxisDir; }
            set
            {
                // The direction decides which bitmap row each vertical index lands in, so the
                // whole image has to be rebuilt.
                if (value == this.verticalAxisDir) return;
                this.verticalAxisDir = value;
                Update();
            }
        }

        private IPlotData PlotData
        {
            get { return this.DataContext as IPlotData; }
        }

        /// <summary>
        /// The plot's size in device pixels, empty before layout.
        /// </summary>
        public PixelSize GetPixelSizeOrEmpty()
        {
            return Screen.GetPixelSizeOrEmpty(this.RenderSize, this);
        }

        /// <summary>
        /// Draws the data and the cursors anew.
        /// </summary>
        public void Update()
        {
            var data = this.PlotData;
            // Missing data, or a zero length on either axis, drops the bitmap, so OnRender draws
            // nothing.
            if (data == null || data.HorizontalLength <= 0 || data.VerticalLength <= 0)
            {
                this.bitmap = null;
                InvalidateVisual();
                return;
            }

            int width = data.HorizontalLength;
            int height = data.VerticalLength;
            // WritePixels below needs a bitmap of exactly the data size; a reused bitmap is
            // overwritten in full, so no old pixels remain.
            if (this.bitmap == null || this.bitmap.PixelWidth != width || this.bitmap.PixelHeight != height)
                this.bitmap = new WriteableBitmap(width, height, 96, 96, PixelFormats.Pbgra32, null);

            var pixels = RenderPixels(data, this.colorTable, this.verticalAxisDir);
            // The stride is width * 4 because Pbgra32 uses four bytes per pixel; for example, 200
            // columns give 800 bytes per row.
            this.bitmap.WritePixels(new Int32Rect(0, 0, width, height), pixels, width * 4, 0);

            // Cursors are drawn after the data onto the same bitmap in collection order, so later
            // ones are drawn over earlier ones.
            foreach (var cursor in this.cursors.OfType<IPlotCursor>().Where(x => x.IsVisible))
            {
                this.bitmap.Lock();
                try
                {
                    // The cursor writes into the locked back buffer; the finally block marks the
                    // whole bitmap dirty and unlocks it even if Render throws.
                    cursor.Render(this.bitmap, this.colorTable, data, this.verticalAxisDir, this.AxisMapping, this);
                }
                finally
                {
                    this.bitmap.AddDirtyRect(new Int32Rect(0, 0, width, height));
                    this.bitmap.Unlock();
                }
            }
            // OnRender draws the bitmap, so every path out of Update ends by asking for a new
            // render.
            InvalidateVisual();
        }

        /// <summary>
        /// The image of the data: one opaque pixel per data point, row 0 at the top. A level maps
        /// linearly from the data's minimum (first colour) to its maximum (last colour); with
        /// BottomUp the first vertical index is drawn in the bottom row.
        /// </summary>
        internal static uint[] RenderPixels(IPlotData data, IColorTable colorTable, VerticalAxisDir verticalAxisDir)
        {
            int width = data.HorizontalLength;
            int height = data.VerticalLength;
            float min = data.GetMin();
            float max = data.GetMax();
            float range = max - min;
            // The highest colour index; levels run from 0 to last.
            int last = colorTable.Length - 1;
            var pixels = new uint[width * height];
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    float value = data[x, y];
                    // For example, with min 0, max 10 and 256 colours (last 255), a value of 5
                    // gives Math.Round(127.5) = 128, since Round goes to even. NaN or infinite
                    // values and flat data (range 0 or NaN) all take colour 0.
                    int index = !Normalize.IsValid(value) || !(range > 0) ? 0 : (int)Math.Round((value - min) / range * last);
                    // With BottomUp, y counts from the last row upward: with height 100, y 0 lands
                    // in row 99; otherwise y is the row.
                    int row = verticalAxisDir == VerticalAxisDir.BottomUp ? height - 1 - y : y;
                    // Sets full alpha over whatever the table returns, so every pixel is opaque.
                    pixels[row * width + x] = 0xFF000000 | colorTable.GetIntColor(index);
                }
            }
            return pixels;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            // Stretches the bitmap over the whole render size; the scaling mode set by
            // IsInterpolationEnabled decides how it looks.
            if (this.bitmap != null)
                drawingContext.DrawImage(this.bitmap, new Rect(this.RenderSize));
        }

        public T FindFirstCursorOfType<T>() where T : class
        {
            return this.cursors.FindFirstOfType<T>();
        }

        public T FindCursorWithName<T>(string name) where T : class
        {
            // Finds by name first and casts afterwards, so a name that matches a cursor of another
            // type gives null rather than continuing the search.
            return this.cursors.FindFirstWithName(name) as T;
        }

        public IEnumerable<T> OfType<T>() where T : class
        {
            return this.cursors.OfType<T>();
        }

        void ICursorContainerInternal.OnCursorPositionChanged(ICursor cursor, bool notifyChange, bool synchronizing)
        {
            // Cursors this plot doesn't hold are ignored. Otherwise the plot redraws, and the
            // event fires only when notifyChange is set; it carries the drag flag and the
            // synchronizing flag for handlers.
            if (cursor == null || !this.cursors.Contains(cursor))
                return;
            Update();
            if (notifyChange)
                this.CursorPositionChanged?.Invoke(this, new CursorPositionChangedEventArgs(cursor, this.PlotData, GetPixelSizeOrEmpty(), this.isDraggingCursor, synchronizing));
        }

        void ICursorContainerInternal.OnCursorIsVisibleChanged(ICursor cursor, bool notifyChange)
        {
            if (cursor == null || !this.cursors.Contains(cursor))
                return;
            Update();
            if (notifyChange)
                this.CursorIsVisibleChanged?.Invoke(this, new PlotCursorIsVisibleChangedEventArgs(cursor));
        }

        void ICursorContainerInternal.OnCursorIsAdornerVisibleChanged(ICursor cursor, bool notifyChange)
        {
            if (cursor != null && this.cursors.Contains(cursor))
                Update();
        }

        /// <summary>
        /// Synchronizing values have no effect on the plot.
        /// </summary>
        void ICursorContainerInternal.OnCursorSynchronizing(ICursor cursor, float value, string unit)
        {
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            // Only an IPlotCursorEx can be moved by keys; without one, or without data, the event
            // stays unhandled.
            var cursor = this.CurrentCursor as IPlotCursorEx;
            var data = this.PlotData;
            if (cursor == null || data == null)
                return;

            CursorMoveDirection direction;
            switch (e.Key)
            {
                case Key.Left: direction = CursorMoveDirection.Left; break;
                case Key.Right: direction = CursorMoveDirection.Right; break;
                case Key.Up: direction = CursorMoveDirection.Up; break;
                case Key.Down: direction = CursorMoveDirection.Down; break;
                default: return;
            }
            // Ctrl moves ten steps per key press instead of one.
            int step = KeyboardHelper.IsCtrlDown ? 10 : 1;
            // The key counts as handled only when Move reports success; data.Original is passed
            // when present, else the shown data itself.
            e.Handled = cursor.Move(direction, step, data, data.Original ?? data, GetPixelSizeOrEmpty(), this, true);
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // Takes focus so that later arrow keys reach OnKeyDown.
            Focus();
            var data = this.PlotData;
            if (data == null)
                return;

            var point = e.GetPosition(this);
            this.dragStart = point;
            // Capture keeps moves and the release coming here while the pointer is outside the
            // plot, so a drag or a band can end.
            CaptureMouse();
            // In any rubber-band mode the press only starts a selection: the cursor stays put and
            // isDraggingCursor stays false.
            if (this.RubberbandMode != RubberbandMode.Disabled)
            {
                var index = GetDataIndex(point, data);
                this.RubberbandSelectionStarted?.Invoke(this, new RubberbandSelectionStartedEventArgs(ToPixel(point), GetPixelSizeOrEmpty(), data, index.X, index.Y));
                return;
            }

            this.isDraggingCursor = true;
            this.CursorDragStart?.Invoke(this, new CursorDragStartEventArgs(this.CurrentCursor, data, GetPixelSizeOrEmpty()));
            // The cursor jumps to the pressed point at once, not only at the first move.
            MoveCurrentCursorTo(point, data);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            var data = this.PlotData;
            // Moves without the left button held do nothing, even while the drag flag is set.
            if (this.isDraggingCursor && data != null && e.LeftButton == MouseButtonState.Pressed)
                MoveCurrentCursorTo(e.GetPosition(this), data);
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            ReleaseMouseCapture();
            var data = this.PlotData;
            var start = this.dragStart;
            // Cleared before the checks, so one press completes at most one drag or selection.
            this.dragStart = null;
            if (data == null || start == null)
                return;

            // A cursor drag ends with CursorDragStop and raises no selection event.
            if (this.isDraggingCursor)
            {
                this.isDraggingCursor = false;
                this.CursorDragStop?.Invoke(this, new CursorDragStopEventArgs(this.CurrentCursor, data, GetPixelSizeOrEmpty()));
                return;
            }

            var end = e.GetPosition(this);
            var first = GetDataIndex(start.Value, data);
            var second = GetDataIndex(end, data);
            // Rect encloses both normalized corners whatever their order; y is already flipped, so
            // 0 is the bottom.
            var rect = new Rect(Normalized(start.Value), Normalized(end));
            this.RubberbandSelectionCompleted?.Invoke(this, new RubberbandSelectionCompletedEventArgs(ToPixel(end), GetPixelSizeOrEmpty(), data, first.X, first.Y, second.X, second.Y, rect));
        }

        private void MoveCurrentCursorTo(Point point, IPlotData data)
        {
            // Only point cursors follow the mouse; with any other cursor the drag events still
            // fire, but nothing moves.
            var cursor = this.CurrentCursor as IPointCursor;
            if (cursor == null)
                return;
            var index = GetDataIndex(point, data);
            cursor.SetPoint(new PixelPoint(index.X, index.Y), this, true);
        }

        private Point Normalized(Point point)
        {
            // At least 1, so the divisions below cannot divide by zero before layout.
            double width = Math.Max(1, this.ActualWidth);
            double height = Math.Max(1, this.ActualHeight);
            // Clamps to 0..1 and flips y: on a 200 x 100 plot, (50, 25) becomes (0.25, 0.75), with
            // the bottom-left corner at (0, 0).
            return new Point(Math.Max(0, Math.Min(1, point.X / width)), Math.Max(0, Math.Min(1, 1 - point.Y / height)));
        }

        /// <summary>
        /// Truncates toward zero, so 12.9 gives 12; the values are element units, not device
        /// pixels.
        /// </summary>
        private PixelPoint ToPixel(Point point)
        {
            return new PixelPoint((int)point.X, (int)point.Y);
        }

        /// <summary>
        /// The data index pair under a point of the plot.
        /// </summary>
        private Int32Point GetDataIndex(Point point, IPlotData data)
        {
            var normalized = Normalized(point);
            int x = Normalize.ToIndex(normalized.X, data.HorizontalLength);
            // Normalized y already counts from the bottom; when the axis doesn't run BottomUp it
            // is flipped back so index 0 is at the top, matching RenderPixels.
            double y = this.verticalAxisDir == VerticalAxisDir.BottomUp ? normalized.Y : 1 - normalized.Y;
            // ToIndex floors and clamps by default: for example, 0.75 over 101 rows gives
            // floor(0.75 * 100) = 75.
            return new Int32Point(x, Normalize.ToIndex(y, data.VerticalLength));
        }
    }
}
