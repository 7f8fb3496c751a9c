/*
 * Serves as the abstract WPF base for a chart axis control: it holds the axis's appearance, limits
 * and scroll mode as dependency properties, keeps a normalized zoom window called the thumb range,
 * and draws a background, a subclass foreground and a hover overlay. Mouse input runs as a small
 * state machine. Left button down captures the mouse and asks the subclass whether the thumb was
 * hit; a hit stores a ThumbData snapshot. Later moves go to OnThumbDrag while that snapshot
 * exists, and button up ends the drag and clears it. The ThumbRange setter is the single point
 * where the zoom window changes, and zoom entry points must set originalLimits before it, because
 * clearing the range only restores the data's limits while originalLimits is non-null.
 */
namespace PRIROLOR.Platform.Presentation.Contour {

    using System;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;

    //***********************************************************************************
    //***********************************************************************************
    //** Axis
    //***********************************************************************************
    //***********************************************************************************
    public abstract class Axis : Control, IContextMenuSupport {

        //***********************************************************************************
        //** Fields
        //***********************************************************************************

        //** Graphical
        public static DependencyProperty BackgroundImageProperty;
        /// <summary>
        /// Coerced into 0..1 by CoerceThumbOpasity, with 0.1 as the default.
        /// </summary>
        public static DependencyProperty ThumbOpasityProperty;
        public static DependencyProperty IsSelectedProperty;
        public static DependencyProperty LabelProperty;
        /// <summary>
        /// Defaults to IndexAxisLimits.Unity; OnAxisLimitsChanged ignores any change where the old
        /// or new limits are index-typed.
        /// </summary>
        public static DependencyProperty AxisLimitsProperty;
        public static DependencyProperty HoverColorProperty;
        public static DependencyProperty LineColorProperty;
        public static DependencyProperty IsAxisLineVisibleProperty;
        /// <summary>
        /// Changes invalidate measure rather than only the visual, and the CLR setter is protected,
        /// so outside code cannot switch it through the wrapper.
        /// </summary>
        public static DependencyProperty IsCompressedLayoutProperty;
        /// <summary>
        /// Selects how the axis scrolls: the wheel zoom methods act only under ZoomPan, and
        /// GetUnionScrollRect reacts to the AxisLimits and Union values.
        /// </summary>
        public static DependencyProperty AxisScrollProperty;

        /// <summary>
        /// Cached pen for the axis line; OnLineColorChanged sets it to null so a pen with the old
        /// color is not kept.
        /// </summary>
        protected Pen linePen;
        /// <summary>
        /// A non-null value marks a zoom in progress. OnThumbRangeChanged does nothing while it is
        /// null, so it must be assigned before ThumbRange changes. CancelZoom clears it, and so
        /// does clearing the range.
        /// </summary>
        protected AxisLimits originalLimits;
        /// <summary>
        /// Normalized zoom window within the axis; Empty means no zoom is applied.
        /// </summary>
        private RangeSingle thumbRange = RangeSingle.Empty;
        /// <summary>
        /// Static, so one value is shared by every axis instance.
        /// </summary>
        internal static int tickmarkSize = 3;
        /// <summary>
        /// Held in 0..7 by the NumberOfDecimals setter.
        /// </summary>
        private int numberOfDecimals = 1;
        /// <summary>
        /// Snapshot taken when a thumb drag starts; non-null only while that drag is active, and
        /// cleared on button up, CancelZoom and an emptied range.
        /// </summary>
        private ThumbData thumbData;
        /// <summary>
        /// Rect.Empty means no hover overlay is drawn in OnRender.
        /// </summary>
        private Rect hoverRect = Rect.Empty;

