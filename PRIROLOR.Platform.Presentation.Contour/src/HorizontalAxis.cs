/*
 * Draws a horizontal chart axis in WPF and handles the mouse and commands that change its scale or
 * zoom. The background pass draws the axis line and tick marks. The foreground pass turns
 * AxisLimits tickmarks into positions from 0 to 1, wraps them as HorizontalFormattedTick labels,
 * hides labels that overlap a higher-ranked neighbour, and draws the rest. Context-menu commands
 * replace the parent graph's horizontal limits with linear, logarithmic or octave scaling.
 * Dragging the thumb edits ThumbRange as fractions of the width. OnThumbRangeChanged maps that
 * range back through originalLimits and writes the zoomed limits to the AxisData DataContext.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Automation.Peers;
using System.Windows.Media.TextFormatting;

namespace PRIROLOR.Platform.Presentation.Contour
{
  public class HorizontalAxis : Axis
  {
    /// <summary>
    /// Controls whether the tick at the left edge is drawn; registered with a default of true.
    /// </summary>
    public static DependencyProperty IsLeftTickVisibleProperty;

    /// <summary>
    /// Width of each thumb drag handle, in device-independent units; also the outward shift of the
    /// left handle when the thumb is narrow.
    /// </summary>
    private const double hitBorderWidth = 6;

    static HorizontalAxis()
    {
      IsLeftTickVisibleProperty = DependencyProperty.Register("IsLeftTickVisible", typeof(bool),
          typeof(HorizontalAxis), new PropertyMetadata(true));

      // Makes the theme look up a style keyed by HorizontalAxis rather than by the base Axis type.
      DefaultStyleKeyProperty.OverrideMetadata(typeof(HorizontalAxis),
          new FrameworkPropertyMetadata(typeof(HorizontalAxis)));
    }

    public HorizontalAxis()
    {
      CommandBindings.Add(new CommandBinding(Commands.LinAxisX, LinAxisXCommandExecuted,
          CompositeCommands.CanExecuteAlways));
      CommandBindings.Add(new CommandBinding(Commands.LogAxisX, LogAxisXCommandExecuted,
          CompositeCommands.CanExecuteAlways));
      CommandBindings.Add(new CommandBinding(Commands.OctAxisX, OctaveAxisXCommandExecuted,
          CompositeCommands.CanExecuteAlways));
      CommandBindings.Add(new CommandBinding(Commands.ToggleReverseAxisX, ToggleReverseAxisXCommandExecuted,
          CompositeCommands.CanExecuteAlways));

      // New axes start in zoom/pan mode, so the thumb handles are active and the scroll-area
      // rectangles are not.
      AxisScroll = AxisScroll.ZoomPan;
    }

    protected override AutomationPeer OnCreateAutomationPeer()
    {
      return new HorizontalAxisAutomationPeer(this);
    }

    /// <summary>
    /// The returned count covers the items this axis adds even when dryRun is true and nothing is
    /// added: 3 when trace is enabled, plus 1 when verbose trace is enabled. It must stay in step
    /// with the items actually added below.
    /// </summary>
    protected override int OnMergeMenu(ContextMenu contextMenu, bool dryRun)
    {
      int count = base.OnMergeMenu(contextMenu, dryRun);

      if (!dryRun)
      {
        if (DebugSettings.IsTraceEnabled)
        {
          // The last argument checks the item whose limits type matches the current AxisLimits.
          contextMenu.Items.Add(ContextMenuBuilder.CreateMenuItem
          ("Lin X-axis", Commands.LinAxisX, null, this, true,
              AxisLimits is LinearAxisLimits));
          contextMenu.Items.Add(ContextMenuBuilder.CreateMenuItem
          ("Log X-axis", Commands.LogAxisX, null, this, true,
              AxisLimits is LogarithmicAxisLimits));
          contextMenu.Items.Add(ContextMenuBuilder.CreateMenuItem
          ("Oct X-axis", Commands.OctAxisX, null, this, true,
              AxisLimits is OctaveAxisLimits));
        }

        if (DebugSettings.IsVerboseTraceEnabledCached)
        {
          contextMenu.Items.Add(ContextMenuBuilder.CreateMenuItem
          ("Reverse X-axis", Commands.ToggleReverseAxisX, null, this, true,
              AxisDir == HorizontalAxisDir.RightToLeft));
        }
      }

      if (DebugSettings.IsTraceEnabled)
      {
        count += 3;
      }

      if (DebugSettings.IsVerboseTraceEnabledCached)
      {
        count++;
      }

      return count;
    }

    private HorizontalAxisDir axisDir;
    public HorizontalAxisDir AxisDir
    {
      get
      {
        return axisDir;
      }
      set
      {
        // Only a real change triggers a redraw, so setting the same direction again costs nothing.
        if (axisDir == value)
        {
          return;
        }

        axisDir = value;
        InvalidateVisual();
      }
    }

    protected float AxisLimits_StartValue
    {
      get
      {
        // NaN lets callers treat "no limits yet" like any other invalid value instead of testing
        // for null.
        if (AxisLimits == null)
        {
          return float.NaN;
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
          return float.NaN;
        }
        return AxisLimits.StopValue;
      }
    }

    public bool IsLeftTickVisible
    {
      get
      {
        return (bool)GetValue(IsLeftTickVisibleProperty);
      }
      set
      {
        SetValue(IsLeftTickVisibleProperty, value);
      }
    }

    #region Commands

    private void LinAxisXCommandExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      // Only the binding on this instance acts; otherwise the event is left unhandled.
      if (sender != this)
        return;

      // The scale belongs to the enclosing CompositeGraph's data, not to this axis, so the axis
      // climbs the visual tree to reach it.
      CompositeGraph cg = VisualFinder.FindFirstVisualParentOfType<CompositeGraph>(this);
      CompositeGraphData cgd = cg?.DataContext as CompositeGraphData;
      if (cgd == null)
        return;

      // Linear scaling is rebuilt from the graph data itself, so it works even when no limits
      // exist yet.
      cgd.HorizontalAxisLimits = new LinearAxisLimits().AutoScale(cgd.Data, false);
      e.Handled = true;
    }

    private void LogAxisXCommandExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      if (sender != this)
        return;

      CompositeGraph cg = VisualFinder.FindFirstVisualParentOfType<CompositeGraph>(this);
      CompositeGraphData cgd = cg?.DataContext as CompositeGraphData;
      if (cgd == null)
        return;

      // The logarithmic scale is derived from the current limits, so nothing happens without them.
      if (cgd.HorizontalAxisLimits == null)
        return;

      float decadeCount;
      // When NiceDecades cannot find a decade count for the current start and stop, 4 decades is
      // used. The new logarithmic limits keep the old stop value as their anchor.
      if (!LogarithmicAxisLimits.NiceDecades(cgd.HorizontalAxisLimits.StartValue, cgd.HorizontalAxisLimits.StopValue, out decadeCount))
        decadeCount = 4.0f;
      cgd.HorizontalAxisLimits = new LogarithmicAxisLimits(cgd.HorizontalAxisLimits.StopValue, decadeCount);
      e.Handled = true;
    }

    private void OctaveAxisXCommandExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      if (sender != this)
        return;

      CompositeGraph cg = VisualFinder.FindFirstVisualParentOfType<CompositeGraph>(this);
      CompositeGraphData cgd = cg?.DataContext as CompositeGraphData;
      if (cgd == null)
        return;

      // Octave scaling ignores the current limits and uses the default OctaveAxisLimits.
      cgd.HorizontalAxisLimits = new OctaveAxisLimits();
      e.Handled = true;
    }

    private void ToggleReverseAxisXCommandExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      if (sender != this)
        return;

      // The AxisDir setter redraws the axis, so the toggle needs no explicit invalidation.
      AxisDir = AxisDir.Reverse();
      e.Handled = true;
    }

    #endregion

    #region Rendering
         
    /// <summary>
    /// A tick label placed by a normalized position pos, where 0 is the left edge and 1 the right
    /// edge of the available width.
    /// </summary>
    protected sealed class HorizontalFormattedTick : FormattedTick
    {
      public HorizontalFormattedTick(FormattedText text, float pos, int rank)
          : base(text, pos, rank)
      {
      }

      /// <summary>
      /// The label is centred on its position and then clamped into the width. Example with Width
      /// 40 and availableWidth 400: pos 0 gives left −20, clamped to 0; pos 1 gives left 380, and
      /// 380 + 40 &gt; 400 moves it to 360. The right clamp runs last, so a label wider than the
      /// space ends with a negative left. A NaN position puts the label flush left.
      /// </summary>
      public double GetLeft(double availableWidth)
      {
        if (float.IsNaN(pos))
          return 0.0;
        double center = pos * availableWidth;
        double left = center - Width / 2;
        if (left < 0.0)
        {
          left = 0.0;
        }
        double width = Width;
        if (left + width > availableWidth)
        {
          left = availableWidth - width;
        }
        return left;
      }

      /// <summary>
      /// Mirrors GetLeft, clamping the centred right edge into the available width; a NaN position
      /// yields Width, matching GetLeft's flush-left placement.
      /// </summary>
      public double GetRight(double availableWidth)
      {
        if (float.IsNaN(pos))
          return Width;
        double center = pos * availableWidth;
        double right = center + Width / 2;
        if (right > availableWidth)
        {
          right = availableWidth;
        }
        double width = Width;
        if (right - width < 0.0)
        {
          right = width;
        }
        return right;
      }

      /// <summary>
      /// Unlike GetLeft and GetRight, this is not clamped; MakeRoom uses it only to decide which of
      /// two labels is on the left.
      /// </summary>
      public double GetCenter(double availableWidth)
      {
        if (float.IsNaN(pos))
          return Width / 2;
        return pos * availableWidth;
      }

      public Rect GetRect(double availableWidth)
      {
        // The rectangle is relative to the row, so its top is 0.
        return new Rect(GetLeft(availableWidth), 0, Width, Height);
      }
    }

    protected sealed class HorizontalFormattedTickCollection : FormattedTickCollection<HorizontalFormattedTick>
    {
      public HorizontalFormattedTickCollection(IEnumerable<HorizontalFormattedTick> items)
          : base(items)
      {
      }

      /// <summary>
      /// Hides tick1 when it is within 2 units of overlapping tick2 and tick2 should win. If tick1
      /// is to the left, tick2 must have a strictly higher rank. If tick1 is to the right or at the
      /// same centre, an equal rank is enough. So between two equal-rank labels, the left one
      /// survives. Already-hidden ticks take part in no comparison.
      /// </summary>
      private static void MakeRoom(HorizontalFormattedTick tick1, HorizontalFormattedTick tick2, double availableWidth)
      {
        const double space = 2.0;

        if (tick1 == tick2)
          return;
        if (!tick1.IsVisible)
          return;
        if (!tick2.IsVisible)
          return;

        if (tick1.GetCenter(availableWidth) < tick2.GetCenter(availableWidth))
        {
          if (tick1.GetRight(availableWidth) + space > tick2.GetLeft(availableWidth) &&
              tick2.Rank > tick1.Rank)
          {
            tick1.IsVisible = false;
          }
          return;
        }

        if (tick1.GetLeft(availableWidth) - space < tick2.GetRight(availableWidth) &&
            tick2.Rank >= tick1.Rank)
        {
          tick1.IsVisible = false;
        }
        return;
      }

      /// <summary>
      /// Compares every ordered pair, so the work grows with the square of the tick count.
      /// Visibility changes as the loop runs, so the iteration order of the collection decides
      /// which of several overlapping labels survive.
      /// </summary>
      private void Arrange(double availableWidth)
      {
        foreach (HorizontalFormattedTick tick1 in this)
        {
          foreach (HorizontalFormattedTick tick2 in this)
          {
            MakeRoom(tick1, tick2, availableWidth);
          }
        }
      }

      /// <summary>
      /// Arrange runs on every render, so visibility always matches the width being drawn.
      /// </summary>
      public void Render(DrawingContext drawingContext, double availableWidth, double yPos)
      {
        Arrange(availableWidth);
        foreach (HorizontalFormattedTick tick in this)
        {
          if (!tick.IsVisible)
            continue;
          DrawingContextHelper.DrawText(drawingContext, tick.Text, tick.GetLeft(availableWidth), yPos);
        }
      }
    }

    protected IEnumerable<HorizontalFormattedTick> GetFormattedTicksStartStop()
    {
      // originalLimits holds the unzoomed limits, so this row always shows the full start and stop
      // values even while zoomed.
      if (originalLimits == null)
        return Enumerable.Empty<HorizontalFormattedTick>();

      float[] values = new float[] { originalLimits.StartValue, originalLimits.StopValue };
      // Text comes from the raw start and stop values; placement uses their normalized positions.
      // A value that normalizes to NaN gets no label.
      if (!originalLimits.NormalizeValues(values, true))
        return Enumerable.Empty<HorizontalFormattedTick>();

      var ticks = new LinkedList<HorizontalFormattedTick>();


      if (!float.IsNaN(values[0]))
      {
        FormattedText ft0 = FontFactory.CreateFormattedText(originalLimits.GetFormattedTick(
             originalLimits.StartValue), false, Foreground);
        // Both end labels get rank 1, below the axis title's rank 3, so the title wins any overlap
        // with them.
        ticks.AddLast(new HorizontalFormattedTick(ft0, values[0], 1));
      }
      if (!float.IsNaN(values[1]))
      {
        FormattedText ft1 = FontFactory.CreateFormattedText(originalLimits.GetFormattedTick(
             originalLimits.StopValue), false, Foreground);
        ticks.AddLast(new HorizontalFormattedTick(ft1, values[1], 1));
      }
      return ticks;
    }

    protected virtual IEnumerable<HorizontalFormattedTick> GetFormattedTicks()
    {
      AxisData axisData = DataContext as AxisData;
      if (axisData == null)
        return new HorizontalFormattedTick[0];

      if (AxisLimits == null)
        return new HorizontalFormattedTick[0];

      float[] values = AxisLimits.GetTickmarks(true);
      if (values == null)
        return new HorizontalFormattedTick[0];

      var ticks = new LinkedList<HorizontalFormattedTick>();
      for (int i = 0; i < values.Length; i++)
      {
        // Ends get rank 2 and the middle index (Length / 2, only when there are more than two
        // ticks) gets rank 1. All others get 0, so inner labels give way first when crowded.
        // Example with 5 ticks: ranks 2, 0, 1, 0, 2.
        int rank = 0;
        if (i == 0 || i == values.Length - 1)
        {
          rank = 2;
        }
        if (values.Length > 2 && i == values.Length / 2)
        {
          rank = 1;
        }

        string label = string.Empty;

        // The validated axis label is appended as a suffix to every tick label, or only to the
        // first and last when LabelOnAllTicks is false.
        if (AxisLimits.LabelOnAllTicks)
        {
          label = axisData.ValidatedLabel;
        }
        else
        {
          label = (i == 0 || i == values.Length - 1) ? axisData.ValidatedLabel : "";
        }

        FormattedText ft = FontFactory.CreateFormattedText(AxisLimits.GetFormattedTick(
             values[i]) + label, false, Foreground);

        float[] normalizedValues = new float[] { values[i] };

        // Each value is normalized alone; a value that fails or maps to NaN is dropped rather than
        // drawn at a wrong spot.
        if (AxisLimits.NormalizeValues(normalizedValues, true) && !float.IsNaN(normalizedValues[0]))
        {
          ticks.AddLast(new HorizontalFormattedTick(ft, normalizedValues[0], rank));
        }
      }

      if (AxisDir != HorizontalAxisDir.RightToLeft)
      {
        return ticks;
      }

      // Only the enumeration order is reversed; positions still come from NormalizeValues. The
      // order matters because Arrange resolves overlaps in collection order.
      return ticks.Reverse();
    }

    protected override void OnRender(DrawingContext drawingContext)
    {
      base.OnRender(drawingContext);
    }

    protected override void OnRenderBackground(DrawingContext drawingContext)
    {
      base.OnRenderBackground(drawingContext);
      Rect bounds = new Rect(0, 0, ActualWidth, ActualHeight);

      // The pen is created once and reused; OnRenderForeground also draws with it for the thumb
      // borders.
      if (linePen == null) linePen = new Pen(new SolidColorBrush(LineColor), 1);
      // The size of one device pixel in WPF units lets tick lengths and offsets follow the display
      // scaling.
      Size wpfSize = Screen.GetWPFSize(1, 1, this);
      double halfPixelWidth = wpfSize.Width / 2;
      double top = bounds.Top;
      double start = top + 1;
      double end = start + Axis.tickmarkSize * wpfSize.Height;

      if (IsAxisLineVisible)
      {
        DrawingContextGuided.DrawHorizontalLine(drawingContext, linePen, bounds.Left, bounds.Right, top);
      }
      // The right end tick is always drawn one unit inside the right bound; the left one depends
      // on IsLeftTickVisible.
      DrawingContextGuided.DrawVerticalLine(drawingContext, linePen, bounds.Right - 1, start, end);
      if (IsLeftTickVisible)
      {
        DrawingContextGuided.DrawVerticalLine(drawingContext, linePen, bounds.Left, start, end);
      }

      float[] tickmarks = GetNormalizedTickmarks(true);
      if (tickmarks != null)
      {
        foreach (float tickmark in tickmarks)
        {
          // Positions 0 and 1 are skipped because the edge ticks above already cover them.
          if (float.IsNaN(tickmark) || 
            tickmark == 0 || 
            tickmark == 1)
            continue;
          // Positions scale across the width minus two device pixels. Example at one WPF unit per
          // pixel with width 402: position 0.5 lands at x = 200.
          double x = tickmark * (bounds.Width - 2 * wpfSize.Width);
          DrawingContextGuided.DrawVerticalLine(drawingContext, linePen, x, start, end);
        }
      }
    }

    protected override void OnRenderForeground(DrawingContext drawingContext)
    {
      base.OnRenderForeground(drawingContext);

      // Rows stack from the top: an optional 1-unit axis line, the tickmark band, the tick value
      // row at y, and in the full layout a second row at textTop for the start and stop values and
      // the title.
      double top = IsAxisLineVisible ? 1 : 0; 
      double textHeight = FontFactory.GetTextHeight();
      double tickMarkRowHeight = textHeight;
      double y = top + tickmarkSize;
      double textTop = IsCompressedLayout ? y : y + tickMarkRowHeight;

      FormattedText ftLabel = string.IsNullOrEmpty(Label) ? null : FontFactory.CreateFormattedText(Label, Foreground);

      if (IsCompressedLayout)
      {
        LinkedList<HorizontalFormattedTick> ticks = new LinkedList<HorizontalFormattedTick>();
        ticks.AddLastRange(GetFormattedTicks());
        HorizontalFormattedTickCollection tickCollection = new HorizontalFormattedTickCollection(ticks);
        using (new DrawingContextClipRegion(drawingContext, this))
        {
          tickCollection.Render(drawingContext, ActualWidth, y);
        }
      }
      else
      {
        LinkedList<HorizontalFormattedTick> ticks = new LinkedList<HorizontalFormattedTick>();
        ticks.AddLastRange(GetFormattedTicksStartStop());
        if (ftLabel != null)
        {
          // The axis title is centred at 0.5 with rank 3, so it outranks the start and stop labels
          // and hides whichever of them it would overlap.
          ticks.AddLast(new HorizontalFormattedTick(ftLabel, 0.5f, 3));
        }
        HorizontalFormattedTickCollection tickCollection = new HorizontalFormattedTickCollection(ticks);
        using (new DrawingContextClipRegion(drawingContext, this))
        {
          tickCollection.Render(drawingContext, ActualWidth, textTop);
        }

        LinkedList<HorizontalFormattedTick> ticks2 = new LinkedList<HorizontalFormattedTick>();
        ticks2.AddLastRange(GetFormattedTicks());
        HorizontalFormattedTickCollection tickCollection2 = new HorizontalFormattedTickCollection(ticks2);

        using (new DrawingContextClipRegion(drawingContext, this))
        {
          tickCollection2.Render(drawingContext, ActualWidth, y);
        }
      }

      if (!ThumbRange.IsEmpty)
      {
        // The zoom thumb is shaded only in the full layout, only while a range is selected, and
        // only when that range does not report IsEntity. It sits in the second text row, between
        // vertical borders at its start and stop.
        if (!ThumbRange.IsEntity && (!IsCompressedLayout))
        {
          double start = ThumbRange.Start * ActualWidth;
          double stop = ThumbRange.Stop * ActualWidth;
          Brush brush = new SolidColorBrush(HoverColor);
          Rect rect = new Rect(start, textTop, stop - start, textHeight);
          drawingContext.PushOpacity(ThumbOpasity);
          drawingContext.DrawRectangle(brush, null, rect);
          drawingContext.Pop();
          DrawingContextGuided.DrawVerticalLine(drawingContext, linePen, start, rect.Top, rect.Bottom);
          DrawingContextGuided.DrawVerticalLine(drawingContext, linePen, stop, rect.Top, rect.Bottom);
        }
      }
    }

    protected override Size MeasureOverride(Size constraint)
    {
      base.MeasureOverride(constraint);

      double hairlineHeight = IsAxisLineVisible ? 1 : 0;
      // One text row in compressed layout, two otherwise. Example with text height 16 and the axis
      // line shown: the requested height is 1 + tickmarkSize + 32 + 1.
      double textHeight = IsCompressedLayout ? FontFactory.GetTextHeight() : (2 * FontFactory.GetTextHeight());

      Size size = constraint;
      size.Height = hairlineHeight + Axis.tickmarkSize + textHeight + 1;
      // With an unbounded or negative width the axis asks for no width and takes whatever the
      // parent arranges.
      if (size.Width < 0 ||
          double.IsInfinity(size.Width))
      {
        size.Width = 0;
      }
      // Without limits or a label there is nothing to draw, so the axis collapses to zero height.
      if (AxisLimits == null &&
          string.IsNullOrEmpty(Label))
      {
        size.Height = 0;
      }

      return size;
    }

    #endregion
    #region Data & Rect calculation

    protected override void UpdateHoverRect(Point p)
    {
      Rect left;
      Rect middle;
      Rect right;
      Rect union;
      // The first matching rectangle wins, in the order left, middle, right, union. These scroll
      // rectangles only exist in AxisScroll.AxisLimits mode; otherwise the hover rect ends up as
      // the union rect when it contains the point, or as Rect.Empty.
      if (GetLeftScrollRect(out left) &&
          left.Contains(p))
      {
        HoverRect = left;
      }
      else if (GetMiddleScrollRect(out middle) &&
          middle.Contains(p))
      {
        HoverRect = middle;
      }
      else if (GetRightScrollRect(out right) &&
          right.Contains(p))
      {
        HoverRect = right;
      }
      else if (GetUnionScrollRect(out union) &&
          union.Contains(p))
      {
        HoverRect = union;
      }
      else
      {
        HoverRect = Rect.Empty;
      }
    }

    protected override bool GetThumbCursor(Point p, ThumbData data, out Cursor cursor)
    {
      cursor = null;

      if (AxisScroll != AxisScroll.ZoomPan)
      {
        return false;
      }

      // During a body drag the hand cursor is kept even if the pointer leaves the body rectangle.
      if (data != null && data.Hit == ThumbHit.Body)
      {
        cursor = Cursors.Hand;
        return true;
      }

      Rect rect;
      if (GetBodyThumbRect(out rect) &&
          rect.Contains(p))
      {
        cursor = Cursors.Hand;
        return true;
      }

      return false;
    }

    protected override ThumbHit OnThumbBeginDrag(Point mousePos)
    {
      if (AxisScroll != AxisScroll.ZoomPan)
      {
        return ThumbHit.None;
      }

      Rect rect;
      // The edge handles are tested before the body, so a press where a handle overlaps the body
      // edge starts a resize, not a pan.
      if (GetLeftThumbRect(out rect) &&
          rect.Contains(mousePos))
      {
        return ThumbHit.Left;
      }
      if (GetRightThumbRect(out rect) &&
          rect.Contains(mousePos))
      {
        return ThumbHit.Right;
      }
      if (GetBodyThumbRect(out rect) &&
          rect.Contains(mousePos))
      {
        return ThumbHit.Body;
      }

      return ThumbHit.None;
    }

    protected override bool OnThumbDrag(Point mousePos, ThumbData data)
    {
      if (AxisScroll != AxisScroll.ZoomPan)
      {
        return false;
      }

      if (data == null)
      {
        return false;
      }
      // Minimum thumb width, in units, that a resize keeps between the two edges.
      const double space = 3;

      switch (data.Hit)
      {
        case ThumbHit.Left:
          // Example with ActualWidth 300 and Stop 0.5: stop is 150, so the left edge is limited to
          // [0, 147]. A mouse at 149 gives a start of 0.49.
          double stop = ThumbRange.Stop * ActualWidth;
          double leftX = mousePos.X;
          if (leftX < 0)
          {
            leftX = 0;
          }
          if (leftX > stop - space)
          {
            leftX = stop - space;
          }
          float leftStart = (float)(leftX / ActualWidth);
          RangeSingle leftRange = new RangeSingle(leftStart, ThumbRange.Stop);
          // When the resized range reports IsEntity, the selection is cleared to Empty instead.
          ThumbRange = leftRange.IsEntity ? RangeSingle.Empty : leftRange;
          break;

        case ThumbHit.Right:
          double start = ThumbRange.Start * ActualWidth;
          double rightX = mousePos.X;
          if (rightX > ActualWidth)
          {
            rightX = ActualWidth;
          }
          if (rightX < start + space)
          {
            rightX = start + space;
          }
          float rightStop = (float)(rightX / ActualWidth);
          RangeSingle rightRange = new RangeSingle(ThumbRange.Start, rightStop);
          ThumbRange = rightRange.IsEntity ? RangeSingle.Empty : rightRange;
          break;

        case ThumbHit.Body:
          // The offset is measured from where the drag began and applied to the range captured
          // then, so repeated drag events do not accumulate rounding.
          double offset = mousePos.X - data.MousePos.X;
          double posx = data.ThumbRange.Start * ActualWidth + offset;
          if (posx < 0)
          {
            posx = 0;
          }
          // The start is clamped so the whole thumb, with the length taken from the current
          // ThumbRange, stays inside the width.
          if (posx + ThumbRange.Length * ActualWidth > ActualWidth)
          {
            posx = ActualWidth - ThumbRange.Length * ActualWidth;
          }
          float start2 = (float)(posx / ActualWidth);
          float stop2 = (float)(start2 + ThumbRange.Length);
          ThumbRange = new RangeSingle(start2, stop2);
          break;

        default:
          return false;
      }

      return true;
    }

    protected override void OnThumbRangeChanged(RangeSingle oldRange, RangeSingle newRange)
    {
      base.OnThumbRangeChanged(oldRange, newRange);

      AxisData axisData = DataContext as AxisData;
      if (axisData == null)
        return;

      if (originalLimits == null)
        return;

      // Clearing the thumb restores the unzoomed limits.
      if (newRange.IsEmpty)
      {
        axisData.Limits = originalLimits;
        return;
      }

      float startValue = newRange.Start;
      float stopValue = newRange.Stop;
      float[] values = new float[] { startValue, stopValue };
      // Maps the thumb fractions back to axis values through the unzoomed limits, so zooming
      // repeatedly never compounds.
      bool valid = originalLimits.InverseNormalizedValues(values);
      if (!valid)
        return;

      float startValidated = values[0];
      float stopValidated = values[1];

      CompositeControl cc = VisualFinder.FindFirstVisualParentOfType<CompositeControl>(this);
      IAxisValidationInternal axisValidation = cc as IAxisValidationInternal;
      // A CompositeControl ancestor that implements IAxisValidationInternal may adjust each end
      // separately: start with true, stop with false. Its autorange output is ignored here.
      if (axisValidation != null)
      {
        if (axisValidation.ValidateAxisLimits(this, startValidated, true, out float startValidated2, out bool autorange))
        {
          startValidated = startValidated2;
        }
        if (axisValidation.ValidateAxisLimits(this, stopValidated, false, out float stopValidated2, out autorange))
        {
          stopValidated = stopValidated2;
        }
      }
      axisData.Limits = originalLimits.SetRange(startValidated, stopValidated);
    }

    private bool GetLeftThumbRect(out Rect rect)
    {
      rect = Rect.Empty;

      if (AxisScroll != AxisScroll.ZoomPan)
      {
        return false;
      }

      if (ThumbRange.IsEmpty)
      {
        return false;
      }

      const double space = 3;
      double start = ThumbRange.Start * ActualWidth;
      double stop = ThumbRange.Stop * ActualWidth;
      double top = IsAxisLineVisible ? 1 : 0;
      double textHeight = FontFactory.GetTextHeight();
      double tickMarkRowHeight = textHeight;
      double y = top + Axis.tickmarkSize;
      double textTop = y + tickMarkRowHeight;
      // For a thumb wider than 10 units, the 6-unit handle straddles the start edge, from start −
      // 3 to start + 3. For a narrower thumb it sits entirely outside, from start − 6 to start, so
      // the inside stays grabbable as body.
      double offset = (stop - start) > 10 ? space : hitBorderWidth;
      rect = new Rect(start - offset, textTop, hitBorderWidth, FontFactory.GetTextHeight());
      return !rect.IsEmpty;
    }

    private bool GetRightThumbRect(out Rect rect)
    {
      rect = Rect.Empty;

      if (AxisScroll != AxisScroll.ZoomPan)
      {
        return false;
      }

      if (ThumbRange.IsEmpty)
      {
        return false;
      }

      const double space = 3;
      double start = ThumbRange.Start * ActualWidth;
      double stop = ThumbRange.Stop * ActualWidth;
      // The right handle runs from stop − 3 for a thumb wider than 10 units, otherwise from stop
      // outward. It is as tall as the whole control, while the left handle is one text row tall.
      double offset = (stop - start) > 10 ? space : 0;
      double top = IsAxisLineVisible ? 1 : 0;
      double textHeight = FontFactory.GetTextHeight();
      double tickMarkRowHeight = textHeight;
      double y = top + Axis.tickmarkSize;
      double textTop = y + tickMarkRowHeight;

      rect = new Rect(stop - offset, textTop, hitBorderWidth, ActualHeight);

      return !rect.IsEmpty;
    }

    private bool GetBodyThumbRect(out Rect rect)
    {
      rect = Rect.Empty;

      if (AxisScroll != AxisScroll.ZoomPan)
      {
        return false;
      }

      if (ThumbRange.IsEmpty)
      {
        return false;
      }

      double start = ThumbRange.Start * ActualWidth;
      double stop = ThumbRange.Stop * ActualWidth;

      double top = IsAxisLineVisible ? 1 : 0;
      double textHeight = FontFactory.GetTextHeight();
      double tickMarkRowHeight = textHeight;
      double y = top + Axis.tickmarkSize;
      double textTop = y + tickMarkRowHeight;

      // The body spans the selected range from the second text row down, the same row where the
      // thumb is shaded.
      rect = new Rect(start, textTop, stop - start, ActualHeight);

      return !rect.IsEmpty;
    }

    private float[] GetNormalizedTickmarks(bool majorOnly)
    {
      float[] values = AxisLimits?.GetTickmarks(majorOnly);
      if (values == null ||
          !values.Any())
      {
        // With no limits, no tickmarks, or failed normalization, a default linear set of
        // normalized positions is used, so the background still shows tick marks.
        return TickFactory.GetNormalizedLinear(false);
      }
      if (!AxisLimits.NormalizeValues(values, true))
      {
        return TickFactory.GetNormalizedLinear(false);
      }
      return values;
    }

    private bool GetLeftScrollRect(out Rect rect)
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
      int scrollAreas = AxisLimits.GetScrollAreaCount();
      if (scrollAreas <= 0)
      {
        return false;
      }
      // Only 2 or 3 scroll areas give edge rectangles; any other count disables them.
      if (scrollAreas != 2 && scrollAreas != 3)
      {
        return false;
      }
      if (double.IsNaN(ActualWidth))
      {
        return false;
      }
      if (double.IsNaN(ActualHeight))
      {
        return false;
      }

      FormattedText text = FontFactory.CreateFormattedText(Label, null);

      double textWidth = text?.Width ?? 0.0;
      // Each edge area is one share of the width minus half the label width. Example: width 300, 3
      // areas and a 60-unit label give 100 − 30 = 70, so the left rect spans 0 to 70.
      double width = (ActualWidth / scrollAreas - textWidth / 2);
      if ((width) <= 0)
      {
        return false;
      }
      rect = new Rect(0, 0, width, ActualHeight);
      return !rect.IsEmpty;
    }

    private bool GetRightScrollRect(out Rect rect)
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
      int scrollAreas = AxisLimits.GetScrollAreaCount();
      if (scrollAreas <= 0)
      {
        return false;
      }
      if (scrollAreas != 2 && scrollAreas != 3)
      {
        return false;
      }
      if (double.IsNaN(ActualWidth))
      {
        return false;
      }
      if (double.IsNaN(ActualHeight))
      {
        return false;
      }

      FormattedText text = FontFactory.CreateFormattedText(Label, null);

      double textWidth = text?.Width ?? 0.0;
      double width = (ActualWidth / scrollAreas - textWidth / 2);
      if ((width) <= 0)
      {
        return false;
      }
      // Mirrors the left rect at the right edge; with the example above it spans 230 to 300.
      rect = new Rect(ActualWidth - width, 0, width, ActualHeight);
      return !rect.IsEmpty;
    }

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
      int scrollAreas = AxisLimits.GetScrollAreaCount();
      if (scrollAreas <= 0)
      {
        return false;
      }
      if (scrollAreas != 2 && scrollAreas != 3)
      {
        return false;
      }
      if (double.IsNaN(ActualWidth))
      {
        return false;
      }
      if (double.IsNaN(ActualHeight))
      {
        return false;
      }
      // The middle rect is always the central third, whatever the area count or label width, so
      // with 2 areas it overlaps the edge rectangles. UpdateHoverRect tests the left rect before
      // it.
      rect = new Rect(ActualWidth / 3, 0, ActualWidth / 3, ActualHeight);
      return !rect.IsEmpty;
    }

    #endregion
  }
}
