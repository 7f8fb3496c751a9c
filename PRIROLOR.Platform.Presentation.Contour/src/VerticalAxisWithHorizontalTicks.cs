/*
 * A WPF vertical axis that draws horizontal tick marks, value labels and an optional hover band,
 * and works out its own width from how wide its labels measure. The background pass (RenderLines)
 * paints the fill, the axis line and the tick marks, and caches the pen the foreground pass
 * reuses. The foreground pass builds HorizontalFormattedTick lists, and
 * VerticalFormattedHorizontalTickCollection hides labels that collide by comparing their ranks
 * before drawing the rest. In the non-compressed layout, the start and stop of originalLimits go
 * in the left half of the width and the major ticks go in the right half. When the limits change,
 * the nearest MultiVerticalAxis ancestor is told.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using PRIROLOR.Platform.Presentation.Contour.PerceptionClasses;
// ReSharper disable RedundantStringFormatCall

namespace PRIROLOR.Platform.Presentation.Contour
{
    /// <summary>
    /// Represents a vertical axis with horizontal tickmarks.
    /// </summary>
    public class VerticalAxisWithHorizontalTicks : VerticalAxis 
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="VerticalAxisWithHorizontalTicks"/> class.
        /// </summary>
        public VerticalAxisWithHorizontalTicks()
        {
            // Each Y scale command gets its handler here, and CompositeCommands.CanExecuteAlways
            // is its can-execute callback.
            CommandBindings.Add(new CommandBinding(Commands.LinAxisY, LinAxisYCommandExecuted, CompositeCommands.CanExecuteAlways));
            CommandBindings.Add(new CommandBinding(Commands.LogAxisY, LogAxisYCommandExecuted, CompositeCommands.CanExecuteAlways));
            CommandBindings.Add(new CommandBinding(Commands.DecibelAxisY, DecibelAxisYCommandExecuted, CompositeCommands.CanExecuteAlways));
        }

        #region Overrides of FrameworkElement

        /// <summary>
        /// Suppresses the default context menu handling.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnContextMenuOpening(ContextMenuEventArgs e)
        {
        }

        #endregion

        /// <summary>
        /// The width must fit the axis line, the tick marks and either one label column
        /// (compressed) or two (start/stop plus main ticks). For example, with tick mark size t and
        /// a widest start/stop label of 30, the non-compressed result is 1 + t + 60 + 10.
        /// </summary>
        private double GetRequiredWidth()
        {
            int axisLine = IsAxisLineVisible ? 1 : 0;
            double capheight = FontFactory.GetTextHeight();

            double tickWidth = 20;//20= two times 10 for very big axis labels

            // For time axes, the width of the text "HH:mm:ss" stands in for the width of a tick
            // label.
            if(AxisLimits != null && AxisLimits.AxisType == AxisType.Time)
            {
                FormattedText ft = FontFactory.CreateFormattedText("HH:mm:ss", false, FontFactory.GetPreferredSize(), Foreground);
                tickWidth = ft.Width;
            }
            else
            {
                // The start and stop values are formatted with the same arguments, and the wider
                // of the two sets the column width.
                var maxValue  = (float)AxisLimits_StopValue;
                var ftMax = Axis.CreateFormattedText(maxValue, 2, false, FontFactory.GetPreferredSize(),Foreground);

                var minValue  = (float)AxisLimits_StartValue;
                var ftMin = Axis.CreateFormattedText(minValue, 2, false, FontFactory.GetPreferredSize(),Foreground);

                double maxValWidth = Math.Max(ftMin.Width, ftMax.Width);
                tickWidth = maxValWidth;
            }

            // Only the compressed formula adds the label width, because only that layout appends
            // Label to tick text. A null result counts as zero width.
            var labelFooter = FontFactory.CreateFormattedText(Label, IsSelected, Foreground);
            var labelWidth = labelFooter != null ? labelFooter.Width : 0;

            var requiredWidth = IsCompressedLayout ? axisLine + Axis.tickmarkSize + tickWidth + labelWidth : axisLine + Axis.tickmarkSize + (2 * tickWidth ) + 10;//10 is the gap needed so the start and stop labels are moved out of the inner area

            // A floor of 20 keeps the axis from collapsing when no text measures anything.
            return Math.Max(requiredWidth, 20);
        }

        /// <summary>
        /// The hover band covers only the axis line, the tick marks and one stop-value column, so
        /// it stays narrower than the two-column required width.
        /// </summary>
        private double GetHoverWidth()
        {
            int axisLine = IsAxisLineVisible ? 1 : 0;

            double capheight = FontFactory.GetTextHeight();

            var maxValue  = (float)AxisLimits_StopValue;
            var ftMax = Axis.CreateFormattedText(maxValue, 2, false, FontFactory.GetPreferredSize(),Foreground);
            double tickWidth = ftMax.Width;

            return axisLine + Axis.tickmarkSize + tickWidth;
        }

        /// <summary>
        /// When overridden in a derived class, is invoked whenever application code or internal processes (such as a rebuilding layout pass) call <see cref="M:System.Windows.Media.Visual.DrawingContext" />. In simplest terms, this means the method is called just before the contents is rendered
        /// inside a parent's <see cref="T:System.Windows.Media.DrawingContext" />.
        /// </summary>
        /// <param name="drawingContext">The drawing instructions for a specific element. This context is provided to the layout system.</param>
        protected override void OnRenderForeground(DrawingContext drawingContext)
        {
            double capHeight = FontFactory.GetTextHeight();
            // This one width is shared by every Render call below. The non-compressed layout
            // splits it into two equal halves.
            double requiredWidth = GetRequiredWidth();
            if(IsCompressedLayout)
            {
                // Compressed layout draws one pass across the whole width. GetFormattedTicks(true)
                // appends Label to the first and last major ticks.
                var allFormattedTicks = new LinkedList<HorizontalFormattedTick>();
                allFormattedTicks.AddLastRange(GetFormattedTicks(true));
                var allFormat = new VerticalFormattedHorizontalTickCollection(allFormattedTicks);

                // The using scope keeps the element clip active only while this collection
                // renders.
                using (new DrawingContextClipRegion(drawingContext, this))
                {
                    allFormat.Render(drawingContext, ActualHeight, requiredWidth, AxisAlingment, Axis.tickmarkSize, xOffset: 0);
                }
            }
            else
            {
                // Start and stop labels
                var startStopFormattedTicks = new LinkedList<HorizontalFormattedTick>();
                // These are the start and stop of originalLimits, which may differ from the
                // current AxisLimits. They are drawn in the left half (xOffset 0, width halved).
                startStopFormattedTicks.AddLastRange(GetFormattedTicksStartStop());
                if (!String.IsNullOrEmpty(Label))
                {                    
                    // The label is styled as held only when DataContext is an AxisData whose
                    // Limits origin is Hold.
                    var axisData = DataContext as AxisData;
                    bool isHold = axisData != null && axisData.Limits != null && axisData.Limits.Origin == AxisLimitOrigin.Hold;

                    var labelFooter = FontFactory.CreateFormattedText(Label, IsSelected, isHold, Foreground);
                    // The axis label goes at normalized position 0.5, the vertical middle, with
                    // rank 4. That is above every other rank built in this class, so only another
                    // rank-4 tick can hide it.
                    startStopFormattedTicks.AddLast(new HorizontalFormattedTick(labelFooter, 0.5f, 4));
                }
                var startStopFormat = new VerticalFormattedHorizontalTickCollection(startStopFormattedTicks);

                using (new DrawingContextClipRegion(drawingContext, this))
                {
                    startStopFormat.Render(drawingContext, ActualHeight, requiredWidth / 2.0, AxisAlingment, Axis.tickmarkSize, xOffset: 0);
                }

                // Main tick labels
                var allFormattedTicks = new LinkedList<HorizontalFormattedTick>();
                // GetFormattedTicks(false) does not append Label to the end major ticks, though
                // any start/stop fallback ticks it adds still carry Label.
                allFormattedTicks.AddLastRange(GetFormattedTicks(false));
                var allFormat = new VerticalFormattedHorizontalTickCollection(allFormattedTicks);

                using (new DrawingContextClipRegion(drawingContext, this))
                {
                    // Shifting by half the required width puts the main tick labels in the right
                    // half, next to the start/stop column.
                    allFormat.Render(drawingContext, ActualHeight, requiredWidth / 2.0, AxisAlingment, Axis.tickmarkSize, xOffset: requiredWidth / 2.0);
                }
            }


            // Draw selection rectangle
            if (!ThumbRange.IsEmpty)
            {
                // The hover band is drawn only for a non-empty, non-entity ThumbRange and only in
                // the non-compressed layout.
                if(!ThumbRange.IsEntity && !IsCompressedLayout)
                {
                    // Start and Stop are fractions of the height. For example, 0.25 and 0.5 on a
                    // height of 200 give a band from y=50 with a height of 50.
                    double start = ThumbRange.Start * ActualHeight;
                    double stop = ThumbRange.Stop * ActualHeight;
                    double width = GetHoverWidth();

                    Brush hoverBrush = new SolidColorBrush(HoverColor);
                    Rect r = new Rect(0, start, width, stop - start);

                    // Opacity is pushed only around the fill and popped before the edge lines, so
                    // the top and bottom edges draw at full opacity.
                    drawingContext.PushOpacity(ThumbOpasity);
                    drawingContext.DrawRectangle(hoverBrush, null, r);
                    drawingContext.Pop();

                    // This reuses the pen that RenderLines creates on first use.
                    DrawingContextGuided.DrawHorizontalLine(drawingContext, linePen, r.Left, r.Right, r.Top);
                    DrawingContextGuided.DrawHorizontalLine(drawingContext, linePen, r.Left, r.Right, r.Bottom);
                }
            }
        }

        /// <summary>
        /// When overridden in a derived class, is invoked whenever application code or internal processes (such as a rebuilding layout pass) call <see cref="M:System.Windows.Media.Visual.DrawingContext" />. In simplest terms, this means the method is called just before the contents is rendered
        /// inside a parent's <see cref="T:System.Windows.Media.DrawingContext" />.
        /// </summary>
        /// <param name="drawingContext">The drawing instructions for a specific element. This context is provided to the layout system.</param>
        protected override void OnRenderBackground(DrawingContext drawingContext)
        {
            // All background drawing (fill, image, axis line, tick marks) happens in RenderLines.
            RenderLines(drawingContext);
        }

        private void RenderLines(DrawingContext drawingContext)
        {
            // Calcualte dimensions: no compressed layout impossible
            double width = GetRequiredWidth() + 5;
            // The 5 added to the required width widens the painted fill and the tick area. The
            // same value is assigned to Width just below.
            var size = new Size(width, RenderSize.Height);

            Width = width;

            if (Background != null)
            {
                drawingContext.DrawRectangle(Background, null, new Rect(size));
            }

            if (BackgroundImage != null)
            {
                drawingContext.DrawImage(BackgroundImage, new Rect(size));
            }

            // The tick area is inset 6 units at the top and bottom. With ActualHeight 12 or less
            // its height is 0, and the method returns after painting only the background.
            Rect rect = new Rect(0.0, 6, width, ActualHeight>12? ActualHeight-12:0);
            if(rect.Height<1)
            {
                return;
            }

            if (linePen == null)
            {
                // The pen is built on first use and kept in the field for later renders and for
                // the hover band edges.
                linePen = new Pen(new SolidColorBrush(LineColor), 1.0);
            }

            // This is the size of one device pixel in WPF units, so tick lengths and the bottom
            // offset follow the display scaling.
            Size tickSize = Screen.GetWPFSize(pixelWidth:1, pixelHeight: 1, visual: this);

            // For right alignment, the axis line sits one pixel in from the right edge and the
            // ticks run leftward from rightEdge for tickmarkSize pixels.
            var leftEdge = rect.Right - tickSize.Width;
            var rightEdge = rect.Right - 1;
            var rightTicks = rightEdge - (Axis.tickmarkSize * tickSize.Width);

            if(AxisAlingment == VerticalAxisAlingment.Left)
            {
                // For left alignment everything mirrors: the axis line is at the left edge, and
                // the ticks start one unit in and run rightward.
                leftEdge = rect.Left;
                rightTicks = rect.Left + 1;
                rightEdge = rightTicks + (Axis.tickmarkSize * tickSize.Width);
            }

            if (IsAxisLineVisible)
            {
                DrawingContextGuided.DrawVerticalLine(drawingContext, linePen, leftEdge, rect.Top, rect.Bottom);
            }
            // The top tick is always drawn. The bottom one is drawn one unit above rect.Bottom,
            // and only when IsBottomTickVisible is set.
            DrawingContextGuided.DrawHorizontalLine(drawingContext, linePen, rightTicks, rightEdge, rect.Top);
            if (IsBottomTickVisible)
            {
                DrawingContextGuided.DrawHorizontalLine(drawingContext, linePen, rightTicks, rightEdge, rect.Bottom - 1);
            }

            float[] ticks = GetNormalizedTicks();
            for (int i = 0; i < ticks.Length; i++)
            {
                // A tick at normalized 0 would repeat the bottom tick, so it is skipped when
                // bottom ticks are hidden.
                if (IsBottomTickVisible || ticks[i] != 0)
                {
                    // Normalized ticks grow upward while screen y grows downward, hence 1 - tick.
                    // For example, with rect top 6, height 188 and pixel height 1, tick 0.25 gives
                    // 0.75 * 187 + 6 = 146.25.
                    double o = Normalize.Validate(1 - ticks[i]);
                    double p = (o * (rect.Height - tickSize.Height)) + rect.Top;
                    DrawingContextGuided.DrawHorizontalLine(drawingContext, linePen, rightTicks, rightEdge, p);
                }
            }
        }

        /// <summary>
        /// When overridden in a derived class, measures the size in layout required for child elements and determines a size for the <see cref="T:System.Windows.FrameworkElement" />-derived class.
        /// </summary>
        /// <param name="constraint">The available size that parent elements can give to child elements.</param>
        /// <returns>
        /// The size that this object determines it needs during layout, based on its calculations of child object allotted sizes.
        /// </returns>
        protected override Size MeasureOverride(Size constraint)
        {
            // Calcualte dimensions: no compressed layout impossible
            int tickSizeIfAny = IsAxisLineVisible ? 1 : 0;
            // The desired width comes from the label and tick measurements. The height is taken
            // from the constraint.
            double textHeight = FontFactory.GetTextHeight();
            double w = GetRequiredWidth();
            var size = constraint;

            size.Width = w;
            // A height below 1 or an infinite height (unbounded measure) is reported as 0.
            if (size.Height < 1)
            {
                size.Height = 0;
            }
            if (double.IsInfinity(size.Height))
            {
                size.Height = 0;
            }

            // With no limits and no label there is nothing to draw, so the axis asks for zero
            // width.
            if (AxisLimits == null && string.IsNullOrEmpty(Label))
                size.Width = 0;

            int visualChildrenCount = this.VisualChildrenCount;
            if (visualChildrenCount > 0)
            {
                // Only the first visual child is measured, against the full constraint. Its
                // desired size does not change the returned size.
                var an = (UIElement)GetVisualChild(0);
                if (an != null)
                {
                    an.Measure(constraint);
                }
            }
            return size;
        }

        /// <summary>
        /// Called when [axis limits changed].
        /// </summary>
        /// <param name="oldLimits">The old limits.</param>
        /// <param name="newLimits">The new limits.</param>
        protected override void OnAxisLimitsChanged(AxisLimits oldLimits, AxisLimits newLimits)
        {
            // The base handling runs first, then the enclosing MultiVerticalAxis, if any, is told
            // that this axis changed.
            base.OnAxisLimitsChanged(oldLimits, newLimits);
            var multiAxis = VisualFinder.FindFirstVisualParentOfType<MultiVerticalAxis>(this);
            if (multiAxis != null)
            {
                multiAxis.OnInternalAxisLimitsChanged(this);
            }
        }

        /// <summary>
        ///   Gets the rotation start angle.
        /// </summary>
        protected override double RotationStartAngle { get { return 0; } }

        /// <summary>
        /// Major ticks are sorted ascending and ranked 2 at both ends, 1 at the middle index when
        /// there are more than two, and 0 otherwise. For example, five ticks give ranks 2,0,1,0,2,
        /// and a single tick gets rank 2.
        /// </summary>
        private IEnumerable<HorizontalFormattedTick> GetFormattedTicks(bool addLabel)
        {
            if (AxisLimits == null)
                return new HorizontalFormattedTick[0];

            float[] ticks = AxisLimits.GetTickmarks(majorOnly: true);
            if(ticks==null)
            {
                return new HorizontalFormattedTick[0];
            }
            
            ticks = ticks.OrderBy(x=>x).ToArray();

            var result = new LinkedList<HorizontalFormattedTick>();
            for (int i = 0; i < ticks.Length; i++)
            {
                int rank = 0;
                if (i == 0 || i == ticks.Length-1) rank = 2;
                if (ticks.Length > 2 && i == ticks.Length / 2) rank = 1;

                string appendLabel = addLabel && (i == 0 || i == ticks.Length - 1) ? Label : "";
                
                string formattedTick = "";
                // Per-division limits are formatted by HorizontalPerDivAxis.FormatSeconds, which
                // receives the label. Other limits format the value and concatenate the label.
                if (AxisLimits is PerDivAxisLimits)
                {
                    formattedTick = HorizontalPerDivAxis.FormatSeconds(ticks[i], appendLabel);
                }
                else
                {
                    formattedTick = AxisLimits.GetFormattedTick(ticks[i]) + appendLabel;
                }
                
                FormattedText ft = FontFactory.CreateFormattedText(formattedTick, false, Foreground);

                float normValue;
                // A tick whose normalized position cannot be computed gets no label.
                if(TryGetNormalizedTickValue(ticks[i], out normValue))
                {
                    result.AddLast(new HorizontalFormattedTick(ft, normValue, rank));
                }
            }

            // When no tick sits exactly at normalized 0 or 1, a rank-3 end label is added there.
            // Rank 3 outranks the rank-2 end ticks. These fallback labels always include Label,
            // whatever addLabel is.
            if (result.FirstOrDefault(x => x.NormalizedPosition == 0) == null)
            {
                FormattedText ft = FontFactory.CreateFormattedText(AxisLimits.GetFormattedTick(AxisLimits_StartValue)+Label, false, Foreground);
                result.AddLast(new HorizontalFormattedTick(ft, pos: 0, rank: 3)); 
            }
            if (result.FirstOrDefault(x => x.NormalizedPosition == 1) == null)
            {
                string formattedTick = "";
                if (AxisLimits is PerDivAxisLimits)
                {
                    formattedTick = HorizontalPerDivAxis.FormatSeconds(AxisLimits_StopValue, Label);
                }
                else
                {
                    formattedTick = AxisLimits.GetFormattedTick(AxisLimits_StopValue) + Label;
                }
                FormattedText ft = FontFactory.CreateFormattedText(formattedTick, false, Foreground);
                result.AddLast(new HorizontalFormattedTick(ft, pos: 1, rank: 3));
            }
            return result;
        }
        private IEnumerable<HorizontalFormattedTick> GetFormattedTicksStartStop()
        {
            // Without originalLimits, or when normalization fails, there is no start/stop column.
            if (originalLimits==null)
                return Enumerable.Empty<HorizontalFormattedTick>();

            var pos = new[] { originalLimits.StartValue, originalLimits.StopValue };
            // The array is read back after the call as normalized positions. An entry that comes
            // back NaN gets no label.
            if (!originalLimits.NormalizeValues(pos, true))
                return Enumerable.Empty<HorizontalFormattedTick>();

            var result = new LinkedList<HorizontalFormattedTick>();
            if (!float.IsNaN(pos[0]))
            {
                FormattedText ft = FontFactory.CreateFormattedText(originalLimits.GetFormattedTick(originalLimits.StartValue), false, Foreground);
                result.AddLast(new HorizontalFormattedTick(ft, pos[0], 1));
            }
            if (!float.IsNaN(pos[1]))
            {
                FormattedText ft = FontFactory.CreateFormattedText(originalLimits.GetFormattedTick(originalLimits.StopValue), false, Foreground);
                result.AddLast(new HorizontalFormattedTick(ft, pos[1], 1));
            }
            return result;
        }

        /// <summary>
        /// pos is normalized with 0 at the bottom and 1 at the top. Vertical placement maps it with
        /// (1 - pos) * availableHeight.
        /// </summary>
        private sealed class HorizontalFormattedTick : FormattedTick
        {
            public HorizontalFormattedTick(FormattedText text, float pos, int rank)
                : base(text, pos, rank)
            {
            }

            /// <summary>
            /// The text is centered on the tick, then clamped inside [0, availableHeight]. For
            /// example, with height 100 and text height 14, pos 1 gives top -7, clamped to 0, and
            /// pos 0 gives 93, clamped to 86.
            /// </summary>
            public double GetTop(double availableHeight)
            {
                if (float.IsNaN(pos)) return 0;

                double n = (1 - pos) * availableHeight;
                double top = n - Height / 2;
                if (top < 0)
                    top = 0;
                double height = Height;
                if (top + height > availableHeight)
                    top = availableHeight - height;

                return top;
            }

            /// <summary>
            /// This mirrors GetTop for the lower edge: the bottom is clamped to at most
            /// availableHeight and at least the text height.
            /// </summary>
            public double GetBottom(double availableHeight)
            {
                if (float.IsNaN(pos)) return Width;

                double n = (1 - pos) * availableHeight;
                double bottom = n + Height / 2;
                if (bottom > availableHeight)
                    bottom = availableHeight;
                double height = Height;
                if (bottom - height < 0)
                    bottom = height;

                return bottom;
            }

            /// <summary>
            /// The center is not clamped, so a label at pos 0 or 1 is drawn from the exact edge
            /// value. MakeRoom compares these centers.
            /// </summary>
            public double GetCenter(double availableHeight)
            {
                if (float.IsNaN(pos)) return Height/2;

                return (1 - pos) * availableHeight;
            }

            public Rect GetRect(double availableWidth, double availableHeight)
            {
                return new Rect(GetLeft(availableWidth), GetTop(availableHeight), Width, Height);
            }

            /// <summary>
            /// The text is right-aligned with a 2-unit margin whatever pos is, and the left edge is
            /// never below 0. For example, width 40 and text 30 give left 8.
            /// </summary>
            public double GetLeft(double availableWidth)
            {
                if (float.IsNaN(pos)) return 0;

                double n = pos * availableWidth;
                double left = availableWidth - Width - 2;
                if (left < 0)
                    left = 0;
                double width = Width;
                if (left + width > availableWidth)
                    left = availableWidth - width;

                return left;
            }

            /// <summary>
            /// The text is centered on pos * availableWidth, then clamped to lie within [width of
            /// text, availableWidth].
            /// </summary>
            public double GetRight(double availableWidth)
            {
                if (float.IsNaN(pos)) return Width;

                double n = pos * availableWidth;
                double right = n + Width / 2;
                if (right > availableWidth)
                    right = availableWidth;
                double width = Width;
                if (right - width < 0)
                    right = width;

                return right;
            }

        }

        private sealed class VerticalFormattedHorizontalTickCollection : FormattedTickCollection<HorizontalFormattedTick>
        {
            public VerticalFormattedHorizontalTickCollection(IEnumerable<HorizontalFormattedTick> items)
                : base(items)
            {
            }

            /// <summary>
            /// Only tick1 is ever hidden, and only when it comes within 2 units of tick2 and tick2
            /// has enough rank. The upper tick needs strictly lower rank, the lower one lower or
            /// equal rank. Of two equal-rank colliding labels, the lower one on screen disappears.
            /// </summary>
            private static void MakeRoom(HorizontalFormattedTick tick1, HorizontalFormattedTick tick2, double availableHeight)
            {
                const int tickDist = 2;

                if (tick1 == tick2) return;
                // A hidden tick neither collides nor hides others, so the result depends on the
                // order in which pairs are visited.
                if (!tick1.IsVisible) return;
                if (!tick2.IsVisible) return;

                if (tick1.GetCenter(availableHeight) < tick2.GetCenter(availableHeight))
                {
                    if ((tick1.GetBottom(availableHeight) +  (double)tickDist) > tick2.GetTop(availableHeight) && tick2.Rank > tick1.Rank)
                    {
                        tick1.IsVisible = false;
                    }
                }
                else
                {
                    // use greater than or equal here to hide labels in case they would collide
                    // which can happen if all rank values are set to 0
                    if ((tick1.GetTop(availableHeight) -  (double)tickDist) < tick2.GetBottom(availableHeight) && tick2.Rank >= tick1.Rank)
                    {
                        tick1.IsVisible = false;
                    }
                }
            }

            /// <summary>
            /// Every ordered pair is compared, which is quadratic in the tick count. Visibility
            /// changed early in the loop affects later comparisons.
            /// </summary>
            public static void Arrange(IEnumerable<HorizontalFormattedTick> ticks, double availableHeight)
            {
                if (ticks == null) return;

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

            public void Render(DrawingContext drawingContext, double availableHeight, double availableWidth, VerticalAxisAlingment alignment, double tickMarkWidth, double xOffset)
            {
                // Collisions are tested against the full availableHeight, while text is placed by
                // centers computed over availableHeight minus 18.
                Arrange(availableHeight);

                HorizontalFormattedTick tick = null;

                double correction = 0;
                for (int i = 0; i < Count; i++)
                {
                    tick = this[i];

                    if (!tick.IsVisible)
                        continue;

                    correction = 0;
                    // Ticks are taken in collection order, not by position. Those past the middle
                    // index are raised 3 units. For example, with Count 5, indices 0 to 2 get 0
                    // and indices 3 and 4 get -3.
                    if (i<Count/2)
                    {
                        correction = 0;
                    }
                    if (i > Count / 2)
                    {
                        correction = -3;
                    }

                    // x is the right-aligned left edge plus the column offset, and y is the tick's
                    // center in the height reduced by 18 plus the correction.
                    DrawingContextHelper.DrawText(drawingContext, tick.Text,
                        xOffset +tick.GetLeft(availableWidth),
                                                                            tick.GetCenter(availableHeight - 18) + correction, 0);
                }
            }

        }


    }
}