        /// <summary>
        /// Registers every dependency property once per type, before any instance exists, and wires
        /// each change callback to redraw or re-measure.
        /// </summary>
        static Axis() {
            BackgroundImageProperty = DependencyProperty.Register("BackgroundImage", typeof(ImageSource), typeof(Axis),
                new PropertyMetadata(null, OnBackgroundImageChanged));
            ThumbOpasityProperty = DependencyProperty.Register("ThumbOpasity", typeof(double), typeof(Axis),
                new PropertyMetadata(0.1, null, CoerceThumbOpasity));
            IsSelectedProperty = DependencyProperty.Register("IsSelected", typeof(bool), typeof(Axis),
                new PropertyMetadata(false, OnIsSelectedChanged));
            LabelProperty = DependencyProperty.Register("Label", typeof(string), typeof(Axis),
                new PropertyMetadata(string.Empty, OnLabelChanged));
            AxisLimitsProperty = DependencyProperty.Register("AxisLimits", typeof(AxisLimits), typeof(Axis),
                new PropertyMetadata(IndexAxisLimits.Unity, OnAxisLimitsChanged));
            HoverColorProperty = DependencyProperty.Register("HoverColor", typeof(Color), typeof(Axis),
                new PropertyMetadata(Colors.LightSlateGray, OnHoverColorChanged));
            LineColorProperty = DependencyProperty.Register("LineColor", typeof(Color), typeof(Axis),
                new PropertyMetadata(Colors.Black, OnLineColorChanged));
            IsAxisLineVisibleProperty = DependencyProperty.Register("IsAxisLineVisible", typeof(bool), typeof(Axis),
                new PropertyMetadata(true));
            IsCompressedLayoutProperty = DependencyProperty.Register("IsCompressedLayout", typeof(bool), typeof(Axis),
                new PropertyMetadata(true, OnIsCompressedLayoutChanged));
            // The global-qualified name picks the AxisScroll type rather than the instance
            // property of the same name, so the default is the AxisLimits scroll mode.
            AxisScrollProperty = DependencyProperty.Register("AxisScroll", typeof(AxisScroll), typeof(Axis),
                new PropertyMetadata(global::PRIROLOR.Platform.Presentation.Contour.AxisScroll.AxisLimits));
            // Makes the control look up its default template by the Axis type key.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Axis), new FrameworkPropertyMetadata(typeof(Axis)));
        }

        /// <summary>
        /// Binds the copy-automation-status command to this control with a can-execute handler that
        /// always allows it, and keeps the axis out of keyboard focus.
        /// </summary>
        public Axis() {
            CommandBindings.Add(new CommandBinding(
                CompositeCommands.CopyAutomationStatus,
                CompositeCommands.CopyAutomationStatusCommandExecuted,
                CompositeCommands.CanExecuteAlways));
            this.Focusable = false;
            RenderOptions.SetEdgeMode(this, EdgeMode.Aliased); // The UI looks best with aliased edges
        }

        //***********************************************************************************
        //** Nested Types
        //***********************************************************************************
        public abstract class FormattedTickCollection<T> : FixedCollection<T> {
            /// <summary>
            /// Passes the items straight to FixedCollection; the type adds nothing but an abstract
            /// base for tick collections.
            /// </summary>
            protected FormattedTickCollection(System.Collections.Generic.IEnumerable<T> items): base(items){}
        }

        //*****************************************************************************
        //*****************************************************************************
        //** FormattedTick
        //*****************************************************************************
        //*****************************************************************************
        [System.Diagnostics.DebuggerDisplay("{DebuggerDisplay}")]
        public abstract class FormattedTick {
            protected readonly FormattedText text;
            protected readonly int rank;
            protected readonly float pos = float.NaN;
            private bool isVisible = true;

            protected FormattedTick(FormattedText text, float pos, int rank){
                this.text = text;
                this.pos = pos;
                this.rank = rank;
            }
            public FormattedText Text { get { return this.text;} }
            public string RawText { get { return this.text?.Text; } }
            /// <summary>
            /// Measured through FontFactory on every read; the size is not cached.
            /// </summary>
            public double Width { get { return FontFactory.GetFormattedTextWidth(this.text); } }
            public double Height { get { return FontFactory.GetFormattedTextHeight(this.text); } }
            public int Rank { get { return this.rank; } }
            public float NormalizedPosition { get { return this.pos; } }

            public bool IsVisible {
                get { return this.isVisible; }
                set { this.isVisible = value; }
            }
            /// <summary>
            /// Editable only for a visible tick with real text, where "?" is the label
            /// CreateFormattedText gives a NaN value. Both exact end positions, 0 and 1, are
            /// editable whatever their rank; other ticks need rank 2 or more. For example, "2.5" at
            /// 0.5 with rank 1 gives false, and with rank 2 it gives true.
            /// </summary>
            public bool IsEditable {
                get {
                    if (!this.IsVisible) return false;
                    if (this.text == null) return false;
                    if (string.IsNullOrEmpty(this.text.Text)) return false;
                    if (this.text.Text.Equals("?")) return false;
                    // Exact float comparison, so only ticks placed exactly at an end count as
                    // endpoints.
                    if (this.NormalizedPosition == 1) return true;
                    if (this.NormalizedPosition == 0) return true;
                    return this.rank >= 2;
                }
            }

