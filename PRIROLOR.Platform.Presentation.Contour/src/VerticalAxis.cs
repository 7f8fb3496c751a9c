/*
 * A WPF control that draws a vertical chart axis. It paints tick marks in the background and
 * rotated tick labels in the foreground, and it lets the user switch the enclosing graph's axis
 * between linear, logarithmic and decibel scaling from a context menu. It also supports a
 * draggable zoom/pan thumb. Dragging the thumb rewrites ThumbRange, and OnThumbRangeChanged maps
 * that range back onto originalLimits to set the axis data's Limits. The pen in linePen is created
 * on the first background render and reused by the thumb lines in the foreground. The field
 * menuDecibelAxis carries decibel settings from one scaling command to the next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using CommandBinding = System.Windows.Input.CommandBinding;

namespace PRIROLOR.Platform.Presentation.Contour
{
    public class VerticalAxis : Axis
    {
        #region Constructor

        /// <summary>
        /// Registers the four layout properties, each with a change callback that repaints, and
        /// overrides the style key so the VerticalAxis default style is looked up.
        /// </summary>
        static VerticalAxis()
        {
            AxisDirProperty = DependencyProperty.Register("AxisDir", typeof(VerticalAxisDir), typeof(VerticalAxis), new PropertyMetadata(VerticalAxisDir.BottomUp, OnAxisDirChanged));
            AxisAlingmentProperty = DependencyProperty.Register("AxisAlingment", typeof(VerticalAxisAlingment), typeof(VerticalAxis), new PropertyMetadata(VerticalAxisAlingment.Right, OnAxisAlingmentChanged));
            AxisTextRotationProperty = DependencyProperty.Register("AxisTextRotation", typeof(VerticalAxisTextRotation), typeof(VerticalAxis), new PropertyMetadata(VerticalAxisTextRotation.FollowAlingment, OnAxisTextRotationChanged));
            IsBottomTickVisibleProperty = DependencyProperty.Register("IsBottomTickVisible", typeof(bool), typeof(VerticalAxis), new PropertyMetadata(true, OnIsBottomTickVisibleChanged));
            DefaultStyleKeyProperty.OverrideMetadata(typeof(VerticalAxis), new FrameworkPropertyMetadata(typeof(VerticalAxis)));
        }

        /// <summary>
        /// Binds the three scaling commands to this instance, with CanExecuteAlways keeping their
        /// menu items enabled.
        /// </summary>
        public VerticalAxis()
        {
            CommandBindings.Add(new CommandBinding(Commands.LinAxisY, LinAxisYCommandExecuted, CompositeCommands.CanExecuteAlways));
            CommandBindings.Add(new CommandBinding(Commands.LogAxisY, LogAxisYCommandExecuted, CompositeCommands.CanExecuteAlways));
            CommandBindings.Add(new CommandBinding(Commands.DecibelAxisY, DecibelAxisYCommandExecuted, CompositeCommands.CanExecuteAlways));
        }

        #endregion

        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new VerticalAxisAutomationPeer(this);
        }

        /// <summary>
        /// Returns how many menu items this level contributes. A dry run only counts them, so the
        /// count must match what a real run adds. The three scale items appear only under a
        /// CompositeGraph, because their handlers autoscale from that graph's data. Each item is
        /// checked when it matches the current AxisType. For example, if base returns 2 inside a
        /// graph, the result is 5; outside a graph it stays 2.
        /// </summary>
        protected override int OnMergeMenu(ContextMenu contextMenu, bool dryRun)
        {
            var count = base.OnMergeMenu(contextMenu, dryRun);
            var compositeGraph = VisualFinder.FindFirstVisualParentOfType<CompositeGraph>(this);
            if (compositeGraph == null)
            {
                return count;
            }
            if (!dryRun)
            {
                contextMenu.Items.Add(ContextMenuBuilder.CreateMenuItem("Lin Y-axis", Commands.LinAxisY, null, this, true, AxisLimits.AxisType == AxisType.Linear));
                contextMenu.Items.Add(ContextMenuBuilder.CreateMenuItem("Log Y-axis", Commands.LogAxisY, null, this, true, AxisLimits.AxisType == AxisType.Logarithmic));
                contextMenu.Items.Add(ContextMenuBuilder.CreateMenuItem("dB Y-axis", Commands.DecibelAxisY, null, this, true, AxisLimits.AxisType == AxisType.Decibel));
            }
            return count + 3;
        }

        #region AxisDir

        /// <summary>
        /// Stored as a dependency property; changing it triggers a repaint through
        /// OnAxisDirChanged.
        /// </summary>
        public VerticalAxisDir AxisDir
        {
            get { return (VerticalAxisDir)GetValue(AxisDirProperty); }
            set { SetValue(AxisDirProperty, value); }
        }

        public static DependencyProperty AxisDirProperty;

        /// <summary>
        /// Ignores senders that are not a VerticalAxis and values of any other type; otherwise it
        /// invalidates the visual so the axis is redrawn.
        /// </summary>
        private static void OnAxisDirChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var compositeGraph = d as VerticalAxis;
            if (compositeGraph == null)
            {
                return;
            }
            if (e.NewValue == null)
            {
                return;
            }
            if (e.NewValue.GetType() != typeof(VerticalAxisDir))
            {
                return;
            }
            compositeGraph.InvalidateVisual();
        }

        #endregion

        #region AxisAlingment

        /// <summary>
        /// Selects which side carries the axis line and ticks, and the rotation direction of labels
        /// in Render.
        /// </summary>
        public VerticalAxisAlingment AxisAlingment
        {
            get { return (VerticalAxisAlingment)GetValue(AxisAlingmentProperty); }
            set { SetValue(AxisAlingmentProperty, value); }
        }

        public static DependencyProperty AxisAlingmentProperty;

        private static void OnAxisAlingmentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var compositeGraph = d as VerticalAxis;
            if (compositeGraph == null)
            {
                return;
            }
            if (e.NewValue == null)
            {
                return;
            }
            if (e.NewValue.GetType() != typeof(VerticalAxisAlingment))
            {
                return;
            }
            compositeGraph.InvalidateVisual();
        }
        #endregion

        #region AxisTextRotation

        public VerticalAxisTextRotation AxisTextRotation
        {
            get { return (VerticalAxisTextRotation)GetValue(AxisTextRotationProperty); }
            set { SetValue(AxisTextRotationProperty, value); }
        }

        public static DependencyProperty AxisTextRotationProperty;

        private static void OnAxisTextRotationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var compositeGraph = d as VerticalAxis;
            if (compositeGraph == null)
            {
                return;
            }
            if (e.NewValue == null)
            {
                return;
            }
            if (e.NewValue.GetType() != typeof(VerticalAxisTextRotation))
            {
                return;
            }
            compositeGraph.InvalidateVisual();
        }
        #endregion

        #region IsBottomTickVisible

        /// <summary>
        /// When false, OnRenderBackground omits the tick at the bottom edge and any tick whose
        /// normalized value is exactly 0.
        /// </summary>
        public bool IsBottomTickVisible
        {
            get { return (bool)GetValue(IsBottomTickVisibleProperty); }
            set { SetValue(IsBottomTickVisibleProperty, value); }
        }

        public static DependencyProperty IsBottomTickVisibleProperty;

        /// <summary>
        /// The value is a bool, so no type check is needed before repainting.
        /// </summary>
        private static void OnIsBottomTickVisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var compositeGraph = d as VerticalAxis;
            if (compositeGraph == null)
            {
                return;
            }
            compositeGraph.InvalidateVisual();
        }
        #endregion

        #region Command Handlers

        /// <summary>
        /// Acts only when the binding owner is this axis and its DataContext is AxisData.
        /// </summary>
        protected void LinAxisYCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (sender != this)
            {
                return;
            }
            var axis = DataContext as AxisData;
            if (axis == null)
            {
                return;
            }
            var compositeGraph = VisualFinder.FindFirstVisualParentOfType<CompositeGraph>(this);
            if (compositeGraph != null)
            {
                var compositeGraphData = compositeGraph.DataContext as CompositeGraphData;
                if (compositeGraphData != null)
                {
                    // Leaving decibel scaling saves a clone of the axis, so a later dB command
                    // with the same label can restore its previous limits and prefix.
                    if (axis.Limits is DecibelAxisLimits)
                    {
                        menuDecibelAxis = axis.Clone() as AxisData;
                    }
                    // Starts from a 0..1 linear range and autoscales it to the graph's data.
                    axis.Limits = (new LinearAxisLimits(0, 1)).AutoScale(compositeGraphData.Data, true);
                }
            }
            // Marks the command handled even if no graph or graph data was found.
            e.Handled = true;
        }

        /// <summary>
        /// Works like the linear handler. The clone of decibel settings is taken as soon as a graph
        /// is found, before its data is checked.
        /// </summary>
        protected void LogAxisYCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (sender != this)
            {
                return;
            }
            var axis = DataContext as AxisData;
            if (axis == null)
            {
                return;
            }
            var compositeGraph = VisualFinder.FindFirstVisualParentOfType<CompositeGraph>(this);
            if (compositeGraph != null)
            {
                if (axis.Limits is DecibelAxisLimits)
                {
                    menuDecibelAxis = axis.Clone() as AxisData;
                }
                var compositeGraphData = compositeGraph.DataContext as CompositeGraphData;
                if (compositeGraphData != null)
                {
                    axis.Limits = (new LogarithmicAxisLimits()).AutoScale(compositeGraphData.Data, true);
                }
            }
            e.Handled = true;
        }

        /// <summary>
        /// Does nothing when the axis is already in decibels. Otherwise it either restores the
        /// saved decibel settings or builds fresh decibel limits.
        /// </summary>
        protected void DecibelAxisYCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (sender != this)
            {
                return;
            }
            var axis = DataContext as AxisData;
            if (axis == null)
            {
                return;
            }
            if (axis.Limits is DecibelAxisLimits)
            {
                return;
            }
            // Restores only when a saved clone exists and its non-empty label equals the current
            // label, so settings from another quantity are never reused. The clone is then
            // cleared, so the restore happens once.
            if (menuDecibelAxis != null && !String.IsNullOrEmpty(menuDecibelAxis.Label) && menuDecibelAxis.Label == axis.Label)
            {
                axis.Limits = menuDecibelAxis.Limits;
                axis.Prefix = menuDecibelAxis.Prefix;
                menuDecibelAxis = null;
                return;
            }
            else
            {
                var compositeGraph = VisualFinder.FindFirstVisualParentOfType<CompositeGraph>(this);
                if (compositeGraph != null)
                {
                    var compositeGraphData = compositeGraph.DataContext as CompositeGraphData;
                    if (compositeGraphData != null)
                    {
                        // The reference level is derived from the label when TryGetReference
                        // succeeds, and falls back to 1.
                        float reference;
                        if (!DecibelAxisLimits.TryGetReference(axis.Label, out reference))
                        {
                            reference = 1;
                        }
                        
                        // Starts from a 0..80 decibel range with origin Initial, then autoscales
                        // it to the graph data.
                        axis.Limits = (new DecibelAxisLimits(0, 80, reference, AxisLimitOrigin.Initial)).AutoScale(compositeGraphData.Data, true);
                    }
                }
            }
            e.Handled = true;
        }

        /// <summary>
        /// Per-instance memory of the last decibel axis that was switched away from; null when
        /// nothing is saved.
        /// </summary>
        private AxisData menuDecibelAxis;

        #endregion

        /// <summary>
        /// A label placed along the axis. Because the text is drawn rotated by 90 degrees, its
        /// Width is its vertical extent and its Height is its horizontal extent. The value pos is
        /// normalized, with 0 at the bottom and 1 at the top, so its screen centre is (1 - pos) *
        /// availableHeight.
        /// </summary>
        sealed class VerticalFormattedTick : FormattedTick
        {
            public VerticalFormattedTick(FormattedText text, float pos, int rank)
                : base(text, pos, rank)
            {
            }

            /// <summary>
            /// Centres the label on its position, then clamps it inside 0..availableHeight. With
            /// height 200 and width 40: pos 0.25 gives centre 150 and top 130; pos 1 gives top -20,
            /// clamped to 0; pos 0 gives top 180, pulled back to 160. A NaN position is placed at
            /// the top.
            /// </summary>
            public double GetTop(double availableHeight)
            {
                if (float.IsNaN(pos))
                {
                    return 0;
                }
                var center = (1 - pos) * availableHeight;
                var top = center - Width / 2;
                if (top < 0)
                {
                    top = 0;
                }
                var rotatedWidth = Width;
                if ((top + rotatedWidth) > availableHeight)
                {
                    top = availableHeight - rotatedWidth;
                }
                return top;
            }

            /// <summary>
            /// Mirrors GetTop for the lower edge. With height 200 and width 40: pos 0 gives bottom
            /// 220, clamped to 200; pos 1 gives bottom 20, raised to 40 so the label starts at 0.
            /// </summary>
            public double GetBottom(double availableHeight)
            {
                if (float.IsNaN(pos))
                {
                    return Width;
                }
                var center = (1 - pos) * availableHeight;
                var bottom = center + Width / 2;
                if (bottom > availableHeight)
                {
                    bottom = availableHeight;
                }
                var rotatedWidth = Width;
                if ((bottom - rotatedWidth) < 0)
                {
                    bottom = rotatedWidth;
                }
                return bottom;
            }

            /// <summary>
            /// Unclamped centre, used to decide which of two labels is above the other; NaN maps to
            /// half the width, matching GetTop and GetBottom.
            /// </summary>
            public double GetCenter(double availableHeight)
            {
                if (float.IsNaN(pos))
                {
                    return Width / 2;
                }
                return (1 - pos) * availableHeight;
            }

            /// <summary>
            /// Width and height are swapped because the text is rotated.
            /// </summary>
            public Rect GetRect(double availableHeight)
            {
                return new Rect(0, GetTop(availableHeight), Height, Width);
            }
        }

        /// <summary>
        /// Hides overlapping labels by rank before drawing. Ranks used in this control: 4 for the
        /// axis label, 3 for added start/stop values, 2 for end ticks, 1 for the middle tick and
        /// for start/stop labels, and 0 for the rest.
        /// </summary>
        private sealed class VerticalFormattedTickCollection : FormattedTickCollection<VerticalFormattedTick>
        {
            public VerticalFormattedTickCollection(IEnumerable<VerticalFormattedTick> items)
                : base(items)
            {
            }

            /// <summary>
            /// Hides only tick1, and only when the two labels come closer than 2 units and tick2
            /// outranks it. With equal ranks, the label lower on screen (or at the same centre)
            /// loses and the upper one stays. Already hidden ticks are skipped, so the visit order
            /// decides chains of overlaps.
            /// </summary>
            private static void MakeRoom(VerticalFormattedTick tick1, VerticalFormattedTick tick2, double availableHeight)
            {
                const double minTickDist = 2.0;
                if (tick1 == tick2)
                {
                    return;
                }
                if (!tick1.IsVisible)
                {
                    return;
                }
                if (!tick2.IsVisible)
                {
                    return;
                }
                if (tick1.GetCenter(availableHeight) < tick2.GetCenter(availableHeight))
                {
                    // tick1 is above tick2 here, so the overlap is tested between tick1's bottom
                    // and tick2's top.
                    if (tick1.GetBottom(availableHeight) + minTickDist > tick2.GetTop(availableHeight) && tick2.Rank > tick1.Rank)
                    {
                        tick1.IsVisible = false;
                    }
                }
                else
                {
                    // tick1 is below or level with tick2 here; equal ranks are enough to hide it.
                    if (tick1.GetTop(availableHeight) - minTickDist < tick2.GetBottom(availableHeight) && tick2.Rank >= tick1.Rank)
                    {
                        tick1.IsVisible = false;
                    }
                }
            }

            /// <summary>
            /// Compares every ordered pair, so each label is tested against all others; the cost
            /// grows with the square of the count. A null sequence is ignored.
            /// </summary>
            public static void Arrange(IEnumerable<VerticalFormattedTick> ticks, double availableHeight)
            {
                if (ticks == null)
                {
                    return;
                }
                foreach (var tick1 in ticks)
                {
                    foreach (var tick2 in ticks)
                    {
                        MakeRoom(tick1, tick2, availableHeight);
                    }
                }
            }

            private void Arrange(double availableHeight)
            {
                Arrange(this, availableHeight);
            }

            /// <summary>
            /// Arranges before drawing so hidden labels are skipped. Left alignment anchors each
            /// label at its top, rotated by 90, shifted right by the text height plus the tick mark
            /// width and xOffset. Right alignment anchors at the bottom, rotated by -90, at
            /// xOffset. Any other alignment draws nothing.
            /// </summary>
            public void Render(DrawingContext drawingContext, double availableHeight, VerticalAxisAlingment alignment, double tickMarkWidth, double xOffset)
            {
                Arrange(availableHeight);
                switch (alignment)
                {
                    case VerticalAxisAlingment.Left:
                        foreach (var tick in this)
                        {
                            if (tick.IsVisible)
                            {
                                DrawingContextHelper.DrawText(drawingContext, tick.Text, tick.Height + tickMarkWidth + xOffset, tick.GetTop(availableHeight), 90.0);
                            }
                        }
                        break;
                    case VerticalAxisAlingment.Right:
                        foreach (var tick in this)
                        {
                            if (tick.IsVisible)
                            {
                                DrawingContextHelper.DrawText(drawingContext, tick.Text, xOffset, tick.GetBottom(availableHeight), -90.0);
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Matches the angles used in Render: -90 for Right, 90 otherwise.
        /// </summary>
        protected virtual double RotationStartAngle
        {
            get { return AxisAlingment == VerticalAxisAlingment.Right ? -90 : 90; }
        }

        #region Overrides

        protected override void OnRenderForeground(DrawingContext drawingContext)
        {
            base.OnRenderForeground(drawingContext);

            var fontHeight = FontFactory.GetTextHeight();
            // Text is rotated, so one column of labels is as wide as a line of text is tall.
            var fontWidth = fontHeight;

            // The compressed layout has one column of tick labels only. Otherwise there are two
            // separately arranged columns, so labels in one column never hide labels in the other.
            if (IsCompressedLayout)
            {
                var collection = new LinkedList<VerticalFormattedTick>();
                collection.AddLastRange(GetFormattedTicks());
                var ticks = new VerticalFormattedTickCollection(collection);
                using (new DrawingContextClipRegion(drawingContext, this))
                {
                    ticks.Render(drawingContext, ActualHeight, AxisAlingment, tickmarkSize, 0);
                }
            }
            else
            {
                // Start & Stop values
                var collection = new LinkedList<VerticalFormattedTick>();
                collection.AddLastRange(GetFormattedTicksStartStop());
                if (!String.IsNullOrEmpty(Label))
                {
                    var data = DataContext as AxisData;
                    // The label is styled differently when the current limits have origin Hold.
                    var hold = data != null && data.Limits != null && data.Limits.Origin == AxisLimitOrigin.Hold;
                    var formattedText = FontFactory.CreateFormattedText(Label, IsSelected, hold, Foreground);
                    // The axis label sits at mid height with the highest rank, so it wins every
                    // overlap within its column.
                    collection.AddLast(new VerticalFormattedTick(formattedText, 0.5f, 4));
                }
                var ticks1 = new VerticalFormattedTickCollection(collection);
                using (new DrawingContextClipRegion(drawingContext, this))
                {
                    ticks1.Render(drawingContext, ActualHeight, AxisAlingment, tickmarkSize, 0);
                }

                // Ticks
                var collection2 = new LinkedList<VerticalFormattedTick>();
                collection2.AddLastRange(GetFormattedTicks());
                var ticks2 = new VerticalFormattedTickCollection(collection2);
                using (new DrawingContextClipRegion(drawingContext, this))
                {
                    // The tick column is shifted one font column right of the start/stop column.
                    ticks2.Render(drawingContext, ActualHeight, AxisAlingment, tickmarkSize, fontWidth);
                }
            }

            // The thumb highlight is drawn only for a partial range that is not the whole axis,
            // and only in the non-compressed layout. ThumbRange fractions run from 0 at the top;
            // for example, 0.2..0.5 on a height of 200 fills y 40..100.
            if (!ThumbRange.IsEmpty)
            {
                if (!ThumbRange.IsEntity && !IsCompressedLayout)
                {
                    var top = ThumbRange.Start * ActualHeight;
                    var bottom = ThumbRange.Stop * ActualHeight;
                    var brush = new SolidColorBrush(HoverColor);
                    var rect = new Rect(0, top, fontWidth, bottom - top);
                    // The opacity applies only to the fill; the Pop restores it before the edge
                    // lines are drawn.
                    drawingContext.PushOpacity(ThumbOpasity);
                    drawingContext.DrawRectangle(brush, null, rect);
                    drawingContext.Pop();
                    DrawingContextGuided.DrawHorizontalLine(drawingContext, linePen, rect.Left, rect.Right, rect.Top);
                    DrawingContextGuided.DrawHorizontalLine(drawingContext, linePen, rect.Left, rect.Right, rect.Bottom);
                }
            }
        }

        /// <summary>
        /// Draws the axis line, the end ticks and the intermediate ticks. Nothing is drawn when the
        /// height is under 1.
        /// </summary>
        protected override void OnRenderBackground(DrawingContext drawingContext)
        {
            base.OnRenderBackground(drawingContext);
            var rect = new Rect(0, 0, ActualWidth, ActualHeight);
            if (rect.Height < 1)
            {
                return;
            }
            if (linePen == null)
            {
                linePen = new Pen(new SolidColorBrush(LineColor), 1);
            }

            // The size returned for 1×1 serves as the unit for line offsets and tick length below.
            var size = Screen.GetWPFSize(1, 1, this);

            // For Right alignment the axis line is at the right edge and ticks extend leftward
            // from it by tickmarkSize units. The Left branch mirrors this from the left edge.
            var left = rect.Right - size.Width;
            var right = rect.Right - 1;
            var middle = right - Axis.tickmarkSize * size.Width;
            if (AxisAlingment == VerticalAxisAlingment.Left)
            {
                left = rect.Left;
                middle = rect.Left + 1;
                right = middle + Axis.tickmarkSize * size.Width;
            }
            if (IsAxisLineVisible)
            {
                DrawingContextGuided.DrawVerticalLine(drawingContext, linePen, left, rect.Top, rect.Bottom);
            }
            DrawingContextGuided.DrawHorizontalLine(drawingContext, linePen, middle, right, rect.Top);
            if (IsBottomTickVisible)
            {
                DrawingContextGuided.DrawHorizontalLine(drawingContext, linePen, middle, right, rect.Bottom - 1);
            }
            var normalizedTicks = GetNormalizedTicks();
            for (var i = 0; i < normalizedTicks.Length; i++)
            {
                if (IsBottomTickVisible || normalizedTicks[i] != 0)
                {
                    // Ticks are flipped so that normalized 0 is at the bottom, and scaled to the
                    // height minus one unit. With height 201, unit 1 and a tick at 0.5, y is 100.
                    var normalized = Normalize.Validate(1 - normalizedTicks[i]);
                    var y = normalized * (rect.Height - size.Height);
                    DrawingContextGuided.DrawHorizontalLine(drawingContext, linePen, middle, right, y);
                }
            }
        }

        /// <summary>
        /// Width is the axis line, the tick marks and one label column in the compressed layout or
        /// two columns otherwise. With the line visible and a text height of 12, the non-compressed
        /// width is 1 + tickmarkSize + 24.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            var axisLineWidth = IsAxisLineVisible ? 1 : 0;
            var fontHeight = FontFactory.GetTextHeight();
            var fontWidth = fontHeight;
            var size = constraint; 
            size.Width = IsCompressedLayout ?  axisLineWidth + Axis.tickmarkSize + fontWidth : axisLineWidth + Axis.tickmarkSize + 2 * fontWidth;
            // An infinite or sub-unit height offered by the parent is reported as 0.
            if (size.Height < 1)
            {
                size.Height = 0;
            }
            if (Double.IsInfinity(size.Height))
            {
                size.Height = 0;
            }
            // With no limits and no label there is nothing to draw, so the axis takes no width.
            if (AxisLimits == null && String.IsNullOrEmpty(Label))
            {
                size.Width = 0;
            }
            base.MeasureOverride(size);
            return size;
        }

        /// <summary>
        /// Lets an enclosing MultiVerticalAxis react when this axis's limits change.
        /// </summary>
        protected override void OnAxisLimitsChanged(AxisLimits oldLimits, AxisLimits newLimits)
        {
            base.OnAxisLimitsChanged(oldLimits, newLimits);
            var multiVerticalAxis = VisualFinder.FindFirstVisualParentOfType<MultiVerticalAxis>(this);
            if (multiVerticalAxis != null)
            {
                multiVerticalAxis.OnInternalAxisLimitsChanged(this);
            }
        }

        /// <summary>
        /// Forwards selection changes to an enclosing MultiVerticalAxis, if there is one.
        /// </summary>
        protected override void OnIsSelectedChanged()
        {
            base.OnIsSelectedChanged();
            var multiVerticalAxis = VisualFinder.FindFirstVisualParentOfType<MultiVerticalAxis>(this);
            if (multiVerticalAxis != null)
            {
                multiVerticalAxis.OnInternalAxisIsSelectedChanged(this);
            }
        }

        /// <summary>
        /// Picks the first scroll area containing the point, in order top, middle, bottom, then
        /// union; if none contains it, the hover rectangle is cleared.
        /// </summary>
        protected override void UpdateHoverRect(Point p)
        {
            Rect rect;
            if (GetTopScrollRect(out rect))
            {
                if (rect.Contains(p))
                {
                    HoverRect = rect;
                    return;
                }
            }

            if (GetMiddleScrollRect(out rect))
            {
                if (rect.Contains(p))
                {
                    HoverRect = rect;
                    return;
                }
            }

            if (GetBottomScrollRect(out rect))
            {
                if (rect.Contains(p))
                {
                    HoverRect = rect;
                    return;
                }
            }

            if (GetUnionScrollRect(out rect))
            {
                if (rect.Contains(p))
                {
                    HoverRect = rect;
                    return;
                }
            }
            
            HoverRect = Rect.Empty;
        }

        /// <summary>
        /// Active only in AxisLimits scroll mode when the limits report 2 or 3 scroll areas. The
        /// axis height is split evenly: with height 300 and 3 areas the top band is 0..100, and
        /// with 2 areas it is 0..150.
        /// </summary>
        private bool GetTopScrollRect(out Rect rect)
        {
            rect = Rect.Empty;
            if (AxisScroll != AxisScroll.AxisLimits)
            {
                return false;
            }
            if (AxisLimits == null)
            {
                return false;
            }
            var scrollAreaCount = AxisLimits.GetScrollAreaCount();
            if (scrollAreaCount != 2 && scrollAreaCount != 3)
            {
                return false;
            }
            if (Double.IsNaN(ActualWidth))
            {
                return false;
            }
            if (Double.IsNaN(ActualHeight))
            {
                return false;
            }
            var scrollHeight = ActualHeight / scrollAreaCount;
            if (scrollHeight <= 0)
            {
                return false;
            }
            rect = new Rect(0, 0, ActualWidth, scrollHeight);
            return !rect.IsEmpty;
        }

        /// <summary>
        /// Exists only with 3 areas; it starts at ActualHeight - 2/3 ActualHeight, so height 300
        /// gives the band 100..200.
        /// </summary>
        private bool GetMiddleScrollRect(out Rect rect)
        {
            rect = Rect.Empty;
            if (AxisScroll != AxisScroll.AxisLimits)
            {
                return false;
            }
            if (AxisLimits == null)
            {
                return false;
            }
            var scrollAreaCount = AxisLimits.GetScrollAreaCount();
            if (scrollAreaCount != 3)
            {
                return false;
            }
            if (Double.IsNaN(ActualWidth))
            {
                return false;
            }
            if (Double.IsNaN(ActualHeight))
            {
                return false;
            }
            var scrollHeight = ActualHeight / 3;
            if (scrollHeight <= 0)
            {
                return false;
            }
            rect = new Rect(0, ActualHeight - 2 * scrollHeight, ActualWidth, scrollHeight);
            return !rect.IsEmpty;
        }

        /// <summary>
        /// The last band is at the bottom: with height 300 it spans 200..300 for 3 areas, or
        /// 150..300 for 2.
        /// </summary>
        private bool GetBottomScrollRect(out Rect rect)
        {
            rect = Rect.Empty;
            if (AxisScroll != AxisScroll.AxisLimits)
            {
                return false;
            }
            if (AxisLimits == null)
            {
                return false;
            }
            var scrollAreaCount = AxisLimits.GetScrollAreaCount();
            if (scrollAreaCount != 2 && scrollAreaCount != 3)
            {
                return false;
            }
            if (Double.IsNaN(ActualWidth))
            {
                return false;
            }
            if (Double.IsNaN(ActualHeight))
            {
                return false;
            }
            var scrollHeight = ActualHeight / scrollAreaCount;
            if (scrollHeight <= 0)
            {
                return false;
            }
            rect = new Rect(0, ActualHeight - scrollHeight, ActualWidth, scrollHeight);
            return !rect.IsEmpty;
        }

        #endregion

        /// <summary>
        /// Shows the stop value at the top, or the start value when the direction is TopDown.
        /// Returns null without limits.
        /// </summary>
        private FormattedText GetTopFormattedText(bool bold)
        {
            if (AxisLimits == null)
            {
                return null;
            }
            var value = AxisLimits_StopValue;
            if (AxisDir == VerticalAxisDir.TopDown)
            {
                value = AxisLimits_StartValue;
            }
            return CreateFormattedText(value, 2, bold, FontFactory.GetPreferredSize(), Foreground);
        }

        /// <summary>
        /// The counterpart of GetTopFormattedText: the start value, or the stop value when the
        /// direction is TopDown.
        /// </summary>
        private FormattedText GetBottomFormattedText(bool bold)
        {
            if (AxisLimits == null)
            {
                return null;
            }
            var value = AxisLimits_StartValue;
            if (AxisDir == VerticalAxisDir.TopDown)
            {
                value = AxisLimits_StopValue;
            }
            return CreateFormattedText(value, 2, bold, FontFactory.GetPreferredSize(), Foreground);
        }

        /// <summary>
        /// Returns NaN instead of failing when no limits are set.
        /// </summary>
        protected float AxisLimits_StartValue
        {
            get
            {
                if (AxisLimits == null)
                {
                    return Single.NaN;
                }
                return AxisLimits.StartValue;
            }
 
        }

        protected float AxisLimits_StopValue
        {
            get
            {
                if (AxisLimits == null)
                {
                    return Single.NaN;
                }
                return AxisLimits.StopValue;
            }
        }

        /// <summary>
        /// Returns the label's width only if, centred, it keeps 3.5 units clear of both end labels;
        /// otherwise 0. With height 200 and end widths 30: a label width of 100 spans 50..150,
        /// which fits, so 100 is returned. A width of 140 starts at 30, under 33.5, so 0 is
        /// returned.
        /// </summary>
        private double GetActualLabelTextSize()
        {
            if (Double.IsNaN(ActualHeight))
            {
                return 0;
            }

            var topFormattedText = GetTopFormattedText(false);
            var bottomFormattedText = GetBottomFormattedText(false);
            var middleFormattedText = FontFactory.CreateFormattedText(Label, false, null, null);
            var topWidth = topFormattedText != null ? topFormattedText.Width : 0;
            var bottomWidth = bottomFormattedText != null ? bottomFormattedText.Width : 0;
            var middleWidth = middleFormattedText != null ? middleFormattedText.Width : 0;

            if ((ActualHeight / 2 - (middleWidth / 2)) < (topWidth + 3.5) || (ActualHeight / 2 + (middleWidth / 2)) > (ActualHeight - (bottomWidth + 3.5)))
            {
                return 0;
            }
            return middleWidth;
        }

        private IEnumerable<VerticalFormattedTick> GetFormattedTicks()
        {
            if (AxisLimits == null)
            {
                return new VerticalFormattedTick[0];
            }
            var tickmarks = AxisLimits.GetTickmarks(true);
            if (tickmarks == null)
            {
                return new VerticalFormattedTick[0];
            }

            // Ranks favour the ends and the middle, so they survive overlaps. Five ticks get ranks
            // 2, 0, 1, 0, 2, and the end ticks also carry the axis label text. Ticks whose value
            // cannot be normalized are dropped.
            var list = new LinkedList<VerticalFormattedTick>();

            for (var i = 0; i < tickmarks.Length; i++)
            {
                int rank = 0;
                float normalizedTickValue;

                if (i == 0 || i == (tickmarks.Length - 1))
                {
                    rank = 2;
                }
                if (tickmarks.Length > 2 && i == tickmarks.Length / 2)
                {
                    rank = 1;
                }

                var label = (i == 0 || i == (tickmarks.Length - 1)) ? Label : "";
                var text = FontFactory.CreateFormattedText(AxisLimits.GetFormattedTick(tickmarks[i]) + label, false, Foreground);
                if (TryGetNormalizedTickValue(tickmarks[i], out normalizedTickValue))
                {
                    list.AddLast(new VerticalFormattedTick(text, normalizedTickValue, rank));
                }
            }

            // If no tick lands exactly at 0 or 1, the start or stop value is added there with rank
            // 3, so both ends stay labelled and beat ordinary ticks.
            var first = list.FirstOrDefault(x => x.NormalizedPosition == 0.0);
            if (first == null)
            {
                var text = FontFactory.CreateFormattedText(AxisLimits.GetFormattedTick(AxisLimits_StartValue), false, Foreground);
                list.AddLast(new VerticalFormattedTick(text, 0, 3));
            }

            var last = list.FirstOrDefault(x => x.NormalizedPosition == 1.0);
            if (last == null)
            {
                var text = FontFactory.CreateFormattedText(AxisLimits.GetFormattedTick(AxisLimits_StopValue), false, Foreground);
                list.AddLast(new VerticalFormattedTick(text, 1, 3));
            }

            return list;
        }

        /// <summary>
        /// Labels the two ends of originalLimits, which OnThumbRangeChanged restores on an empty
        /// thumb range. Both values are normalized together; a failed normalization yields nothing,
        /// and a NaN end is skipped.
        /// </summary>
        private IEnumerable<VerticalFormattedTick> GetFormattedTicksStartStop()
        {
            if (originalLimits == null)
            {
                return Enumerable.Empty<VerticalFormattedTick>();
            }

            var value = new [] { originalLimits.StartValue, originalLimits.StopValue };
            if (!originalLimits.NormalizeValues(value, true))
            {
                return Enumerable.Empty<VerticalFormattedTick>();
            }

            var list = new LinkedList<VerticalFormattedTick>();

            if (!Single.IsNaN(value[0]))
            {
                var text = FontFactory.CreateFormattedText(originalLimits.GetFormattedTick(originalLimits.StartValue), false, Foreground);
                list.AddLast(new VerticalFormattedTick(text, value[0], 1));
            }

            if (!Single.IsNaN(value[1]))
            {
                var text = FontFactory.CreateFormattedText(originalLimits.GetFormattedTick(originalLimits.StopValue), false, Foreground);
                list.AddLast(new VerticalFormattedTick(text, value[1], 1));
            }

            return list;
        }

        #region Thumb Handling

        /// <summary>
        /// In ZoomPan mode, shows a hand cursor while the body is being dragged or when the pointer
        /// is over the body rectangle.
        /// </summary>
        protected override bool GetThumbCursor(Point p, ThumbData data, out Cursor cursor)
        {
            cursor = null;
            if (AxisScroll != AxisScroll.ZoomPan)
            {
                return false;
            }
            if (data != null && data.Hit == ThumbHit.Body)
            {
                cursor = Cursors.Hand;
                return true;
            }
            Rect rect;
            if (GetBodyThumbRect(out rect))
            {
                if (rect.Contains(p))
                {
                    cursor = Cursors.Hand;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Height of the top and bottom grab strips. Half of it is both the minimum thumb size and
        /// the inset of the body rectangle.
        /// </summary>
        private const double hitBorderHeight = 6;

        /// <summary>
        /// Tests the top edge, then the bottom edge, then the body, so an edge strip wins where it
        /// overlaps the body.
        /// </summary>
        protected override ThumbHit OnThumbBeginDrag(Point mousePos)
        {
            if (AxisScroll != Contour.AxisScroll.ZoomPan)
            {
                return ThumbHit.None;
            }
            Rect rect;
            if (GetTopThumbRect(out rect))
            {
                if (rect.Contains(mousePos))
                {
                    return ThumbHit.Top;
                }
            }
            if (GetBottomThumbRect(out rect))
            {
                if (rect.Contains(mousePos))
                {
                    return ThumbHit.Bottom;
                }
            }
            if (GetBodyThumbRect(out rect))
            {
                if (rect.Contains(mousePos))
                {
                    return ThumbHit.Body;
                }
            }
            return ThumbHit.None;
        }

        protected override bool OnThumbDrag(Point mousePos, ThumbData data)
        {
            if (AxisScroll != Contour.AxisScroll.ZoomPan)
            {
                return false;
            }
            if (data == null)
            {
                return false;
            }

            // The edges are kept at least 3 units apart.
            var minThumbWidth = hitBorderHeight / 2;
            switch (data.Hit)
            {
                case ThumbHit.Top:
                    {
                        // The pointer is clamped into the axis and kept 3 units above the bottom.
                        // With height 200 and Stop 0.5, a pointer at 99 becomes 97, giving a start
                        // of 0.485.
                        var top = mousePos.Y;
                        if (top < 0)
                        {
                            top = 0;
                        }
                        if (top > ActualHeight)
                        {
                            top = ActualHeight;
                        }
                        var bottom = ThumbRange.Stop * ActualHeight;
                        if (bottom - top < minThumbWidth)
                        {
                            top = bottom - minThumbWidth;
                        }
                        var start = Math.Min((float)(top / ActualHeight), ThumbRange.Stop);
                        ThumbRange = new RangeSingle(start, ThumbRange.Stop);

                        break;
                    }
                case ThumbHit.Bottom:
                    {
                        // The mirror case: the bottom is clamped and kept 3 units below the top,
                        // and the stop never falls below Start.
                        var bottom = mousePos.Y;
                        if (bottom < 0)
                        {
                            bottom = 0;
                        }
                        if (bottom > ActualHeight)
                        {
                            bottom = ActualHeight;
                        }
                        var top = ThumbRange.Start * ActualHeight;
                        if (bottom - top < minThumbWidth)
                        {
                            bottom = top + minThumbWidth;
                        }
                        var stop = Math.Max((float)(bottom / ActualHeight), ThumbRange.Start);
                        ThumbRange = new RangeSingle(ThumbRange.Start, stop);
 
                        break;
                    }
                case ThumbHit.Body:
                    {
                        // Moves the range captured when the drag began by the pointer delta,
                        // keeping its length and pushing it back inside 0..1. With a start of 0.2,
                        // a length of 0.3, a height of 200 and a delta of 180: the start becomes
                        // 1.1, then the stop is clamped to 1 and the start to 0.7.
                        var deltaMousePosY = mousePos.Y - data.MousePos.Y;
                        var pos0 = Math.Max(data.ThumbRange.Start * ActualHeight + deltaMousePosY, 0);
                        var start = (float)(pos0 / ActualHeight);
                        var stop = start + data.ThumbRange.Length;
                        if (stop > 1)
                        {
                            stop = 1;
                            start = stop - data.ThumbRange.Length;
                        }
                        if (start < 0)
                        {
                            start = 0;
                            stop = start + data.ThumbRange.Length;
                        }
                        ThumbRange = new RangeSingle(start, stop);
                        return true;
                    }
                default:
                    {
                        return false;
                    }
            }
            return true;
        }

        /// <summary>
        /// An empty range resets the axis to originalLimits. Otherwise the screen fractions, which
        /// run from 0 at the top, are flipped and swapped into normalized values with 0 at the
        /// bottom: 0.2..0.5 becomes 0.5..0.8.
        /// </summary>
        protected override void OnThumbRangeChanged(RangeSingle oldRange, RangeSingle newRange)
        {
            base.OnThumbRangeChanged(oldRange, newRange);
            var axisData = DataContext as AxisData;
            if (axisData == null)
            {
                return;
            }
            if (originalLimits == null)
            {
                return;
            }
            if (newRange.IsEmpty)
            {
                axisData.Limits = originalLimits;
            }
            else
            {
                var normalizedStart = 1 - newRange.Stop;
                var normalizedStop = 1 - newRange.Start;
                var normalizedValue = new[] { normalizedStart, normalizedStop};
                // The pair is handed to InverseNormalizedValues; only when it returns true are the
                // same array's entries used to set the new range.
                if (originalLimits.InverseNormalizedValues(normalizedValue))
                {
                    axisData.Limits = originalLimits.SetRange(normalizedValue[0], normalizedValue[1]);
                }
            }
        }

        /// <summary>
        /// A 6-unit strip around the thumb's top edge. For a thumb taller than 10 units it is
        /// centred on the edge (top 50 gives 47..53); for a smaller thumb it sits fully above the
        /// edge, so it does not cover the thumb.
        /// </summary>
        private bool GetTopThumbRect(out Rect rect)
        {
            rect = Rect.Empty;
            if (AxisScroll != Contour.AxisScroll.ZoomPan)
            {
                return false;
            }
            if (ThumbRange.IsEmpty || ThumbRange.IsEntity)
            {
                return false;
            }
            var zeroBorderHeight = hitBorderHeight / 2;
            var top = ThumbRange.Start * ActualHeight;
            var boottom = ThumbRange.Stop * ActualHeight;
            var thumbWidth = ThumbRange.Stop * ActualWidth;
            var hitBorder = Math.Abs(top - boottom) > 10 ? zeroBorderHeight : hitBorderHeight;
            rect = new Rect(0, top - hitBorder, thumbWidth, hitBorderHeight);
            return true;
        }

        /// <summary>
        /// The bottom strip is centred on the edge for a thumb taller than 10 units; otherwise it
        /// lies just inside, ending at the edge.
        /// </summary>
        private bool GetBottomThumbRect(out Rect rect)
        {
            rect = Rect.Empty;
            if (AxisScroll != Contour.AxisScroll.ZoomPan)
            {
                return false;
            }
            if (ThumbRange.IsEmpty || ThumbRange.IsEntity)
            {
                return false;
            }
            var zeroBorderHeight = hitBorderHeight / 2;
            var top = ThumbRange.Start * ActualHeight;
            var bottom = ThumbRange.Stop * ActualHeight;
            var thumbWidth = ThumbRange.Stop * ActualWidth;
            var hitBorder = Math.Abs(top - bottom) > 10 ? zeroBorderHeight : hitBorderHeight;
            rect = new Rect(0, bottom - hitBorder, thumbWidth, hitBorderHeight);
            return true;
        }

        /// <summary>
        /// The thumb is inset 3 units at each end so the body does not steal the edge strips; top
        /// 50 and bottom 100 give 53..97. A thumb of 6 units or less has no body. The width is one
        /// font column, matching the highlight drawn in OnRenderForeground.
        /// </summary>
        private bool GetBodyThumbRect(out Rect rect)
        {
            rect = Rect.Empty;
            if (AxisScroll != Contour.AxisScroll.ZoomPan)
            {
                return false;
            }
            if (ThumbRange.IsEmpty || ThumbRange.IsEntity)
            {
                return false;
            }
            var zeroBorderHeight = hitBorderHeight / 2;
            var top = ThumbRange.Start * ActualHeight;
            var bottom = ThumbRange.Stop * ActualHeight;
            top += zeroBorderHeight;
            bottom -= zeroBorderHeight;
            var height = bottom - top;
            if (height <= 0)
            {
                return false;
            }
            var fontHeight = FontFactory.GetTextHeight();
            var fontWidth = fontHeight;
            rect = new Rect(0, top, fontWidth, height);
            return true;
        }
        #endregion
    }
}
