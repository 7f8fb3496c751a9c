/*
 * Binds a contour-style plot control's template parts (plot, horizontal and vertical axes, color
 * scale axis, color scale, legends and readout) to a CompositePlotData assigned as DataContext.
 * Setting DataContext takes a reference on the data and subscribes to its change events. Once the
 * template is applied and the control is loaded, it pushes the transformed data, cropped to the
 * current axis limits when they are narrower, into the plot. Data changes raised off the UI thread
 * pass through a lock-guarded slot and a dispatcher call, so a burst of updates draws only the
 * latest one. The control also acts as the axis mapping and axis validator for its own parts,
 * converting between data indices, axis values and normalized positions, and as the data source
 * for cursor readouts. Selection and color-scale limits can be shared with other registered
 * instances that are in the same group.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Data;
using System.Windows.Markup;
using System.Runtime.CompilerServices;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PRIROLOR.Platform.Presentation.Contour.PerceptionClasses;
using System.Windows.Automation.Peers;
using System.Windows.Threading;

namespace PRIROLOR.Platform.Presentation.Contour
{
    /// <summary>
    /// The debugger shows the type name and the per-instance serial number through the private
    /// DebuggerDisplay property, for example "CompositePlot(3)".
    /// </summary>
    [DebuggerDisplay("{DebuggerDisplay}")]
    public class CompositePlot : CompositeControl, IAxisMapping, IReadoutProviderDataInternal<IPlotData>, IAxisValidationInternal
    {
        public delegate void PlotCursorPositionChangedHandler(object sender, PlotCursorPositionChangedEventArgs e);

        /// <summary>
        /// Raised only from OnPlotCursorPositionChanged, and only when the moved cursor is a
        /// crosshair cursor. Its pixel point is passed on as an Int32Point.
        /// </summary>
        public event PlotCursorPositionChangedHandler? PlotCursorPositionChanged;

        /// <summary>
        /// Assigned once in the private constructor from InstanceManager. Its only use is to tell
        /// instances apart in DebuggerDisplay and ToString.
        /// </summary>
        private readonly int serialNumber;
        /// <summary>
        /// Counts data changes that actually reached the plot in OnTransformedDataChanged. The
        /// debug timer turns it into a rate each second and then resets it to zero.
        /// </summary>
        private int debugUpdatedCount;
        /// <summary>
        /// Counts DataSkipped events from the current data object. It is reported and reset
        /// alongside debugUpdatedCount.
        /// </summary>
        private int debugSkippedCount;
        private DispatcherTimer? debugTimer;
        /// <summary>
        /// Start of the current measurement window. OnDebugTimerTick divides the counters by the
        /// time elapsed since this moment.
        /// </summary>
        private DateTime debugLastTimerTime = DateTime.Now;
        /// <summary>
        /// Holds data assigned as DataContext before the control was loaded. It is consumed by
        /// OnApplyTemplate or by the one-shot Loaded handler, whichever runs with the template in
        /// place.
        /// </summary>
        private CompositePlotData? pendingCompositePlotData;
        /// <summary>
        /// Set at the end of OnApplyTemplate. GetBuildCompleted reports it, and the Loaded handler
        /// only applies pending data once it is true.
        /// </summary>
        private bool onApplyTemplateRun;
        public static DependencyProperty ReadoutStyleProperty;
        public static DependencyProperty IsSelectedProperty;
        /// <summary>
        /// Guards lastReceivedPlotData and lastReceivedPlotDataWasNull. These are written from
        /// background threads that raise data changes and read on the UI thread.
        /// </summary>
        private object _plotDataLock = new object();
        /// <summary>
        /// Created lazily by the ReadoutProviders getter. FormatReadout and the cursor-visibility
        /// handler skip extra providers while it is still null.
        /// </summary>
        private ReadoutProviders<IPlotData>? readoutProviders;
        /// <summary>
        /// Makes the body of Dispose run at most once, whether the call comes from disposal or from
        /// the finalizer.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// Number of live registered CompositePlot instances; it appears only in the debug trace
        /// text.
        /// </summary>
        private static int InstanceCount => InstanceManager.GetRegisteredInstanceCount<CompositePlot>();

        static CompositePlot()
        {
            // ReadoutStyle defaults to PlotReadoutStyle.Default. IsSelected defaults to false, and
            // its change callback drives legend selection, group synchronization and the selection
            // notification.
            ReadoutStyleProperty = DependencyProperty.Register("ReadoutStyle", typeof(PlotReadoutStyle), typeof(CompositePlot), new PropertyMetadata(PlotReadoutStyle.Default, OnReadoutStyleChanged));
            IsSelectedProperty = DependencyProperty.Register("IsSelected", typeof(bool), typeof(CompositePlot), new PropertyMetadata(false, OnIsSelectedChanged));
            // Overriding the default style key makes WPF look up a style keyed by this type. That
            // style supplies the template whose named parts the Get* methods find.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(CompositePlot), new FrameworkPropertyMetadata(typeof(CompositePlot)));
        }

        /// <summary>
        /// Both construction paths end here: the public constructor passes null and
        /// CreateReportControl passes an existing plot. Each instance registers with
        /// InstanceManager to obtain its serial number.
        /// </summary>
        private CompositePlot(CompositePlot source) : base(source)
        {
            this.serialNumber = InstanceManager.GetInstanceIncrement(this);
        }

        /// <summary>
        /// Only the public constructor adds the transpose command binding, the context menu and the
        /// Loaded handler. Report copies made by CreateReportControl go straight to the private
        /// constructor and get none of these.
        /// </summary>
        public CompositePlot() : this(null)
        {
            this.CommandBindings.Add(new CommandBinding(Commands.Transpose, TransposeCommandExecuted, CompositeCommands.CanExecuteAlways));
            this.ContextMenu = new ContextMenu();
            // The menu is created empty here and refilled from scratch by OnContextMenuOpening
            // every time it opens.
            this.ContextMenuOpening += OnContextMenuOpening;
            this.Loaded += OnCompositePlotLoaded;
        }

        /// <summary>
        /// The finalizer passes false, so Dispose only sets the flag and calls the base. No
        /// template parts or event handlers are touched from the finalizer thread.
        /// </summary>
        ~CompositePlot()
        {
            Dispose(false);
        }

        /// <summary>
        /// Builds a report copy through the private constructor. FinalizeReportControl is then
        /// given the source so plot state can be copied onto the copy's own parts.
        /// </summary>
        public override CompositeControl CreateReportControl()
        {
            return new CompositePlot(this);
        }

        protected override void FinalizeReportControl(CompositeControl sourceControl)
        {
            // A source of any other control type is ignored, and the copy keeps its default plot
            // state.
            CompositePlot sourceControl2 = sourceControl as CompositePlot;
            if (sourceControl2 == null) return;

            if (sourceControl2.Plot != null)
            {
                // Copy colortable
                this.Plot.ColorTable = sourceControl2.Plot.ColorTable?.Copy();
                // Interpolation is copied as a plain value; the color table above is copied
                // through its Copy method.
                this.Plot.IsInterpolationEnabled = sourceControl2.Plot.IsInterpolationEnabled;

                // Cursors in this plot are matched to source cursors by name, and unmatched ones
                // are skipped. Visibility and adorner state are set with false as the last
                // argument, whereas TrySetCursorVisible passes true.
                foreach (var cursor in this.Plot.Cursors.Cast<IPlotCursor>())
                {
                    var source = sourceControl2.Plot?.Cursors.FindFirstWithName(cursor.Name) as IPlotCursor;
                    if (source == null) continue;
                    cursor.SetIsVisible(source.IsVisible, this.Plot, false);
                    cursor.SetIsAdornerVisible(source.IsAdornerVisible, this.Plot, false);

                    // Point and frequency offset are copied only when both the target cursor and
                    // its namesake in the source are crosshair cursors.
                    var crossHairCursor = cursor as ICrossHairCursor;
                    if (crossHairCursor != null)
                    {
                        var sourceCrossHair = source as ICrossHairCursor;
                        if (sourceCrossHair != null)
                        {
                            // Invoke internal updates
                            crossHairCursor.SetPoint(sourceCrossHair.Point, this.Plot, false);
                            crossHairCursor.FrequencyOffset = sourceCrossHair.FrequencyOffset;
                        }
                    }
                }
            }

            // Reformat readout
            FormatReadout(null, true);
        }

        private void NotifyPlotCursorPositionChanged(Int32Point position)
        {
            // The handler is read once through the null-conditional operator, so the event is
            // simply not raised when it has no subscribers.
            this.PlotCursorPositionChanged?.Invoke(this, new PlotCursorPositionChangedEventArgs(position));
        }

        protected override AutomationPeer? OnCreateAutomationPeer()
        {
            // UI automation gets a dedicated peer for this control instead of the default one.
            return new CompositePlotAutomationPeer(this);
        }

        /// <summary>
        /// Returns the horizontal axis, vertical axis, color scale axis and plot in that order.
        /// Null parts are filtered out, so before the template is applied the sequence is empty.
        /// </summary>
        public override IEnumerable<UIElement> GetAutomationElements()
        {
            var elements = new LinkedList<UIElement>();
            elements.AddLast(GetHorizontalAxis());
            elements.AddLast(GetVerticalAxis());
            elements.AddLast(GetColorScaleAxis());
            elements.AddLast(GetPlot());
            return elements.Where(element => element != null);
        }

        public override void OnApplyTemplate()
        {
            // The base template handling runs first, so the named parts exist before they are
            // looked up below.
            base.OnApplyTemplate();

            // Data that arrived before the template is applied now. The pending field is cleared
            // afterwards even if SetPlotDataContext returned false because some part was missing.
            if (this.pendingCompositePlotData != null)
            {
                SetPlotDataContext(this.pendingCompositePlotData);
            }
            this.pendingCompositePlotData = null;

            var plot = GetPlot();
            if (plot != null)
            {
                // These three plot subscriptions, along with the axis and legend handlers below,
                // are removed again in Dispose.
                plot.CursorPositionChanged += this.OnPlotCursorPositionChanged;
                plot.CursorIsVisibleChanged += this.OnPlotCursorIsVisibleChanged;
                plot.RubberbandSelectionCompleted += this.OnPlotRubberbandSelectionCompleted;
                // Child context menus are removed so only this control's menu opens.
                // OnContextMenuOpening merges child items into it through IContextMenuSupport.
                plot.ContextMenu = null;
                // Any existing cursors are cleared and two new ones are installed: a crosshair
                // cursor and an order cursor. FinalizeReportControl matches cursors by name, so a
                // report copy finds the same pair.
                plot.Cursors.Clear();

                // CrosshairCursor
                var crossHairCursor = new CrossHairCursor2();
                plot.Cursors.Add(crossHairCursor);

                // Order cursor
                var orderCursor = new OrderCursor();
                plot.Cursors.Add(orderCursor);

                // The crosshair cursor becomes the current cursor, which makes it the one that
                // mouse interaction moves by default.
                plot.CurrentCursor = plot.Cursors.FindFirstOfType<ICrossHairCursor>();

                // Rubberband zoom is enabled only in debug builds. In other builds
                // RubberbandMode.None is set, so OnPlotRubberbandSelectionCompleted has nothing to
                // react to.
                plot.RubberbandMode = (DebugSettings.IsDebugBuild) ? RubberbandMode.MouseUp : RubberbandMode.None;
                // The plot calls back into this control's IAxisMapping members to convert between
                // data indices, axis values and normalized positions.
                plot.AxisMapping = this;
            }

            var colorScaleAxis = GetColorScaleAxis();
            if (colorScaleAxis != null)
            {
                // The color scale axis may scroll its limits. Changes arrive in
                // OnColorScaleAxisLimitsChanged, which redraws the plot without new data.
                colorScaleAxis.AxisScroll = AxisScroll.AxisLimits;
                colorScaleAxis.ContextMenu = null;
                colorScaleAxis.AxisLimitsChanged += this.OnColorScaleAxisLimitsChanged;
            }

            var verticalAxis = this.GetVerticalAxis();
            if (verticalAxis != null)
            {
                // Free scrolling of the vertical axis is allowed only in debug builds. Limit
                // changes from either axis re-crop the plot data in OnAxisLimitsChanged.
                verticalAxis.AxisScroll = (DebugSettings.IsDebugBuild) ? AxisScroll.All : AxisScroll.None;
                verticalAxis.ContextMenu = null;
                verticalAxis.AxisLimitsChanged += this.OnAxisLimitsChanged;
                verticalAxis.ThumbOpasity = 0.5;
            }

            var horizontalAxis = GetHorizontalAxis();
            if (horizontalAxis != null)
            {
                // The horizontal axis gets the same debug-only scrolling and handler as the
                // vertical axis.
                horizontalAxis.AxisScroll = (DebugSettings.IsDebugBuild) ? AxisScroll.All : AxisScroll.None;
                horizontalAxis.ContextMenu = null;
                horizontalAxis.AxisLimitsChanged += this.OnAxisLimitsChanged;
                horizontalAxis.ThumbOpasity = 0.5;
            }

            var colorScale = GetColorScale();
            if (colorScale != null)
            {
                colorScale.ContextMenu = null;
            }

            var legends = GetLegends();
            if (legends != null)
            {
                // Legend selection updates IsSelected, and a legend click raises a
                // data-selection-clicked notification.
                legends.SelectionChanged += OnLegendsSelectionChanged;
                legends.SelectionClicked += OnLegendsSelectionClicked;
            }

            // The flag is set before NotifyBuildCompleted, so anything reacting to that
            // notification sees GetBuildCompleted return true.
            this.onApplyTemplateRun = true;
            NotifyBuildCompleted();
        }

        /// <summary>
        /// Re-crops the transformed data to the new axis limits and gives the result to the plot.
        /// The DataContext of the control itself is not changed.
        /// </summary>
        protected virtual void OnAxisLimitsChanged(object sender, AxisLimitsChangedEventArgs e)
        {
            DebugSettings.Trace($"OnAxisLimitsChanged to {e.NewLimits.StartValue} - {e.NewLimits.StopValue}");

            var plot = GetPlot();
            if (plot == null) return;
            var data = this.DataContext as CompositePlotData;
            if (data == null) return;

            // The transformed data is always the starting point, so successive zooms crop the full
            // data again rather than a previously cropped copy.
            IPlotData? dataToPlot = data.TransformedData;

            // Fix time data zooming
            bool preventFromEffectingSplitedPersistenceChart =
               data.HorizontalAxisData?.OriginalLimits is RelativeTimeAxisLimits ||
               data.VerticalAxisData?.OriginalLimits is RelativeTimeAxisLimits ||
               (e.NewLimits is RelativeTimeAxisLimits);

            var vertical = GetVerticalAxis();
            var horizontal = GetHorizontalAxis();
            bool isSupportedTimeAxis = false;
            // Worked case: the horizontal data has relative-time original limits and the vertical
            // data does not. A horizontal change proceeds to cropping; a vertical change returns
            // at the next check and leaves the plot as it is.
            if (preventFromEffectingSplitedPersistenceChart)
            {
                if (data.HorizontalAxisData?.OriginalLimits is RelativeTimeAxisLimits && sender == horizontal)
                {
                    isSupportedTimeAxis = true;
                }
                else if (data.VerticalAxisData?.OriginalLimits is RelativeTimeAxisLimits && sender == vertical)
                {
                    isSupportedTimeAxis = true;
                }
            }
            // With any relative-time limits involved, only a change coming from the axis that
            // itself carries relative-time limits may re-crop.
            if (preventFromEffectingSplitedPersistenceChart && !isSupportedTimeAxis) return;

            // True means the limits are narrower than the data and a cropped copy was made;
            // otherwise the full transformed data is shown.
            bool skipUpdate = TryApplyAxisZoom(dataToPlot, out IPlotData? newData);

            plot.DataContext = skipUpdate ? newData : dataToPlot;
        }

        /// <summary>
        /// Maps the axis limits stored in the current CompositePlotData to index ranges of
        /// originalData and copies that sub-range. It returns false, with limitedData left as
        /// originalData, when there is no data, no CompositePlotData, the range covers everything,
        /// or the copy fails.
        /// </summary>
        private bool TryApplyAxisZoom(IPlotData? originalData, out IPlotData? limitedData)
        {
            limitedData = originalData;
            if (originalData == null) return false;

            CompositePlotData data = this.DataContext as CompositePlotData;
            if (data == null) return false;

            // All four bounds default to the full index range and are narrowed only by a
            // successful value-to-index lookup.
            int verticalStart = 0;
            int verticalStop = originalData.VerticalLength - 1;
            int horizontalStart = 0;
            int horizontalStop = originalData.HorizontalLength - 1;

            // Get from axes limits
            var axisHorLimits = data.HorizontalAxisData?.Limits;
            var axisVerLimits = data.VerticalAxisData?.Limits;

            // Each horizontal endpoint is looked up only when it differs from the data axis
            // minimum or maximum, and only when TryGetIndexOf succeeds. A failed lookup keeps the
            // default bound.
            if (axisHorLimits != null)
            {
                if (originalData.GetHorizontalDataAxis(out DataAxis? dataAxis))
                {
                    if (axisHorLimits.StartValue != dataAxis.Minimum)
                    {
                        if (dataAxis.TryGetIndexOf(axisHorLimits.StartValue, out int index))
                        {
                            horizontalStart = index;
                        }
                    }
                    if (axisHorLimits.StopValue != dataAxis.Maximum)
                    {
                        if (dataAxis.TryGetIndexOf(axisHorLimits.StopValue, out int index))
                        {
                            horizontalStop = index - 1;
                        }
                    }
                }
            }
            if (axisVerLimits != null)
            {
                if (originalData.GetVerticalDataAxis(out DataAxis? dataAxis))
                {
                    // For the vertical axis, both endpoints are looked up as soon as either one
                    // differs from the data axis range.
                    if (axisVerLimits.StartValue != dataAxis.Minimum ||
                        axisVerLimits.StopValue != dataAxis.Maximum)
                    {
                        if (dataAxis.TryGetIndexOf(axisVerLimits.StartValue, out int index))
                        {
                            verticalStart = index;
                        }
                        if (dataAxis.TryGetIndexOf(axisVerLimits.StopValue, out index))
                        {
                            verticalStop = index;
                        }
                    }
                }

            }

            // Bounds are clamped into valid indices, and each stop is raised to at least its
            // start. Example: with VerticalLength 50, a start index of 10 and a stop index of 70
            // become 10..49, and a stop of 5 becomes 10.
            horizontalStart = Math.Max(horizontalStart, 0);
            horizontalStart = Math.Min(horizontalStart, originalData.HorizontalLength - 1);
            horizontalStop = Math.Min(horizontalStop, originalData.HorizontalLength - 1);
            horizontalStop = Math.Max(horizontalStop, horizontalStart);

            verticalStart = Math.Max(verticalStart, 0);
            verticalStart = Math.Min(verticalStart, originalData.VerticalLength - 1);
            verticalStop = Math.Min(verticalStop, originalData.VerticalLength - 1);
            verticalStop = Math.Max(verticalStop, verticalStart);

            // When the full range is still selected, no copy is made and the caller keeps drawing
            // the original data.
            if (horizontalStart == 0 && verticalStart == 0 &&
                horizontalStop == originalData.HorizontalLength - 1 && verticalStop == originalData.VerticalLength - 1)
            {
                // Nothing was limited
                return false;
            }

            if (horizontalStart < 0 || horizontalStop < 0)
            {
                return false;
            }

            // A null result from Copy leaves limitedData null and returns false. Callers then fall
            // back to the uncropped transformed data.
            limitedData = originalData.Copy(horizontalStart, horizontalStop, verticalStart, verticalStop);

            return limitedData != null ? true : false;
        }

        /// <summary>
        /// Dependency-property wrapper for ReadoutStyle; its value is stored in
        /// ReadoutStyleProperty.
        /// </summary>
        public PlotReadoutStyle ReadoutStyle
        {
            get => (PlotReadoutStyle)GetValue(ReadoutStyleProperty);
            set => SetValue(ReadoutStyleProperty, value);
        }

        private static void OnReadoutStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as CompositePlot;
            if (control == null) return;
            _ = e.NewValue;
        }

        /// <summary>
        /// Dependency-property wrapper. Setting a new value runs OnIsSelectedChanged, which also
        /// reaches legends and peer instances.
        /// </summary>
        public bool IsSelected
        {
            get => (bool)GetValue(IsSelectedProperty);
            set => SetValue(IsSelectedProperty, value);
        }

        /// <summary>
        /// Ignores values that are not bool. Otherwise it selects the first legend item, propagates
        /// the selection to the shared selection group, and then raises the selection notification.
        /// isSelectedChangedFromSync is passed as the isSynchronizing flag.
        /// </summary>
        private static void OnIsSelectedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as CompositePlot;
            if (control == null) return;
            if (e.NewValue == null) return;
            if (e.NewValue.GetType() != typeof(bool)) return;

            var selected = (bool)e.NewValue;
            control.SelectLegend(selected);
            control.SynchronizeSelection();
            control.NotifySelectionChanged(selected, control.isSelectedChangedFromSync, false);
        }

        /// <summary>
        /// Created on first access and owned by this control, which disposes it in Dispose.
        /// </summary>
        public IReadoutProviders<IPlotData> ReadoutProviders
        {
            get
            {
                if (this.readoutProviders == null) this.readoutProviders = new ReadoutProviders<IPlotData>(this);
                return this.readoutProviders;
            }
        }

        /// <summary>
        /// On a cursor move it formats the readout for that cursor, may synchronize peer plots, and
        /// then raises PlotCursorPositionChanged for crosshair cursors.
        /// </summary>
        private void OnPlotCursorPositionChanged(object sender, CursorPositionChangedEventArgs e)
        {
            Plot plot = sender as Plot;
            if (plot == null) return;

            FormatReadout(e.Cursor);

            // Synchronize
            if (!KeyboardHelper.IsShiftDown && !e.Synchronizing)
            {
                SyncWithCursor(e.Cursor as IPlotCursor);
            }

            ICrossHairCursor crossHairCursor = e.Cursor as ICrossHairCursor;
            if (crossHairCursor != null)
            {
                this.NotifyPlotCursorPositionChanged(new Int32Point(crossHairCursor.Point.X, crossHairCursor.Point.Y));
            }
        }

        /// <summary>
        /// Unlike FormatReadout, this formats only the cursor whose visibility changed, plus the
        /// extra readout providers. It does not loop over all plot cursors.
        /// </summary>
        private void OnPlotCursorIsVisibleChanged(object sender, PlotCursorIsVisibleChangedEventArgs e)
        {
            if (e.Cursor == null) return;

            // Reads the data as CompositeData, the base type, because only ReadoutData is needed
            // here.
            var data = this.DataContext as CompositeData;
            if (data == null) return;
            var readout = data.ReadoutData;
            if (readout == null) return;

            // Notify cursor
            IReadoutProvider<IPlotData> cursorReadoutProvider = e.Cursor as IReadoutProvider<IPlotData>;
            if (cursorReadoutProvider != null)
            {
                cursorReadoutProvider.FormatReadout(readout, this);
            }

            if (readoutProviders != null)
            {
                readoutProviders.FormatReadout(readout);
            }
        }

        /// <summary>
        /// Converts the rubberband rectangle, given in normalized plot coordinates, into axis
        /// values and zooms each axis to that range. An axis whose limits are missing or cannot
        /// convert is left unchanged.
        /// </summary>
        protected virtual void OnPlotRubberbandSelectionCompleted(object sender, RubberbandSelectionCompletedEventArgs e)
        {
            var plot = this.GetPlot();
            if (plot == null) return;
            var data = this.DataContext as CompositePlotData;
            if (data == null) return;

            // Horizontal axis
            float[] horizontalArray = new float[] { (float)e.NormalizedRect.Left, (float)e.NormalizedRect.Right };
            // InverseNormalizedValues rewrites the two array entries in place from normalized
            // positions to axis values. The zoom uses them only when the conversion reports
            // success.
            if (data.HorizontalAxisLimits != null && data.HorizontalAxisLimits.InverseNormalizedValues(horizontalArray))
            {
                var horizontalAxis = GetHorizontalAxis();
                if (horizontalAxis != null)
                {
                    horizontalAxis.WheelZoomRange(new RangeSingle(horizontalArray[0], horizontalArray[1]), 1);
                }
            }

            // Vertical axis
            float[] verticalArray = new float[] { (float)e.NormalizedRect.Top, (float)e.NormalizedRect.Bottom };
            if (data.VerticalAxisLimits != null && data.VerticalAxisLimits.InverseNormalizedValues(verticalArray))
            {
                var verticalAxis = this.GetVerticalAxis();
                if (verticalAxis != null)
                {
                    verticalAxis.WheelZoomRange(new RangeSingle(verticalArray[0], verticalArray[1]), 1);
                }
            }
        }

        private string DebuggerDisplay
        {
            get
            {
                // GetType is used rather than a fixed name, so subclasses show their own type
                // name.
                var type = this.GetType().Name;
                return $"{type}({serialNumber})";
            }
        }

        /// <summary>
        /// Mirrors IsSelected onto the first legend item only. It does nothing when single-trace
        /// selection is None or when the legends have no item collection.
        /// </summary>
        private void SelectLegend(bool selected)
        {
            if (this.SingleTraceSelection == SingleTraceSelection.None) return;
            var legends = GetLegends();
            if (legends == null) return;
            var items = legends.DataContext as ILegendItemCollection;
            if (items == null) return;
            var item = items.FirstOrDefault();
            if (item == null) return;
            item.IsSelected = selected;
        }

        /// <summary>
        /// It runs only when legends are both enabled and visible. Missing data or transformed data
        /// shows an empty legend; otherwise the existing item collection is updated from the header
        /// and the transformed data.
        /// </summary>
        private void UpdateLegend()
        {
            if (!IsLegendsEnabled) return;
            if (!IsLegendsVisible) return;

            var legends = GetLegends();
            if (legends == null) return;

            var data = this.DataContext as CompositePlotData;
            if (data == null)
            {
                legends.DataContext = LegendItemCollection.Empty;
                return;
            }
            if (data.TransformedData == null)
            {
                legends.DataContext = LegendItemCollection.Empty;
                return;
            }

            LegendItemCollection.UpdateNameWarningInfoUser(legends.DataContext as ILegendItemCollection, data.Header, data.TransformedData);
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // The base handling runs first, and then the DataContext, ActualWidth and ActualHeight
            // changes are handled by name.
            base.OnPropertyChanged(e);

            if (e.Property.Name == "DataContext")
            {
                var newData = e.NewValue as CompositePlotData;
                var oldData = e.OldValue as CompositePlotData;

                // Each CompositePlotData assigned here gets one AddRef. The matching Release
                // happens when it is replaced, including the null assignment in Dispose.
                if (newData != null)
                {
                    ReferenceCountedObject.AddRef(newData);
                    newData.TransformedDataChanged += OnTransformedDataChanged;
                    newData.DataSkipped += OnDataSkipped;
                }

                if (oldData != null)
                {
                    oldData.TransformedDataChanged -= OnTransformedDataChanged;
                    oldData.DataSkipped -= OnDataSkipped;
                    ReferenceCountedObject.Release(oldData);
                }

                // Check if template has been applied
                if (!this.IsLoaded)
                {
                    this.pendingCompositePlotData = newData;
                    return;
                }

                SetPlotDataContext(newData);
            }

            // A width change resets the horizontal axis thumb range to Empty. A height change does
            // the same for the vertical axis.
            if (e.Property.Name == "ActualWidth")
            {
                if (this.IsDebugTraceVisible)
                {
                    UpdateDebugTrace();
                }
                var horizontalAxis = GetHorizontalAxis();
                if (horizontalAxis != null)
                {
                    horizontalAxis.ThumbRange = RangeSingle.Empty;
                }
            }

            if (e.Property.Name == "ActualHeight")
            {
                if (this.IsDebugTraceVisible)
                {
                    UpdateDebugTrace();
                }
                var verticalAxis = GetVerticalAxis();
                if (verticalAxis != null)
                {
                    verticalAxis.ThumbRange = RangeSingle.Empty;
                }
            }
        }

        /// <summary>
        /// Pushes data into the plot, legend binding and axis direction. It needs all five template
        /// parts; if any is missing it returns false and changes nothing.
        /// </summary>
        private bool SetPlotDataContext(CompositePlotData? data)
        {
            var plot = GetPlot();
            if (plot == null) return false;
            var verticalAxis = GetVerticalAxis();
            if (verticalAxis == null) return false;
            var horizontalAxis = GetHorizontalAxis();
            if (horizontalAxis == null) return false;
            var colorScaleAxis = GetColorScaleAxis();
            if (colorScaleAxis == null) return false;
            var legends = GetLegends();
            if (legends == null) return false;

            // A null data object clears the plot and removes all bindings from the legends and the
            // three axes.
            if (data == null)
            {
                plot.DataContext = null;
                BindingOperations.ClearAllBindings(legends);

                BindingOperations.ClearAllBindings(verticalAxis);
                BindingOperations.ClearAllBindings(horizontalAxis);
                BindingOperations.ClearAllBindings(colorScaleAxis);
                return true;
            }

            // The same cropping as in OnAxisLimitsChanged is applied, so new data respects limits
            // that are already zoomed.
            bool skipUpdate = TryApplyAxisZoom(data.TransformedData, out IPlotData? newData);
            plot.DataContext = skipUpdate ? newData : data.TransformedData;

            // Update header legend
            var legendBinding = BindingBuilder.CreateOneWay("Header", data, Converters.HeaderToSingleLegendConverter, null);
            legends.SetBinding(FrameworkElement.DataContextProperty, legendBinding);
            UpdateLegend();

            colorScaleAxis.AxisScroll = AxisScroll.AxisLimits;

            if (this.IsDebugTraceVisible)
            {
                UpdateDebugTrace();
            }

            // Update axis directions
            var newLimits = this.DataContext as CompositePlotData;
            // The direction is read from the current DataContext. If the start value maps to a
            // higher index than the stop value, the axis runs top-down. Example: start index 9 and
            // stop index 0 give TopDown.
            if (newLimits != null && newLimits.VerticalAxisLimits != null)
            {
                var start = newLimits.VerticalAxisLimits.StartValue;
                var stop = newLimits.VerticalAxisLimits.StopValue;

                var direction = VerticalAxisDir.BottomUp;
                if (newLimits.VerticalAxisLimits.GetIndexOf(start) > newLimits.VerticalAxisLimits.GetIndexOf(stop))
                {
                    direction = VerticalAxisDir.TopDown;
                }
                // Both the vertical axis and the plot receive the direction.
                // InverseNormalizedValues later mirrors vertical values when it is TopDown.
                this.VerticalAxis.AxisDir = direction;
                plot.VerticalAxisDir = direction;
            }

            return true;
        }

        /// <summary>
        /// Latest data received but not yet drawn. The flag tells an explicit null update apart
        /// from an empty slot, which also reads as null.
        /// </summary>
        private IPlotData? lastReceivedPlotData;
        private bool lastReceivedPlotDataWasNull = false;
        /// <summary>
        /// Set while a queued dispatcher call runs, so a direct call on the UI thread can be told
        /// apart from it.
        /// </summary>
        private bool applyingQueuedPlotData;

        /// <summary>
        /// Applies new transformed data to the plot and merges bursts of background updates. Each
        /// background event stores its data in the slot and queues a dispatcher call. The first
        /// queued call draws the newest slot value and clears it, and later calls find the slot
        /// empty and return.
        /// </summary>
        private void OnTransformedDataChanged(object? sender, PlotDataChangedEventArgs e)
        {
            IPlotData? newData = e.NewData;
            IPlotData oldData = e.OldData;

            // Off the UI thread, only the slot is written under the lock. The drawing work is
            // deferred to the dispatcher.
            if (!Dispatcher.CheckAccess())
            {
                lock (this._plotDataLock)
                {
                    this.lastReceivedPlotData = newData;
                    this.lastReceivedPlotDataWasNull = this.lastReceivedPlotData == null;
                }
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    // The flag is saved and restored around the queued call, so a nested direct
                    // call is still seen as direct.
                    bool previous = this.applyingQueuedPlotData;
                    this.applyingQueuedPlotData = true;
                    try { OnTransformedDataChanged(sender, e); }
                    finally { this.applyingQueuedPlotData = previous; }
                }));
                return;
            }

            bool isNull = false;
            lock (this._plotDataLock)
            {
                // A direct UI-thread call stores its own data. A queued call must not do so, or
                // its stale e.NewData would overwrite newer data that a later background event
                // stored.
                if (!this.applyingQueuedPlotData)
                {
                    this.lastReceivedPlotData = newData;
                    this.lastReceivedPlotDataWasNull = newData == null;
                }
                // Taking and clearing the slot under one lock means each stored value is drawn at
                // most once.
                newData = this.lastReceivedPlotData;
                this.lastReceivedPlotData = null;
                isNull = this.lastReceivedPlotDataWasNull;
                this.lastReceivedPlotDataWasNull = false;
            }
            // Example: background events carry A, B and C before the dispatcher runs. The slot
            // holds C; the first queued call draws C, and the other two find null with the flag
            // false and return here.
            if (!isNull && newData == null) return; // no new data

            var plot = GetPlot();
            if (plot != null)
            {
                plot.DataContext = newData;
            }

            // Update legend if name has changed
            if (e.NameChanged)
            {
                // The legend is refreshed only when the event reports a name change. The readout
                // is always reformatted for all cursors, with dataChanged set.
                UpdateLegend();
            }
            FormatReadout(null, true);

            // Only updates that reached this point count toward the FPS figure in the debug trace.
            this.debugUpdatedCount++;
        }

        private void OnDataSkipped(object? sender)
        {
            // Skipped updates are counted only; they do not affect the plot.
            this.debugSkippedCount++;
        }

        private void OnDebugTimerTick(object? sender, EventArgs e)
        {
            // Rates are events per second over the real elapsed time. Example: 30 updates in 1000
            // ms give 30.00 FPS, and 30 updates in 1500 ms give 20.00.
            TimeSpan time = DateTime.Now - this.debugLastTimerTime;
            float fps = this.debugUpdatedCount * 1000f / (float)time.TotalMilliseconds;
            float sps = this.debugSkippedCount * 1000f / (float)time.TotalMilliseconds;
            UpdateDebugTrace(fps, sps);
            this.debugLastTimerTime = DateTime.Now;
            this.debugUpdatedCount = 0;
            this.debugSkippedCount = 0;
        }

        /// <summary>
        /// The menu is rebuilt on every opening. Without data it stays empty after Clear, because
        /// the method returns before adding anything.
        /// </summary>
        protected virtual void OnContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            if (this.ContextMenu == null) return;
            this.ContextMenu.Items.Clear();

            // Add transpose toggle if axes are unique and suitable for transpose (probably means that this is contour data)

            var data = DataContext as CompositePlotData;
            if (data == null) return;

            // The current transpose state sets the check mark of the Transpose item.
            bool isTransposed = data.IsTransposed;

            MenuItem copyAsPictureMenuItem = ContextMenuBuilder.CreateMenuItem("Copy as picture", CompositeCommands.CopyAsPicture, null, this);
            this.ContextMenu.Items.Add(copyAsPictureMenuItem);

            // Transpose appears only when the data allows it, shown as a checkable item reflecting
            // IsTransposed.
            if (data.CanTranspose)
            {
                MenuItem transposeMenuItem = ContextMenuBuilder.CreateMenuItem("Transpose", Commands.Transpose, null, this, true, isTransposed);
                this.ContextMenu.Items.Add(transposeMenuItem);
            }

            // Debug trace
            if (DebugSettings.IsTraceEnabled)
            {
                MenuItem debugItem = ContextMenuBuilder.CreateMenuItem("Show debug trace", CompositeCommands.ToggleDebugTrace, null, this, true, IsDebugTraceVisible);
                this.ContextMenu.Items.Add(debugItem);
            }

            // Automation enabled
            if (DebugSettings.IsTraceEnabled)
            {
                MenuItem automationItem = ContextMenuBuilder.CreateMenuItem("Automation enabled", CompositeCommands.ToggleAutomation, null, this, true, AutomationSettings.IsEnabled);
                this.ContextMenu.Items.Add(automationItem);
            }

            if (DebugSettings.IsTraceEnabled)
            {

                // Transformations
                if (data != null && data.Transformation != null && data.Transformation.Any())
                {
                    var submenuItem = ContextMenuBuilder.CreateMenuItem("Transform");

                    foreach (var transformParameter in data.Transformation)
                    {
                        var name = transformParameter?.Name;
                        if (!string.IsNullOrEmpty(name))
                        {
                            submenuItem.Items.Add(ContextMenuBuilder.CreateMenuItem(name, CompositeCommands.ToggleTransform, transformParameter, this, true, transformParameter.IsEnabled));
                        }
                    }

                    if (submenuItem.Items.Count > 0) this.ContextMenu.Items.Add(submenuItem);
                }
            }

            // Show readout
            MenuItem readoutVisibleItem = ContextMenuBuilder.CreateMenuItem("Show Readout", Commands.ToggleReadoutVisible, null, this, true, this.IsReadoutVisible);
            this.ContextMenu.Items.Add(readoutVisibleItem);

            // Readout enabled
            if (DebugSettings.IsTraceEnabled)
            {
                MenuItem readoutItem = ContextMenuBuilder.CreateMenuItem("Readout enabled", Commands.ToggleReadoutEnabled, null, this, true, IsReadoutEnabled);
                this.ContextMenu.Items.Add(readoutItem);
            }

            // Handle context menus on child elements
            VisualHitTester hitTester = new VisualHitTester(typeof(Plot), typeof(HorizontalAxis), typeof(VerticalAxis), typeof(Readout), typeof(ColorScale));
            hitTester.Test(this, Mouse.GetPosition(this));
            IContextMenuSupport contextMenuSupport = hitTester.FirstHit as IContextMenuSupport;
            if (contextMenuSupport != null)
            {
                // MergeMenu is called twice, first with true and then with false. A separator goes
                // between the two calls when the first added items and the menu is not empty.
                int count1 = contextMenuSupport.MergeMenu(this.ContextMenu, true);
                if (this.ContextMenu.Items.Count > 0 && count1 > 0)
                {
                    this.ContextMenu.Items.Add(new Separator());
                }
                contextMenuSupport.MergeMenu(this.ContextMenu, false);
            }
        }

        private void OnCompositePlotLoaded(object sender, RoutedEventArgs e)
        {
            // The handler detaches itself, so it runs only on the first Loaded event.
            this.Loaded -= OnCompositePlotLoaded;

            // Pending data is applied here only when the template is already in place; otherwise
            // OnApplyTemplate applies it.
            if (this.pendingCompositePlotData != null && this.onApplyTemplateRun == true)
            {
                SetPlotDataContext(this.pendingCompositePlotData);
                this.pendingCompositePlotData = null;
            }
        }

        /// <summary>
        /// A color-scale limit change redraws the plot and reformats the readout without recropping
        /// data. With Ctrl held, it first copies the level limits to the peer plots in the same
        /// axis group.
        /// </summary>
        private void OnColorScaleAxisLimitsChanged(object sender, AxisLimitsChangedEventArgs e)
        {
            if (KeyboardHelper.IsCtrlDown)
            {
                SynchronizeLevelAxis();
            }

            Plot plot = GetPlot();
            if (plot != null)
            {
                plot.Update(); // just update the plot presentation
            }
            FormatReadout(null, true);
        }

        private void OnLegendsSelectionChanged(object sender, LegendSelectionChangedEventArgs e)
        {
            var item = e.Item;
            if (item == null) return;
            // Setting IsSelected runs OnIsSelectedChanged, which writes back to the legend and to
            // peer instances.
            this.IsSelected = e.Item.IsSelected;
        }

        private void OnLegendsSelectionClicked(object sender, LegendSelectionClickedEventArgs e)
        {
            var item = e.Item;
            if (item == null) return;

            var data = this.DataContext as CompositePlotData;
            if (data == null) return;

            // The click notification carries the raw Data, not the transformed data, together with
            // the header.
            this.NotifyDataSelectionClicked(new PlotDataSelectionClickedEventArgs(data.Data, data.Header));
        }

        /// <summary>
        /// Forwards this control's selection to each registered control in the same non-empty
        /// SharedSelectionGroup, identified by this control's header.
        /// </summary>
        private void SynchronizeSelection()
        {
            if (string.IsNullOrEmpty(this.SharedSelectionGroup)) return;

            var data = this.DataContext as CompositePlotData;
            if (data == null) return;
            string header = data.Header;

            // Peers handle the call in SelectDataWithName, where their isSelectedChangedFromSync
            // guard stops the selection from bouncing back and forth.
            var instances = InstanceManager.GetRegisteredInstances<CompositeControl>(this);
            foreach (var instance in instances)
            {
                if (instance.SharedSelectionGroup == this.SharedSelectionGroup)
                {
                    instance.SelectDataWithName(header, this.IsSelected);
                }
            }
        }

        /// <summary>
        /// Copies this plot's level-axis limits to registered plots that share its non-empty
        /// SharedAxisGroup. A peer is skipped when it has no data or level limits, or when its axis
        /// type or level label differs.
        /// </summary>
        private void SynchronizeLevelAxis()
        {
            var data = this.DataContext as CompositePlotData;
            if (data == null) return;
            if (data.LevelAxisLimits == null) return;

            var instances = InstanceManager.GetRegisteredInstances<CompositePlot>(this);
            foreach (var instance in instances)
            {
                if (string.IsNullOrEmpty(instance.SharedAxisGroup)) continue;
                if (instance.SharedAxisGroup != this.SharedAxisGroup) continue;

                var instanceData = instance.DataContext as CompositePlotData;
                if (instanceData == null) continue;
                if (instanceData.LevelAxisLimits == null) continue;

                if (instanceData.LevelAxisLimits.AxisType != data.LevelAxisLimits.AxisType) continue;
                if (instanceData.LevelAxisLabel != data.LevelAxisLabel) continue;

                instanceData.LevelAxisLimits = data.LevelAxisLimits.Clone() as AxisLimits;
            }
        }

        /// <summary>
        /// With no data, the notification carries null data, header and host id. The host id is
        /// read through the IHostableData interface.
        /// </summary>
        private void NotifySelectionChanged(bool isSelected, bool isSynchronizing, bool pendingSelection)
        {
            var data = this.DataContext as CompositePlotData;
            IPlotData? plotData = data?.Data;
            string? header = data?.Header;
            string? hostId = data == null ? null : ((IHostableData)data).HostId;

            this.NotifyDataSelectionChanged(new PlotDataSelectionChangedEventArgs(plotData, header, isSelected, isSynchronizing, pendingSelection, hostId));
        }

        /// <summary>
        /// Searched in the applied template on every call; it returns null before a template
        /// exists.
        /// </summary>
        internal Plot? GetPlot()
        {
            if (this.Template == null) return null;
            return this.Template.FindName("plot", this) as Plot;
        }

        public Plot? Plot => GetPlot();

        public Grid MainGrid => GetMainGrid();

        public VerticalAxis ColorScaleAxis => GetColorScaleAxis();

        public VerticalAxis VerticalAxis => GetVerticalAxis();

        public HorizontalAxis HorizontalAxis => GetHorizontalAxis();

        /// <summary>
        /// Passes true as the last argument, unlike the report copy in FinalizeReportControl. It
        /// returns false for a null cursor or when there is no plot.
        /// </summary>
        public bool TrySetCursorVisible(IPlotCursor plotCursor, bool visible)
        {
            if (plotCursor == null)
            {
                return false;
            }

            Plot plot = this.Plot;
            if (plot == null)
            {
                return false;
            }

            return plotCursor.SetIsVisible(visible, plot, true);
        }

        /// <summary>
        /// A name that matches no cursor yields null, and the overload above turns that into false.
        /// </summary>
        public bool TrySetCursorVisible(string name, bool visible)
        {
            Plot plot = this.Plot;
            if (plot == null)
            {
                return false;
            }

            return TrySetCursorVisible(plot.FindCursorWithName<IPlotCursor>(name), visible);
        }

        /// <summary>
        /// Same as TrySetCursorVisible, with the result discarded.
        /// </summary>
        public void SetCursorVisible(string name, bool visible)
        {
            TrySetCursorVisible(name, visible);
        }

        /// <summary>
        /// Like the other Get* helpers, it returns null until a template with a part of this name
        /// and type is applied.
        /// </summary>
        protected ColorScale? GetColorScale()
        {
            if (this.Template == null) return null;
            return this.Template.FindName("colorScale", this) as ColorScale;
        }

        protected VerticalAxis? GetColorScaleAxis()
        {
            if (this.Template == null) return null;
            return this.Template.FindName("colorScaleAxis", this) as VerticalAxis;
        }

        internal VerticalAxis? GetVerticalAxis()
        {
            if (this.Template == null) return null;
            return this.Template.FindName("verticalAxis", this) as VerticalAxis;
        }

        internal HorizontalAxis? GetHorizontalAxis()
        {
            if (this.Template == null) return null;
            return this.Template.FindName("horizontalAxis", this) as HorizontalAxis;
        }

        private Grid? GetMainGrid()
        {
            if (this.Template == null) return null;
            return this.Template.FindName("mainGrid", this) as Grid;
        }

        public Readout? GetReadout()
        {
            if (this.Template == null) return null;
            return this.Template.FindName("readout", this) as Readout;
        }

        private GridSplitter? GetGridSplitter()
        {
            if (this.Template == null) return null;
            return this.Template.FindName("gridSplitter", this) as GridSplitter;
        }

        private Legends? GetLegends()
        {
            if (this.Template == null) return null;
            return this.Template.FindName("legends", this) as Legends;
        }

        /// <summary>
        /// Cursor adorners are shown only while the readout is hidden, so the readout and the
        /// on-plot rulers take turns.
        /// </summary>
        protected override void OnSetReadoutVisible(bool visible)
        {
            base.OnSetReadoutVisible(visible);

            var plot = GetPlot();
            if (plot == null) return;

            // Hide rulers
            foreach (ICursor c in plot.Cursors)
            {
                var cursor = c as IPlotCursor;
                if (cursor != null)
                {
                    cursor.SetIsAdornerVisible(!visible, plot, true);
                }
            }

            FormatReadout(null);
        }

        /// <summary>
        /// Formats readouts only when some readout is visible and readout data exists. With a
        /// cursor given, only that cursor is formatted; with null, every plot cursor that is a
        /// readout provider is. Extra providers run last.
        /// </summary>
        internal override void FormatReadout(ICursor? cursor, bool dataChanged = false)
        {
            if (!this.IsAnyReadoutVisible) return;

            var data = this.DataContext as CompositeData;
            if (data == null) return;

            var readoutData = data.ReadoutData;
            if (readoutData == null) return;

            var plot = GetPlot();
            if (plot == null) return;

            if (cursor != null)
            {
                IReadoutProvider<IPlotData> cursorReadoutProvider = cursor as IReadoutProvider<IPlotData>;
                if (cursorReadoutProvider != null)
                {
                    cursorReadoutProvider.FormatReadout(readoutData, this, dataChanged);
                }
            }
            else
            {
                foreach (ICursor c in plot.Cursors)
                {
                    IReadoutProvider<IPlotData> cursorReadoutProvider = c as IReadoutProvider<IPlotData>;
                    if (cursorReadoutProvider != null)
                    {
                        cursorReadoutProvider.FormatReadout(readoutData, this, dataChanged);
                    }
                }
            }

            if (readoutProviders != null)
            {
                readoutProviders.FormatReadout(readoutData);
            }
        }

        /// <summary>
        /// True while SelectDataWithName is running. It blocks re-entry and is reported as
        /// isSynchronizing in the selection notification.
        /// </summary>
        private bool isSelectedChangedFromSync;

        /// <summary>
        /// Example with select true: a peer whose header matches becomes selected, and a peer with
        /// any other header is deselected. With select false, only the matching peer is deselected.
        /// </summary>
        public override void SelectDataWithName(string name, bool select)
        {
            var data = this.DataContext as CompositePlotData;
            if (data == null) return;
            if (this.isSelectedChangedFromSync) return;

            this.isSelectedChangedFromSync = true;
            if (data.Header == name)
            {
                this.IsSelected = select;
            }
            else
            {
                if (select == true) this.IsSelected = false;
            }
            this.isSelectedChangedFromSync = false;
        }

        /// <summary>
        /// These overrides hand the base class the named template parts it needs for the readout
        /// layout, legends, focus, pixel sizing, cursors and axis mapping.
        /// </summary>
        protected override Grid GetReadoutSplitterGridCore() => GetMainGrid();

        protected override Readout? GetReadoutCore() => GetReadout();

        /// <summary>
        /// No maximized readout exists in this template, so null is returned.
        /// </summary>
        protected override MaximizedReadout? GetMaximizedReadoutCore() => null;

        protected override Legends? GetLegendsCore() => GetLegends();

        protected override GridSplitter? GetReadoutSplitterCore() => GetGridSplitter();

        protected override UIElement? GetFocusElementCore() => GetPlot();

        protected override FrameworkElement? GetPixelElementCore() => GetPlot();

        /// <summary>
        /// The build is complete only after OnApplyTemplate has finished.
        /// </summary>
        protected override bool GetBuildCompleted() => this.onApplyTemplateRun;

        protected override ICursorContainer? GetCursorContainer() => GetPlot();

        protected override IAxisMapping? GetAxisMapping() => this;

        /// <summary>
        /// Creates the one-second timer once and reuses it on later starts. It sets a placeholder
        /// trace and zeroes both counters, so the first tick measures from a clean state.
        /// </summary>
        protected override void StartDebug()
        {
            if (this.debugTimer == null)
            {
                // The timer runs on this control's dispatcher, so OnDebugTimerTick can update
                // DebugTrace directly.
                this.debugTimer = new DispatcherTimer(new TimeSpan(0, 0, 1), DispatcherPriority.Normal, OnDebugTimerTick, this.Dispatcher);
            }
            this.debugTimer.Start();
            this.DebugTrace = "Calculating..";
            this.debugUpdatedCount = 0;
            this.debugSkippedCount = 0;
        }

        /// <summary>
        /// Detaches the tick handler and drops the timer, so a later StartDebug creates a fresh
        /// one. The trace text is cleared.
        /// </summary>
        protected override void StopDebug()
        {
            if (this.debugTimer == null) return;
            this.debugTimer.Tick -= OnDebugTimerTick;
            this.debugTimer.Stop();
            this.debugTimer = null;
            this.DebugTrace = string.Empty;
        }

        /// <summary>
        /// Outside timer ticks, such as on resize or new data, the rates are shown as zero.
        /// </summary>
        private void UpdateDebugTrace()
        {
            UpdateDebugTrace(0f, 0f);
        }

        /// <summary>
        /// Builds the multi-line trace from the plot's actual and pixel sizes, the screen DPI, the
        /// raw data lengths, the live instance counts of related types and the two rates.
        /// </summary>
        private void UpdateDebugTrace(float fps, float sps)
        {
            var plot = GetPlot();
            if (plot == null) return;

            PixelSize pixelSize = plot.GetPixelSizeOrEmpty();
            DotsPerInch dpi = this.GetScreenDPI();

            int horizontalLength = 0;
            int verticalLength = 0;

            CompositePlotData? data = this.DataContext as CompositePlotData;
            // Lengths come from the raw Data rather than the transformed or cropped data, and stay
            // 0 without data.
            if (data != null && data.Data != null)
            {
                horizontalLength = data.Data.HorizontalLength;
                verticalLength = data.Data.VerticalLength;
            }


            string debugString = string.Format(
                "Actual size: ({0:0.00}, {1:0.00})\n" +
                "Pixel size: ({2}, {3})\n" +
                "DPI: ({4:0.0}, {5:0.0})\n" +
                "Horizontal length: {6}\n" +
                "Vertical length: {7}\n" +
                "ColorTable count: {8}\n" +
                "CompositePlot count: {9}\n" +
                "CompositePlotData count: {10}\n" +
                "PlotData count: {11}\n" +
                "FPS: {12:0.00}\n" +
                "SPS: {13:0.00}",
                plot.ActualWidth, plot.ActualHeight,
                pixelSize.Width, pixelSize.Height,
                dpi.Horizontal, dpi.Vertical,
                horizontalLength, verticalLength,
                ColorTable.InstanceCount,
                InstanceCount,
                CompositePlotData.InstanceCount,
                PlotData.InstanceCount,
                fps, sps);

            DebugTrace = debugString;
        }

        private void TransposeCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // The command may be routed from another element, so only a call whose sender is this
            // control acts.
            if (!Equals(sender, this))
                return;

            Plot plot = this.GetPlot();
            if (plot == null) return;
            CompositePlotData data = this.DataContext as CompositePlotData;
            if (data == null) return;
            if (!data.CanTranspose) return;

            // Flipping IsTransposed is done on the data object. The crosshair is then reset to an
            // empty point, because its old pixel position no longer matches the swapped axes.
            data.IsTransposed = !data.IsTransposed;

            // Reset crosshair to empty
            ICrossHairCursor crossHair = plot.FindFirstCursorOfType<ICrossHairCursor>();
            if (crossHair != null)
            {
                crossHair.SetPoint(PixelPoint.Empty, plot);
            }
        }

        private void ToggleAutomationCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            AutomationSettings.IsEnabled = !AutomationSettings.IsEnabled;
        }

        private void ToggleDebugTraceCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // This handler does nothing unless tracing is enabled and the sender is this control.
            if (!DebugSettings.IsTraceEnabled) return;
            if (!Equals(sender, this))
                return;

            this.IsDebugTraceVisible = !this.IsDebugTraceVisible;
        }

        public override string ToString()
        {
            return DebuggerDisplay;
        }

        #region IAxisMapping Members

        /// <summary>
        /// Converts axis values to normalized positions in place, using the data's limits for the
        /// given orientation. It returns false when there is no data or no limits; unit and
        /// secondary are not consulted.
        /// </summary>
        bool IAxisMapping.NormalizeValues(float[] source, AxisOrientation orientation, string? unit, bool secondary, bool tickValues)
        {
            CompositePlotData? data = this.DataContext as CompositePlotData;
            if (data == null) return false;

            switch (orientation)
            {
                case AxisOrientation.Level:
                    {
                        if (data.LevelAxisLimits == null) return false;
                        return data.LevelAxisLimits.NormalizeValues(source, tickValues);
                    }
                case AxisOrientation.Horizontal:
                    {
                        if (data.HorizontalAxisLimits == null) return false;
                        return data.HorizontalAxisLimits.NormalizeValues(source, tickValues);
                    }
                case AxisOrientation.Vertical:
                    {
                        if (data.VerticalAxisLimits == null) return false;
                        return data.VerticalAxisLimits.NormalizeValues(source, tickValues);
                    }
            }
            return false;
        }

        /// <summary>
        /// Converts normalized positions back into axis values in place. Secondary axes are
        /// rejected.
        /// </summary>
        bool IAxisMapping.InverseNormalizedValues(float[] source, AxisOrientation orientation, string? unit, bool secondary)
        {
            if (secondary) return false; // CompositePlot doesn't have secondary axes
            CompositePlotData? data = this.DataContext as CompositePlotData;
            if (data == null) return false;

            switch (orientation)
            {
                case AxisOrientation.Level:
                    {
                        if (data.LevelAxisLimits == null) return false;
                        return data.LevelAxisLimits.InverseNormalizedValues(source);
                    }
                case AxisOrientation.Horizontal:
                    {
                        if (data.HorizontalAxisLimits == null) return false;
                        return data.HorizontalAxisLimits.InverseNormalizedValues(source);
                    }
                case AxisOrientation.Vertical:
                    {
                        if (data.VerticalAxisLimits == null) return false;
                        bool success = data.VerticalAxisLimits.InverseNormalizedValues(source);
                        if (success)
                        {
                            // A top-down axis mirrors each value within the limits. Example:
                            // limits 0 to 10 turn 3 into 10 - 3 + 0 = 7.
                            if (this.VerticalAxis.AxisDir == VerticalAxisDir.TopDown)
                            {
                                for (int i = 0; i < source.Length; i++) source[i] = data.VerticalAxisLimits.StopValue - source[i] + data.VerticalAxisLimits.StartValue;
                            }
                        }
                        return success;
                    }
            }
            return false;
        }

        /// <summary>
        /// Prefers the center value of the cell from the raw data's axis and falls back to the axis
        /// limits. The level orientation and missing data give NaN.
        /// </summary>
        float IAxisMapping.GetValueAt(int index, AxisOrientation orientation)
        {
            var data = DataContext as CompositePlotData;
            if (data == null) return float.NaN;

            switch (orientation)
            {
                case AxisOrientation.Level: { return float.NaN; }
                case AxisOrientation.Horizontal:
                    {
                        if (data.Data != null && data.Data.GetHorizontalDataAxis(out DataAxis dataAxis))
                        {
                            return dataAxis.GetCenterValue(index);
                        }
                        else if (data.HorizontalAxisLimits != null)
                        {
                            return data.HorizontalAxisLimits.GetValueAt(index);
                        }
                        break;
                    }
                case AxisOrientation.Vertical:
                    {
                        if (data.Data != null && data.Data.GetVerticalDataAxis(out DataAxis dataAxis))
                        {
                            return dataAxis.GetCenterValue(index);
                        }
                        else if (data.VerticalAxisLimits != null)
                        {
                            return data.VerticalAxisLimits.GetValueAt(index);
                        }
                        break;
                    }
            }
            return float.NaN;
        }

        /// <summary>
        /// Works like GetValueAt in reverse. It returns -1 for the level orientation, without data,
        /// or when no axis source exists.
        /// </summary>
        int IAxisMapping.GetIndexOf(float value, AxisOrientation orientation)
        {
            var data = DataContext as CompositePlotData;
            if (data == null) return -1;

            switch (orientation)
            {
                case AxisOrientation.Level: { return -1; }
                case AxisOrientation.Horizontal:
                    {
                        if (data.Data != null && data.Data.GetHorizontalDataAxis(out DataAxis dataAxis))
                        {
                            return dataAxis.GetIndexOf(value);
                        }
                        else if (data.HorizontalAxisLimits != null)
                        {
                            return data.HorizontalAxisLimits.GetIndexOf(value);
                        }
                        break;
                    }
                case AxisOrientation.Vertical:
                    {
                        if (data.Data != null && data.Data.GetVerticalDataAxis(out DataAxis dataAxis))
                        {
                            return dataAxis.GetIndexOf(value);
                        }
                        else if (data.VerticalAxisLimits != null)
                        {
                            return data.VerticalAxisLimits.GetIndexOf(value);
                        }
                        break;
                    }
            }
            return -1;
        }

        /// <summary>
        /// The axis label from the data serves as the unit text. When limits exist, it is first
        /// passed through their ValidateUnit.
        /// </summary>
        string IAxisMapping.GetUnitText(AxisOrientation orientation, bool secondary)
        {
            if (secondary) return string.Empty; // CompositePlot doesn't have secondary axes

            CompositePlotData? data = this.DataContext as CompositePlotData;
            if (data == null) return string.Empty;

            if (orientation == AxisOrientation.Horizontal)
            {
                var unit = data.HorizontalAxisLabel;
                if (data.HorizontalAxisLimits != null) unit = data.HorizontalAxisLimits.ValidateUnit(unit);
                return unit;
            }
            if (orientation == AxisOrientation.Vertical)
            {
                var unit = data.VerticalAxisLabel;
                if (data.VerticalAxisLimits != null) unit = data.VerticalAxisLimits.ValidateUnit(unit);
                return unit;
            }
            if (orientation == AxisOrientation.Level)
            {
                var unit = data.LevelAxisLabel;
                if (data.LevelAxisLimits != null) unit = data.LevelAxisLimits.ValidateUnit(unit);
                return unit;
            }
            return string.Empty;
        }

        /// <summary>
        /// Tick formatting is delegated to the limits for the orientation.
        /// </summary>
        string IAxisMapping.GetFormattedTick(float value, AxisOrientation orientation)
        {
            CompositePlotData? data = this.DataContext as CompositePlotData;
            if (data == null) return string.Empty;

            if (orientation == AxisOrientation.Level)
            {
                return data.LevelAxisLimits?.GetFormattedTick(value);
            }
            else if (orientation == AxisOrientation.Vertical)
            {
                return data.VerticalAxisLimits?.GetFormattedTick(value);
            }
            else if (orientation == AxisOrientation.Horizontal)
            {
                return data.HorizontalAxisLimits?.GetFormattedTick(value);
            }
            return string.Empty;
        }

        /// <summary>
        /// validatedValue keeps the input unless the limits for that orientation exist and adjust
        /// it. In that case the method returns true.
        /// </summary>
        bool IAxisMapping.Validate(float value, string? unit, AxisOrientation orientation, bool secondary, out float validatedValue)
        {
            validatedValue = value;

            if (secondary) return false; // CompositePlot doesn't have secondary axes
            CompositePlotData? data = this.DataContext as CompositePlotData;
            if (data == null) return false;

            if (orientation == AxisOrientation.Horizontal)
            {
                if (data.HorizontalAxisLimits == null) return false;
                validatedValue = data.HorizontalAxisLimits.ValidateValue(value);
                return true;
            }
            if (orientation == AxisOrientation.Vertical)
            {
                if (data.VerticalAxisLimits == null) return false;
                validatedValue = data.VerticalAxisLimits.ValidateValue(value);
                return true;
            }
            if (orientation == AxisOrientation.Level)
            {
                if (data.LevelAxisLimits == null) return false;
                validatedValue = data.LevelAxisLimits.ValidateValue(value);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Mirrors Validate for units: the input unit is returned unchanged whenever the method
        /// returns false.
        /// </summary>
        bool IAxisMapping.ValidateUnit(string? unit, AxisOrientation orientation, bool secondary, out string validatedUnit)
        {
            validatedUnit = unit;

            if (secondary) return false; // CompositePlot doesn't have secondary axes
            CompositePlotData? data = this.DataContext as CompositePlotData;
            if (data == null) return false;

            if (orientation == AxisOrientation.Horizontal)
            {
                if (data.HorizontalAxisLimits == null) return false;
                validatedUnit = data.HorizontalAxisLimits.ValidateUnit(unit);
                return true;
            }
            if (orientation == AxisOrientation.Vertical)
            {
                if (data.VerticalAxisLimits == null) return false;
                validatedUnit = data.VerticalAxisLimits.ValidateUnit(unit);
                return true;
            }
            if (orientation == AxisOrientation.Level)
            {
                if (data.LevelAxisLimits == null) return false;
                validatedUnit = data.LevelAxisLimits.ValidateUnit(unit);
                return true;
            }
            return false;
        }

        #endregion

        /// <summary>
        /// Written by GetHorLimits and GetVerLimits on each validation call and cleared in Dispose.
        /// </summary>
        private AxisLimits? horOriginalLimits = null;
        private AxisLimits? verOriginalLimits = null;

        /// <summary>
        /// Reads the axis's current limits on every call rather than caching them.
        /// </summary>
        private AxisLimits GetHorLimits()
        {
            horOriginalLimits = this.HorizontalAxis.AxisLimits;
            return horOriginalLimits;
        }

        private AxisLimits GetVerLimits()
        {
            verOriginalLimits = this.VerticalAxis.AxisLimits;
            return verOriginalLimits;
        }

        #region IAxisValidationInternal Members

        /// <summary>
        /// Clamps a proposed axis start or stop to the current axis limits and snaps it to the
        /// center of the data cell it falls in. NaN, a null axis, missing data and an axis that is
        /// neither of this control's axes give false.
        /// </summary>
        bool IAxisValidationInternal.ValidateAxisLimits(Axis axis, float newValue, bool isStart, out float validatedValue, out bool clipped)
        {
            validatedValue = float.NaN;
            clipped = false;

            if (float.IsNaN(newValue)) return false; // Always reject NaN
            if (axis == null) return false;

            CompositePlotData? data = this.DataContext as CompositePlotData;
            if (data == null) return false;
            if (data.TransformedData == null) return false;

            DataAxis dataAxis = null;

            if (axis == GetHorizontalAxis())
            {
                // Get horizontal DataAxis
                if (!data.TransformedData.GetHorizontalDataAxis(out dataAxis))
                    return false;

                // Example: current horizontal limits 0 to 100 and a proposed start of -5 give
                // clipped true and a value of 0. A start of 20 gives clipped false and stays 20
                // before snapping.
                clipped = isStart ? (newValue < GetHorLimits().StartValue) : (newValue > GetHorLimits().StopValue);
                validatedValue = isStart ? Math.Max(newValue, GetHorLimits().StartValue) : Math.Min(newValue, GetHorLimits().StopValue);
            }

            if (axis == GetVerticalAxis())
            {
                // Get vertical DataAxis
                if (!data.TransformedData.GetVerticalDataAxis(out dataAxis))
                    return false;

                clipped = isStart ? (newValue < GetVerLimits().StartValue) : (newValue > GetVerLimits().StopValue);
                validatedValue = isStart ? Math.Max(newValue, GetVerLimits().StartValue) : Math.Min(newValue, GetVerLimits().StopValue);
            }

            // Check nullable DataAxis
            if (dataAxis == null)
                return false;

            if (!float.IsNaN(validatedValue))
            {
                // Only an index above 0 causes snapping; the value is then replaced by that cell's
                // center value.
                int index = dataAxis.GetIndexOf(validatedValue);
                if (index > 0)
                {
                    validatedValue = dataAxis.GetCenterValue(index);
                }
            }
            return !float.IsNaN(validatedValue);
        }

        #endregion

        /// <summary>
        /// With disposing true, it detaches every handler attached in OnApplyTemplate, disposes the
        /// template parts, and releases the data before marking the control disposed. The base
        /// disposal always runs last.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (this.disposed) return;

            if (disposing)
            {
                if (this.readoutProviders != null)
                {
                    this.readoutProviders.Dispose();
                }
                this.readoutProviders = null;
                this.horOriginalLimits = null;
                this.verOriginalLimits = null;

                var vAxis = GetVerticalAxis();
                if (vAxis != null) vAxis.AxisLimitsChanged -= this.OnAxisLimitsChanged;

                var hAxis = GetHorizontalAxis();
                if (hAxis != null) hAxis.AxisLimitsChanged -= this.OnAxisLimitsChanged;

                var plot = GetPlot();
                if (plot != null)
                {
                    plot.CursorPositionChanged -= this.OnPlotCursorPositionChanged;
                    plot.CursorIsVisibleChanged -= this.OnPlotCursorIsVisibleChanged;
                    plot.RubberbandSelectionCompleted -= this.OnPlotRubberbandSelectionCompleted;
                    plot.AxisMapping = null;
                }

                var colorScale = GetColorScale();
                var colorScaleAxis = GetColorScaleAxis();
                if (colorScaleAxis != null) colorScaleAxis.AxisLimitsChanged -= OnColorScaleAxisLimitsChanged;

                var legends = GetLegends();
                if (legends != null)
                {
                    legends.SelectionChanged -= OnLegendsSelectionChanged;
                    legends.SelectionClicked -= OnLegendsSelectionClicked;
                }

                // The template parts are disposed only after all handlers on them have been
                // removed.
                SafeDispose.Dispose(vAxis);
                SafeDispose.Dispose(hAxis);
                SafeDispose.Dispose(plot);
                SafeDispose.Dispose(colorScale);
                SafeDispose.Dispose(colorScaleAxis);

                // Setting DataContext to null goes through OnPropertyChanged, which unsubscribes
                // from the old data and releases the reference taken when it was assigned.
                this.DataContext = null;

                NotifyBuildDestroyed();
            }
            this.disposed = true;

            // The base runs after the disposed flag is set, so a re-entrant call cannot repeat the
            // work above.
            base.Dispose(disposing);
        }

        #region IReadoutProviderDataInternal Members

        /// <summary>
        /// Readout providers see the transformed data as Data and the raw data as UnsortedData.
        /// There is no secondary data.
        /// </summary>
        IPlotData? IReadoutProviderData<IPlotData>.Data => (this.DataContext as CompositePlotData)?.TransformedData;

        IPlotData? IReadoutProviderData<IPlotData>.SecondaryData => null;

        IPlotData? IReadoutProviderData<IPlotData>.UnsortedData => (this.DataContext as CompositePlotData)?.Data;

        IPlotData? IReadoutProviderData<IPlotData>.UnsortedSecondaryData => null;

        IAxisMapping? IReadoutProviderData<IPlotData>.AxisMapping => this;

        ICursorContainer? IReadoutProviderData<IPlotData>.CursorContainer => GetPlot();

        /// <summary>
        /// The readout always treats legends as not visible, whatever the legends part shows.
        /// </summary>
        bool IReadoutProviderData<IPlotData>.IsLegendsVisible => false;

        /// <summary>
        /// Follows the readout part's ExtendedView and is false when no readout part exists.
        /// </summary>
        bool IReadoutProviderData<IPlotData>.IsExtendedView
        {
            get
            {
                var readout = GetReadout();
                if (readout == null) return false;
                return readout.ExtendedView;
            }
        }

        object? IReadoutProviderData<IPlotData>.UserObject => null;

        /// <summary>
        /// Readout data comes from the current CompositePlotData, or null when another type or
        /// nothing is assigned.
        /// </summary>
        IReadoutData? IReadoutProviderDataInternal<IPlotData>.ReadoutData => (this.DataContext as CompositePlotData)?.ReadoutData;

        #endregion
    }
}