            /// <summary>
            /// Read by the DebuggerDisplay attribute on the class to show a one-line summary in the
            /// debugger.
            /// </summary>
            private string DebuggerDisplay {
                get {
                    return string.Format(
                        "{0} rank: {1} pos: {2} visible: {3} editable: {4}",
                        this.RawText, 
                        this.Rank, 
                        this.pos,
                        this.IsVisible,
                        this.IsEditable);
                }
            }
        }

        //***********************************************************************************
        //** Events
        //***********************************************************************************
        public event AxisLimitsChangedEventHandler AxisLimitsChanged;
        /// <summary>
        /// Each Notify helper raises its event with a null-conditional call, so having no
        /// subscribers is fine.
        /// </summary>
        protected void NotifyAxisLimitsChanged(AxisLimits oldLimits, AxisLimits newLimits) {
            this.AxisLimitsChanged?.Invoke(this, new AxisLimitsChangedEventArgs(oldLimits, newLimits));
        }

        public event AxisThumbVisibilityChangedEventHandler AxisThumbVisibilityChanged;
        protected void NotifyAxisThumbVisibilityChanged(bool isVisible) {
            this.AxisThumbVisibilityChanged?.Invoke(this, new AxisThumbVisibilityChangedEventArgs(isVisible));
        }

        public event AxisThumbRangeChangedEventHandler AxisThumbRangeChanged;
        protected void NotifyAxisThumbRangeChanged(RangeSingle oldRange, RangeSingle newRange) {
            this.AxisThumbRangeChanged?.Invoke(this, new AxisThumbRangeChangedEventArgs(oldRange, newRange));
        }

        public event AxisLimitsEditEventHandler AxisLimitsEdit;
        protected void NotifyAxisLimitsEdit(float newValue, AxisBound axisBound) {
            this.AxisLimitsEdit?.Invoke(this, new AxisLimitsEditEventArgs(newValue, axisBound));
        }

        /// <summary>
        /// Raised with the property name "IsSelected", so a PropertyChanged-style handler can be
        /// reused.
        /// </summary>
        public event PropertyChangedEventHandler IsSelectedChanged;
        protected void NotifyIsSelectedChanged() {
            this.IsSelectedChanged?.Invoke(this, new PropertyChangedEventArgs("IsSelected"));
        }

        //***********************************************************************************
        //** Public Properties
        //***********************************************************************************
        public ImageSource BackgroundImage {
            get { return (ImageSource)GetValue(BackgroundImageProperty); }
            set { SetValue(BackgroundImageProperty, value); }
        }
        /// <summary>
        /// A new image only needs a redraw, since OnRenderBackground draws it stretched to
        /// RenderSize.
        /// </summary>
        private static void OnBackgroundImageChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            Axis axis = d as Axis;
            if (axis == null) return;
            axis.InvalidateVisual();
        }

        public double ThumbOpasity {
            get { return (double)GetValue(ThumbOpasityProperty); }
            set { SetValue(ThumbOpasityProperty, value); }
        }
        /// <summary>
        /// Coerces the assigned value. Null or a non-double falls back to the registered default of
        /// 0.1, -0.2 becomes 0, 1.5 becomes 1, and values already inside 0..1 pass through. NaN
        /// also passes through unchanged, because both comparisons are false for it.
        /// </summary>
        private static object CoerceThumbOpasity(DependencyObject d, object baseValue) {
            if (baseValue == null) return ThumbOpasityProperty.DefaultMetadata.DefaultValue;
            if (baseValue.GetType() != typeof(double)) return ThumbOpasityProperty.DefaultMetadata.DefaultValue;
            double val = (double)baseValue;
            if (val < 0) return (double)0;
            if (val > 1) return (double)1;
            return baseValue;
        }

        public bool IsSelected {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }
        /// <summary>
        /// Redraws the selection state, then calls the virtual hook, whose base version raises
        /// IsSelectedChanged.
        /// </summary>
        private static void OnIsSelectedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            Axis axis = d as Axis;
            if (axis == null) return;
            axis.InvalidateVisual();
            axis.OnIsSelectedChanged();
        }
       
        /// <summary>
        /// Gets or sets the label for this axis
        /// </summary>
        public string Label {
            get { return (string)GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }
        /// <summary>
        /// Casts to UIElement rather than Axis because a redraw is all a label change needs.
        /// </summary>
        private static void OnLabelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            UIElement elem = d as UIElement;
            if (elem != null) elem.InvalidateVisual();
        }

        public AxisLimits AxisLimits {
            get { return (AxisLimits)GetValue(AxisLimitsProperty); }
            set { SetValue(AxisLimitsProperty, value); }
        }
        /// <summary>
        /// Returns without redrawing or notifying if either the old or the new limits are
        /// index-typed. Null limits count as non-index through the null-conditional access, so a
        /// change to or from null still redraws and notifies.
        /// </summary>
        private static void OnAxisLimitsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            Axis axis = d as Axis;
            if (axis == null) return;
            AxisLimits oldLimits = e.OldValue as AxisLimits;
            AxisLimits newLimits = e.NewValue as AxisLimits;
            if (oldLimits?.AxisType == AxisType.Index || newLimits?.AxisType == AxisType.Index)
                return;
            axis.InvalidateVisual();
            axis.OnAxisLimitsChanged(oldLimits, newLimits);
        }

        public Color HoverColor {
            get { return (Color)GetValue(HoverColorProperty); }
            set { SetValue(HoverColorProperty, value); }
        }
        private static void OnHoverColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            Axis axis = d as Axis;
            if (axis == null) return;
            axis.InvalidateVisual();
        }

        /// <summary>
        /// Gets or sets the line color for this axis
        /// </summary>
        public Color LineColor {
            get { return (Color)GetValue(LineColorProperty); }
            set { SetValue(LineColorProperty, value); }
        }
        /// <summary>
        /// Drops the cached pen before redrawing so the old color is not reused.
        /// </summary>
        private static void OnLineColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            Axis axis = d as Axis;
            if (axis == null) return;
            axis.linePen = null;
            axis.InvalidateVisual();
        }

        /// <summary>
        /// Toggles the visibility of rendering the axis line.
        /// </summary>
        public bool IsAxisLineVisible {
            get { return (bool)GetValue(IsAxisLineVisibleProperty); }
            set { SetValue(IsAxisLineVisibleProperty, value); }
        }

        /// <summary>
        /// Toggles between drawing the layout in contour.
        /// </summary>
        public bool IsCompressedLayout {
            get { return (bool)GetValue(IsCompressedLayoutProperty); }
            protected set { SetValue(IsCompressedLayoutProperty, value); }
        }
        /// <summary>
        /// Layout size can depend on this flag, so measure is invalidated, not just the visual.
        /// </summary>
        private static void OnIsCompressedLayoutChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            Axis axis = d as Axis;
            if (axis == null) return;
            axis.InvalidateMeasure();
        }

        /// <summary>
        /// Gets or sets how the axis scrolls.
        /// </summary>
        public AxisScroll AxisScroll {
            get { return (AxisScroll)GetValue(AxisScrollProperty); }
            set { SetValue(AxisScrollProperty, value); }
        }

        /// <summary>
        /// Values outside 0..7 are silently ignored; setting 9 keeps the current count. Only a real
        /// change triggers a redraw.
        /// </summary>
        public int NumberOfDecimals {
            get { return this.numberOfDecimals; }
            set {
                if (this.numberOfDecimals == value) return;
                if (value < 0) return;
                if (value > 7) return;
                this.numberOfDecimals = value;
                this.InvalidateVisual();
            }
        }

        //***********************************************************************************
        //** Protected Properties
        //***********************************************************************************

        protected Rect HoverRect {
            get { return this.hoverRect; }
            set {
                if (this.hoverRect == value) return;
                this.hoverRect = value;
                this.InvalidateVisual();
            }
        }
       
        //***********************************************************************************
        //** Internal Properties
        //***********************************************************************************

        internal RangeSingle ThumbRange {
            get { return thumbRange; }
            set {
                if (thumbRange == value) return;
                RangeSingle old = thumbRange;
                this.thumbRange = value;
                this.InvalidateVisual();
                this.OnThumbRangeChanged(old, this.thumbRange);
                this.NotifyAxisThumbRangeChanged(old, this.thumbRange);
            }
        }
        /// <summary>
        /// Needs an AxisData DataContext and a non-null originalLimits; without either, no
        /// visibility events fire and no limits are restored. Going from empty to non-empty reports
        /// the thumb visible, and going from non-empty to empty reports it hidden. Resizing an
        /// existing window raises no visibility event here.
        /// </summary>
        protected virtual void OnThumbRangeChanged(RangeSingle oldRange, RangeSingle newRange) {
            AxisData data = this.DataContext as AxisData;
            if (data == null) return;

            if (this.originalLimits == null) return;

            if (oldRange.IsEmpty && !newRange.IsEmpty)
                this.NotifyAxisThumbVisibilityChanged(true);
            if (!oldRange.IsEmpty && newRange.IsEmpty)
                this.NotifyAxisThumbVisibilityChanged(false);
            // Clearing the zoom puts the data limits back to its original limits and forgets the
            // zoom state, including any drag snapshot.
            if (newRange.IsEmpty) {
                // Remove adjustment
                data.Limits = data.OriginalLimits;
                this.originalLimits = null;
                this.thumbData = null;
            }
        }

        /// <summary>
        /// Yields the whole control rectangle in two cases: AxisLimits scroll mode with exactly one
        /// scroll area, or Union mode. Every other case returns false with Rect.Empty. A zero-size
        /// control still returns true, because only Rect.Empty reports IsEmpty.
        /// </summary>
        protected bool GetUnionScrollRect(out Rect rect) {
            rect = Rect.Empty;
            if (Double.IsNaN(this.ActualWidth)) return false;
            if (Double.IsNaN(this.ActualHeight)) return false;
            if (this.AxisScroll == global::PRIROLOR.Platform.Presentation.Contour.AxisScroll.AxisLimits &&
                this.AxisLimits != null && this.AxisLimits.GetScrollAreaCount() == 1) {
                rect = new Rect(0, 0, this.ActualWidth, this.ActualHeight);
                return !rect.IsEmpty;
            }

            if (this.AxisScroll == global::PRIROLOR.Platform.Presentation.Contour.AxisScroll.Union) {
                rect = new Rect(0, 0, this.ActualWidth, this.ActualHeight);
                return !rect.IsEmpty;
            }
            return false;
        }

        /// <summary>
        /// Wraps the single value in an array because NormalizeValues works on arrays in place.
        /// Returns false when there are no limits, when normalization reports failure, or when the
        /// result is NaN.
        /// </summary>
        protected bool TryGetNormalizedTickValue(float value, out float normalized) {
            normalized = float.NaN;
            if (this.AxisLimits == null) return false;
            float[] results = new float[] { value };
            if (!this.AxisLimits.NormalizeValues(results, true))
                return false;
            normalized = results[0];
            return !float.IsNaN(normalized);
        }

        /// <summary>
        /// NaN becomes "?", which FormattedTick.IsEditable refuses, and the infinities become
        /// signed infinity symbols. Every other value is formatted with the given number of digits.
        /// </summary>
        protected static FormattedText CreateFormattedText(float val, int numberOfDigits, bool bold, double emSize, Brush foreground) {
            if (float.IsNaN(val))
                return FontFactory.CreateFormattedText("?", bold, emSize, foreground);
            if (float.IsPositiveInfinity(val))
                return FontFactory.CreateFormattedText("+∞", bold, emSize, foreground);
            if (float.IsNegativeInfinity(val))
                return FontFactory.CreateFormattedText("-∞", bold, emSize, foreground);

            return FontFactory.CreateFormattedText(FloatingPointString.Format(val, numberOfDigits), bold, emSize, foreground);
        }

        /// <summary>
        /// Same as the overload above, using FontFactory's preferred font size.
        /// </summary>
        protected static FormattedText CreateFormattedText(float val, int numberOfDigits, bool bold, Brush foreground) {
            double emSize = FontFactory.GetPreferredSize();
            return CreateFormattedText(val, numberOfDigits, bold, emSize, foreground);
        }

        //***********************************************************************************
        //***********************************************************************************
        //** Protected Methods
        //***********************************************************************************
        //***********************************************************************************
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e) {
            base.OnPropertyChanged(e);
            
            if (e.Property.Name == "ActualWidth") {
                EditBoxAdorner.RemoveAdorner(this);
                this.OnActualWidthChanged();
            }
            if (e.Property.Name == "ActualHeight") {
                EditBoxAdorner.RemoveAdorner(this);
                this.OnActualHeightChanged();
            }
            if (e.Property.Name == "DataContext") {
                DebugSettings.TraceVerbose(string.Format("Axis.DataContext = {0}", e.NewValue));
            }
        }

        protected virtual void OnActualWidthChanged() {
        }

        protected virtual void OnActualHeightChanged() {
        }

        /// <summary>
        /// The base version only raises AxisLimitsChanged, so overrides must call it to keep the
        /// event firing.
        /// </summary>
        protected virtual void OnAxisLimitsChanged(AxisLimits oldLimits, AxisLimits newLimits) {
            this.NotifyAxisLimitsChanged(oldLimits, newLimits);
        }

        /// <summary>
        /// Passes the current drag snapshot, which is null when no drag is active; the subclass
        /// decides the cursor from the point and that snapshot.
        /// </summary>
        protected override void OnQueryCursor(QueryCursorEventArgs e) {
            base.OnQueryCursor(e);
            Point p = e.GetPosition(this);
            Cursor crs;
            // find a cursor for the thumb
            if (this.GetThumbCursor(p, this.thumbData, out crs)) {
                e.Cursor = crs;
                e.Handled = true;
                return;
            }
            // Use default Cursor, from the Style
        }

        /// <summary>
        /// Which part of the thumb a press landed on; None means the press missed the thumb and no
        /// drag starts.
        /// </summary>
        protected enum ThumbHit {
            None = 0,
            Left,
            Right,
            Top,
            Bottom,
            Body
        };
        /// <summary>
        /// Immutable record of a drag start: the part hit, the press point and the thumb range at
        /// that moment, so drag code can compare the current mouse position with where the drag
        /// began.
        /// </summary>
        protected class ThumbData {
            readonly ThumbHit hit;
            readonly Point? mousePos;
            readonly RangeSingle thumbRange = RangeSingle.Empty;

            public ThumbData(ThumbHit hit, Point mousePos, RangeSingle thumbRange) {
                this.hit = hit;
                this.mousePos = mousePos;
                this.thumbRange = thumbRange;
            }
            public ThumbHit Hit { get { return this.hit; } }
            /// <summary>
            /// The constructor takes a non-nullable Point, so Value is always present.
            /// </summary>
            public Point MousePos { get { return this.mousePos.Value; } }
            public RangeSingle ThumbRange { get { return this.thumbRange; } }
        }

        /// <summary>
        /// Tuple base gives value equality over the four items; the properties only name them.
        /// </summary>
        protected class EditInfo : Tuple<string, double, Rect, bool> {
            public EditInfo(string text, double rotation, Rect rect, bool isStart)
                : base(text, rotation, rect, isStart){
            }
 
            public string Text { get { return this.Item1; } }
            public double Rotation { get { return this.Item2; } }
            public Rect Rect { get { return this.Item3; } }
            public bool IsStart { get { return this.Item4; } }
        }

        /// <summary>
        /// Captures the mouse even when the thumb is missed, so the matching button-up still
        /// arrives here and releases capture. A drag snapshot is stored and the event handled only
        /// on a hit.
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e) {
            base.OnMouseLeftButtonDown(e);
            this.CaptureMouse();

            Point p = e.GetPosition(this);
            ThumbHit hit = this.OnThumbBeginDrag(p);
            if (hit != ThumbHit.None) {
                this.thumbData = new ThumbData(hit, p, this.ThumbRange);
                e.Handled = true;
            }   
        }
        /// <summary>
        /// The subclass gets the snapshot, possibly null, before it is cleared; the event is
        /// handled only if the subclass reports it used the release, and the base OnThumbEndDrag
        /// never does.
        /// </summary>
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e) {
            base.OnMouseLeftButtonUp(e);
            this.ReleaseMouseCapture();
            if (this.OnThumbEndDrag(e.GetPosition(this), this.thumbData)) {
                e.Handled = true;
            }
            // Cancel thumbdata after OnThumbEndDrag, that needs it
            this.thumbData = null;            
        }

        protected abstract bool GetThumbCursor(Point mousePos, ThumbData data, out Cursor cursor);
        protected abstract ThumbHit OnThumbBeginDrag(Point mousePos);
        
        protected virtual bool OnThumbEndDrag(Point mousePos, ThumbData data) { return false; }
        protected abstract bool OnThumbDrag(Point mousePos, ThumbData data);

        /// <summary>
        /// During a drag, a subclass that declines the move lets it fall through to the hover
        /// update, as if no drag were active.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e) {
            base.OnMouseMove(e);

            Point p = e.GetPosition(this);

            // Do thumb drag if started
            if (this.thumbData != null)
                if (this.OnThumbDrag(p, this.thumbData)) {
                    e.Handled = true;
                    return;
                }
            // Default hover around value
            this.UpdateHoverRect(p);
        }
        /// <summary>
        /// The base version does nothing, so no hover highlight appears unless a subclass sets
        /// HoverRect.
        /// </summary>
        protected virtual void UpdateHoverRect(Point p) {
            return;
        }

        /// <summary>
        /// Zoom in and out, with 10 % interval
        /// </summary>
        /// <param name="normalizedCenter"></param>
        /// <param name="zoomIn"></param>
        /// <param name="reset"></param>
        protected void SetThumbRangeCenter(double normalizedCenter, bool zoomIn, out bool reset) {
            reset = false;
            // safe guard against  divide by zeros
            float oldLength = this.ThumbRange.Length > 0 ? this.ThumbRange.Length : 1;
            float newLength = oldLength;

            if (zoomIn) {
                // minimum nominal length
                newLength = Math.Max(0.05f, oldLength * 0.9f);
                // If the scaled length was clamped but the current window is still larger than
                // 0.05, the code goes on and sets exactly 0.05.
                if (newLength <= 0.05f) {
                    // minimum length already reached; nothing to do
                    if (this.ThumbRange.Length <= 0.05f)
                        return;
                }
            }
            else {
                // Zooming out past the full axis clears the zoom and reports reset. For example,
                // 0.95 times 1.1 is 1.045, which is above 1, so the range is cleared.
                newLength = oldLength * 1.1f;
                if (newLength > 1) {
                    this.ThumbRange = RangeSingle.Empty;
                    reset = true;
                    return;
                }
            }

            /* tc = 1 - nl
             * s  = tc * c  
             * e  = 1 - (tc - s)
             *    = 1 - (tc - tc * c)
             *    = 1 - tc * (1 - c)
             * s  = tc * c
             * 
             * nc = .5
             * nl = 1
             *      1 - nl = 0
             *      tc = 0
             *      s = 0
             *      e = 1
             * nl = .5
             *      1 - nl = .5
             *      tc = .5
             *      s = .25
             *      e = .75
            */
            float tc = 1 - newLength;
            float start = (float)(tc * normalizedCenter);
            float stop = (float)(1 - (tc - start));
            this.ThumbRange = new RangeSingle(start, stop);
        }

       
        /// <summary>
        /// Zooms using the mouse wheel.
        /// </summary>
        internal void WheelZoomRange(RangeSingle axisRange, int delta) {
            // Any open edit box is removed first, even when the zoom is then rejected.
            EditBoxAdorner.RemoveAdorner(this);
            if (this.AxisScroll != AxisScroll.ZoomPan) return;
            if (axisRange.Length <= 0) return ;
            if (delta == 0) return;

            AxisData data = this.DataContext as AxisData;
            if (data == null) return;
            originalLimits = data.OriginalLimits;
            if (originalLimits == null) return;

            var values = new float[] { axisRange.Start, axisRange.Stop };
            originalLimits.NormalizeValues(values, false);

            RangeSingle normalized = new RangeSingle(values[0], values[1]);
            this.ThumbRange = normalized.IsEntity ? RangeSingle.Empty : normalized;
        }

        /// <summary>
        /// A positive delta zooms in and a negative delta zooms out. Existing original limits are
        /// kept while a zoom is active; otherwise the current AxisLimits are captured so that a
        /// later clear can restore them. The reset flag is not used here.
        /// </summary>
        internal void WheelZoomCenter(float normalizedValue, int delta) {
            EditBoxAdorner.RemoveAdorner(this);
            if (this.AxisScroll != AxisScroll.ZoomPan) return;
            if (delta == 0) return;

            if (this.originalLimits == null)
                this.originalLimits = this.AxisLimits;

            bool reset;
            this.SetThumbRangeCenter(normalizedValue, delta > 0, out reset);
        }

        
        /// <summary>
        /// Leaving the control clears the hover overlay.
        /// </summary>
        protected override void OnMouseLeave(MouseEventArgs e) {
            base.OnMouseLeave(e);
            HoverRect = Rect.Empty;
        }

        //***********************************************************************************
        //** Public Methods
        //***********************************************************************************
        public void CancelZoom() { 
            ThumbRange = RangeSingle.Empty;
            thumbData = null;
            originalLimits = null;
        }

        //***********************************************************************************
        //***********************************************************************************
        //** Private Properties
        //***********************************************************************************
        //***********************************************************************************
        private bool IsSelectable {
            get {
                MultiVerticalAxis multiVerticalAxis = VisualFinder.FindFirstVisualParentOfType<MultiVerticalAxis>(this);

                if (multiVerticalAxis == null)
                    return false;

                IAxisDataCollection axisDataCollection = multiVerticalAxis.DataContext as IAxisDataCollection;

                if (axisDataCollection == null)
                    return false;

                return axisDataCollection.Count > 1;
            }
        }

        //***********************************************************************************
        //***********************************************************************************
        //** Private Methods
        //***********************************************************************************
        //***********************************************************************************
        protected virtual void OnIsSelectedChanged() {
            this.NotifyIsSelectedChanged();
        }

        /// <summary>
        /// Draws in a fixed order: background, then the subclass foreground, then the hover
        /// rectangle on top at 10% opacity with a brush made fresh on each render.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext) {
            base.OnRender(drawingContext);
            this.OnRenderBackground(drawingContext);
            this.OnRenderForeground(drawingContext);

            if (!this.HoverRect.IsEmpty) {
                Brush brush = new SolidColorBrush(this.HoverColor);
                drawingContext.PushOpacity(0.1);
                drawingContext.DrawRectangle(brush, null, this.HoverRect);
                drawingContext.Pop();
            }
        }

        /// <summary>
        /// The fill is drawn first and the image over it, both stretched to the full render size.
        /// </summary>
        protected virtual void OnRenderBackground(DrawingContext drawingContext) {
            // Fill
            if (Background != null)
                drawingContext.DrawRectangle(Background, null, new Rect(RenderSize));
            // Image
            if (BackgroundImage != null)
                drawingContext.DrawImage(BackgroundImage, new Rect(RenderSize));
        }

        protected virtual void OnRenderForeground(DrawingContext drawingContext) { }
        
        /// <summary>
        /// Falls back to TickFactory's linear ticks when there are no limits, no tickmarks, an
        /// empty tickmark array, or a failed normalization. Otherwise it returns the tickmark array
        /// normalized in place.
        /// </summary>
        protected float[] GetNormalizedTicks() {
            if (this.AxisLimits == null)
                return TickFactory.GetNormalizedLinear(false);
            var ticks = this.AxisLimits.GetTickmarks(true);
            if (ticks == null)
                return TickFactory.GetNormalizedLinear(false);
            if (ticks.Length == 0)
                return TickFactory.GetNormalizedLinear(false);
            if (!this.AxisLimits.NormalizeValues(ticks, true))
                return TickFactory.GetNormalizedLinear(false);
            return ticks;
        }

        /// <summary>
        /// Reports a hit for every tested point, so the whole control receives mouse input even
        /// where nothing is drawn.
        /// </summary>
        protected override System.Windows.Media.HitTestResult HitTestCore(PointHitTestParameters hitTestParameters) {
            return new PointHitTestResult(this, hitTestParameters.HitPoint);
        }

        /// <summary>
        /// Checks if two axis labels are equal.
        /// </summary>
        /// <param name="label1">The label1.</param>
        /// <param name="label2">The label2.</param>
        /// <returns></returns>
        internal static bool CompareLabels(string label1, string label2) {
            // Trim off brackets and spaces
            if (string.IsNullOrEmpty(label1) || string.IsNullOrEmpty(label2))
                return false;

            // Null or empty labels never match, not even two empty ones. Runs of brackets and
            // spaces are trimmed from the outer ends only, so "[mm]" and "mm " are equal, and so
            // are "[[a]]" and "a".
            string norm1 = label1.TrimEnd(']', ' ');
            norm1 = norm1.TrimStart('[', ' ');
            string norm2 = label2.TrimEnd(']', ' ');
            norm2 = norm2.TrimStart('[', ' ');

            return norm1 == norm2;
        }

        //***********************************************************************************
        //***********************************************************************************
        //** IContextMenuSupport
        //***********************************************************************************
        //***********************************************************************************
        public int MergeMenu(ContextMenu contextMenu, bool dryRun) {
            // Delegates to the virtual OnMergeMenu so subclasses can add their own entries.
            return this.OnMergeMenu(contextMenu, dryRun);
        }

        /// <summary>
        /// Adds nothing and returns 0 unless tracing is enabled. Otherwise it returns 1, and a dry
        /// run counts the copy-automation-status item without adding it, so callers can learn the
        /// item count beforehand.
        /// </summary>
        protected virtual int OnMergeMenu(ContextMenu contextMenu, bool dryRun) {
            if (!DebugSettings.IsTraceEnabled)
                return 0;
            int count = 0;                
            // ---------------------------------------------------------
            // CopyAutomationInfo
            // ---------------------------------------------------------
            if (!dryRun)
                contextMenu.Items.Add(ContextMenuBuilder.CreateCopyAutomationStatus("Axis", this));
            count += 1;
            return count;
        }
    }
}
