/*
 * Draws a horizontally oriented contour graph into separate WPF WriteableBitmap layers for the
 * graph, grid, grippers, overlays and cursors, and maps keyboard and pixel input to cursor moves,
 * sample indices and levels. Each render override fetches its layer, locks it, clears it and
 * writes straight into the back buffer through the Unsafe line and pixel helpers. RenderGraph
 * sorts the traces into reference, hot and background groups by their GraphStyles entry and hands
 * each group to RenderList, which level-maps each trace and calls the static Render. Sample values
 * are normalized so that 1 is the top row of the bitmap. Horizontal positions come from an even
 * split of the width, or from AxisMapping applied to the trace's data axis when a mapping exists.
 * Cursor rendering and hit testing use a single trace: the bold one, or else the first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace PRIROLOR.Platform.Presentation.Contour
    {
    /// <summary>
    ///     Horizontal oriented contour diagram
    /// </summary>
    public class HorizontalGraph : Graph
        {
        /// <summary>
        /// One queued draw call: the trace, its render style, RGB colour, line opacity (placed in
        /// the top byte by Render), fill colour and curve thickness, in the order Render takes
        /// them.
        /// </summary>
        private class RenderListItem : Tuple<IGraphData, GraphRenderStyle, uint, byte, uint, int>
            {
            /// <summary>
            /// The arguments map one to one onto Item1 to Item6, which RenderList passes on
            /// unchanged.
            /// </summary>
            public RenderListItem(IGraphData graphData, GraphRenderStyle graphRenderStyle, uint color, byte opasity, uint fillColor, int thickness)
                    : base(graphData, graphRenderStyle, color, opasity, fillColor, thickness)
                {}

            /// <summary>
            /// Only the trace is shown, so the verbose trace in RenderList names the item that
            /// failed without listing its style values.
            /// </summary>
            public override string ToString() => $"{Item1}";
            }


        /// <summary>
        /// Chooses the secondary level axis in tick, level and cursor mapping and turns off style
        /// scrolling; it stays false when the parameterless constructor is used.
        /// </summary>
        private readonly bool isSecondary;

        static HorizontalGraph()
            {
            // Points WPF at a default style keyed to HorizontalGraph, so the control picks up the
            // template defined for this type rather than the one for Graph.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(HorizontalGraph), new FrameworkPropertyMetadata(typeof(HorizontalGraph)));
            }


        public HorizontalGraph()
            {}

        /// <summary>
        /// A named graph; pass true for the secondary graph that shares the view with a primary
        /// one.
        /// </summary>
        public HorizontalGraph(string name, bool isSecondary)
                : base(name)
            {
            this.isSecondary = isSecondary;
            }


        /// <summary>
        /// True as soon as one graph cursor in the base class cursors collection is visible; other
        /// cursor types are ignored.
        /// </summary>
        public bool AnyCursorVisible => cursors.OfType<IGraphCursor>().FirstOrDefault(x => x.IsVisible) != null;

        protected override bool GetIsSecondary() => isSecondary;

        /// <summary>
        /// Only a primary graph lets the Up and Down keys scroll through the graph styles.
        /// </summary>
        protected override bool GetCanScrollGraphStyles() => !GetIsSecondary();


        protected override AutomationPeer OnCreateAutomationPeer() => new HorizontalGraphAutomationPeer(this);


        /// <summary>
        /// Raised with no arguments after RenderGraph has drawn the data layer; the early returns
        /// in RenderGraph do not raise it.
        /// </summary>
        public delegate void GraphRenderedEventHandler(object sender);

        public event GraphRenderedEventHandler GraphRendered;

        private void NotifyGraphRendered()
            {
            GraphRendered?.Invoke(this);
            }


        /// <summary>
        /// Releasing any key, not only Shift, ends mouse-pick tracing, which otherwise stays on
        /// from the Shift key-down below.
        /// </summary>
        protected override void OnKeyUp(KeyEventArgs e)
            {
            base.OnKeyUp(e);
            TraceMousePicking = false;
            }

        /// <summary>
        /// Keys are tried in a fixed order and the first that applies wins: Shift, then a cursor
        /// toggle key, then Left/Right, then Up/Down; handled keeps the base value when nothing
        /// here applies.
        /// </summary>
        protected override void OnKeyDownRepeat(Key key, uint repeatCount, out bool handled)
            {
            base.OnKeyDownRepeat(key, repeatCount, out handled);

            if (key == Key.LeftShift || key == Key.RightShift)
                {
                // While set, RenderBoldSelection draws the background traces at opacity 70 so the
                // traces under the mouse stand out.
                TraceMousePicking = true;
                handled = true;
                return;
                }

            // A cursor whose toggle key matches is shown or hidden; if SetVisible reports false
            // the key falls through to the arrow-key handling below.
            IGraphCursor cursor = AllCursors.OfType<IGraphCursor>().FirstOrDefault(x => x.ToggleKey == key);
            if (cursor != null && cursor.SetVisible(!cursor.IsVisible, this, true))
                {
                handled = true;
                return;
                }

            if (key == Key.Left || key == Key.Right)
                {
                // These flags are set from the first trace's sample count: more than 401 samples
                // sets the first, more than 1401 the second.
                bool gotAtLeast100Cycles = false;
                bool gotAtLeast1000Cycles = false;
                int steps = 1;

                // The step grows with how long the key is held: repeat counts 0 to 20 move 1
                // sample, 21 to 30 move 5, and above 30 move 10.
                if (repeatCount > 20)
                    {
                    steps = 5;
                    }

                if (repeatCount > 30)
                    {
                    steps = 10;
                    }

                var graphData = GetDataOrEmpty().FirstOrDefault();
                if (graphData != null)
                    {
                    if (graphData.Length > 401)
                        {
                        gotAtLeast100Cycles = true;
                        }
                    if (graphData.Length > 1401)
                        {
                        gotAtLeast1000Cycles = true;
                        }
                    }

                // Only long traces get the biggest step: with 2000 samples and a repeat count of
                // 45 the cursor moves 50 samples at a time.
                if (gotAtLeast1000Cycles && repeatCount > 40)
                    {
                    steps = 50;
                    }

                // Without a keyboard cursor that is a graph cursor, the arrow key returns here and
                // handled keeps the value the base class gave it.
                var intCursor2 = KeyboardCursor as IGraphCursor;
                if (intCursor2 == null)
                    {
                    return;
                    }

                if (!gotAtLeast100Cycles && steps > 10)
                    {
                    steps = 10;
                    }

                CursorMoveDirection direction = key == Key.Left ? CursorMoveDirection.Backward : CursorMoveDirection.Forward;
                // Holding Ctrl passes a step count of zero to Move.
                if (KeyboardHelper.IsCtrlDown)
                    {
                    steps = 0;
                    }

                // The whole data collection goes to Move so the cursor can work out its new
                // position against the data.
                intCursor2.Move(direction, steps, GetDataOrEmpty(), this, true);
                handled = true;
                return;
                }

            if (key == Key.Up || key == Key.Down)
                {
                // Up scrolls the style list back by one and Down forward by one.
                ScrollGraphStyles(key == Key.Up ? -1 : 1);
                handled = true;
                }
            }

        protected override void RenderGraph()
            {
            // The first trace sets the primary axis, which Render uses for traces that have no
            // axis of their own.
            IGraphDataCollection dataCollection = GetDataOrEmpty();
            IGraphData primaryData = dataCollection.FirstOrDefault();

            IDataAxis primaryAxis = null;
            if (primaryData != null)
                {
                primaryAxis = primaryData.Axis;
                }

            if (primaryAxis == null && primaryData != null)
                {
                // A primary trace without an axis gets an index axis with one entry per sample, so
                // positions then follow sample numbers.
                primaryAxis = new IndexDataAxis(primaryData.Length);
                }

            var bitmap = GetBitmapLayer(GraphImageLayer.Graph);
            if (bitmap == null)
                {
                DebugSettings.TraceWarning("writeableBitmap is null - aborting RenderGraph()");
                return;
                }

            // Colors, the bitmap size and the data are all checked before locking; any failure
            // logs a warning and leaves the layer as it was, with no GraphRendered event.
            if (Colors == null)
                {
                DebugSettings.TraceWarning("Colors is null - aborting RenderGraph()");
                return;
                }

            int pixelWidth = bitmap.PixelWidth;
            int pixelHeigth = bitmap.PixelHeight;

            if (pixelWidth <= 0)
                {
                DebugSettings.TraceWarning("writeableBitmap width is zero - aborting RenderGraph()");
                return;
                }

            if (pixelHeigth <= 0)
                {
                DebugSettings.TraceWarning("writeableBitmap height is zero - aborting RenderGraph()");
                return;
                }

            if (dataCollection == null || !dataCollection.Any())
                {
                DebugSettings.TraceWarning("empty data collection  - aborting RenderGraph()");
                return;
                }

            bool clear = true;
            // Holding the O key in Curve style skips the clear, so new curves are drawn over the
            // previous frame and build up on screen.
            if (RenderStyle == GraphRenderStyle.Curve && Keyboard.IsKeyDown(Key.O))
                {
                clear = false;
                }

            // The lock holds the back buffer for the whole draw; every pointer write below must
            // stay inside this using block.
            using (new WriteableBitmapLock(bitmap))
                {
                int backBufferStride = bitmap.BackBufferStride;
                IntPtr backBufferStart = bitmap.BackBuffer;
                if (clear)
                    {
                    WriteableBitmapHelper.Clear(bitmap);
                    }

                // Any selection mode not listed here leaves the cleared layer empty while
                // GraphRendered is still raised.
                switch (RenderSelectionMode)
                    {
                    case RenderSelectionMode.Bold:
                        RenderBoldSelection(dataCollection, backBufferStride, backBufferStart, pixelWidth, pixelHeigth, primaryAxis);
                        break;
                    case RenderSelectionMode.Fill:
                        RenderFillSelection(dataCollection, backBufferStride, backBufferStart, pixelWidth, pixelHeigth, primaryAxis);
                        break;
                    case RenderSelectionMode.Disabled:
                        RenderDisabledSelection(dataCollection, backBufferStride, backBufferStart, pixelWidth, pixelHeigth, primaryAxis);
                        break;
                    }
                }

            NotifyGraphRendered();
            }

        /// <summary>
        /// Draws the items in list order, so later items land on top of earlier ones; the callers
        /// rely on this to layer their groups.
        /// </summary>
        private void RenderList(
                IEnumerable<RenderListItem> items,
                int backBufferStride,
                IntPtr backBufferStart,
                int pixelWidth,
                int pixelHeight,
                IDataAxis primaryDataAxis)
            {
            foreach (RenderListItem tuple in items)
                {
                // Each trace is passed through the level-axis mapping first, and the mapped data
                // is disposed as soon as it has been drawn.
                using (IGraphData data = ApplyLevelAxisMapping(tuple.Item1))
                    {
                    bool rendered = Render(data, tuple.Item2, tuple.Item3, tuple.Item4, tuple.Item5, tuple.Item6, backBufferStride, backBufferStart, pixelWidth, pixelHeight, AxisMapping, primaryDataAxis);
                    if (!rendered)
                        {
                        // A failed draw is only logged, and the remaining items are still drawn.
                        DebugSettings.TraceVerbose($"Failed to render item {tuple}");
                        }
                    }
                }
            }

        /// <summary>
        /// Fill mode draws bold or hot traces filled and underneath, then the plain traces, then
        /// the reference traces on top.
        /// </summary>
        private void RenderFillSelection(IGraphDataCollection dataCollection, int backBufferStride, IntPtr backBufferStart, int pixelWidth, int pixelHeight,
            IDataAxis primaryDataAxis)
            {
            // CurveOpacity is a fraction; 0.4 gives (byte)(0.4 * 255) = 102 for the background
            // traces.
            var backgroundOpacity = (byte)(CurveOpacity * 255);

            var referenceGroup = new LinkedList<RenderListItem>();
            var hotNonreferenceGroup = new LinkedList<RenderListItem>();
            var backgroundGroup = new LinkedList<RenderListItem>();

            // index counts only non-null traces, so a null entry does not use up a GraphStyles
            // slot; the next trace takes its style instead.
            int index = 0;
            foreach (IGraphData graphData in dataCollection)
                {
                if (graphData == null)
                    {
                    DebugSettings.TraceVerbose("Found null trace in render data -  skipping");
                    continue;
                    }

                GraphRenderStyle renderStyle;
                uint color;
                bool isHot;
                bool isBold;
                GetGraphStyle(index, out isBold, out isHot, out color, out renderStyle);

                if (graphData.IsReference())
                    {
                    // Reference traces are always drawn as curves 8 pixels thick, fully opaque
                    // when bold and at the reference opacity otherwise.
                    referenceGroup.AddLast(
                        new RenderListItem(graphData, GraphRenderStyle.Curve, color, isBold ? (byte)255 : ColorManager.ReferenceCurveOpasity, 0, 8));
                    }
                else if ((isBold || isHot) || dataCollection.Count == 1)
                    {
                    // A lone trace counts as hot so it is always filled; its fill colour is its
                    // own colour with 0x64 ORed into the top byte, the byte Render fills with the
                    // line opacity.
                    hotNonreferenceGroup.AddLast(new RenderListItem(graphData, renderStyle.FilledVersion(), color, 0xFF, color | (0x64) << 24, 0));
                    }
                else
                    {
                    backgroundGroup.AddLast(new RenderListItem(graphData, renderStyle, color, backgroundOpacity, 0, 0));
                    }

                index++;
                }

            // The filled traces go first so that their fill cannot cover the plain and reference
            // curves drawn afterwards.
            RenderList(hotNonreferenceGroup, backBufferStride, backBufferStart, pixelWidth, pixelHeight, primaryDataAxis);
            RenderList(backgroundGroup, backBufferStride, backBufferStart, pixelWidth, pixelHeight, primaryDataAxis);
            RenderList(referenceGroup, backBufferStride, backBufferStart, pixelWidth, pixelHeight, primaryDataAxis);
            }

        /// <summary>
        /// Bold mode draws reference traces first, then the dimmed background traces, and the bold
        /// and hot traces last so they stay on top.
        /// </summary>
        private void RenderBoldSelection(IGraphDataCollection dataCollection, int backBufferStride, IntPtr backBufferStart, int pixelWidth, int pixelHeight,
            IDataAxis primaryDataAxis)
            {
            // Mouse-pick tracing dims the background traces to 70 of 255 whatever CurveOpacity is.
            byte backgroundOpacity = TraceMousePicking ? (byte)70 : (byte)(CurveOpacity * 255);

            Int32Size hotCurveThicknessInPixels;
            // The screen helper converts the size to device pixels for this control; if that
            // fails, 2 by 2 pixels is used as is.
            if (!Screen.GetPixelSize(2, 2, this, out hotCurveThicknessInPixels))
                {
                hotCurveThicknessInPixels = new Int32Size(2, 2);
                }

            // Thickness is one less than the pixel width: 2 pixels gives 1, and 3 pixels on a
            // high-DPI screen gives 2.
            int hotCurveWidth = hotCurveThicknessInPixels.Width - 1;

            Int32Size referenceCurveThicknessInPixels;
            // The reference width is converted the same way; at 8 pixels the reference curve
            // thickness is 7.
            if (!Screen.GetPixelSize(8, 0, this, out referenceCurveThicknessInPixels))
                {
                referenceCurveThicknessInPixels = new Int32Size(8, 0);
                }

            int referenceCurveWidth = referenceCurveThicknessInPixels.Width - 1;

            var referenceGroup = new LinkedList<RenderListItem>();
            var hotNonreferenceGroup = new LinkedList<RenderListItem>();
            var backgroundGroup = new LinkedList<RenderListItem>();

            int index = 0;
            foreach (IGraphData graphData in dataCollection)
                {
                if (graphData == null)
                    {
                    continue;
                    }

                GraphRenderStyle renderStyle;
                uint color;
                bool isHot;
                bool isBold;
                GetGraphStyle(index, out isBold, out isHot, out color, out renderStyle);

                if (graphData.IsReference())
                    {
                    referenceGroup.AddLast(new RenderListItem(graphData, GraphRenderStyle.Curve, color, isBold ? (byte)255 : ColorManager.ReferenceCurveOpasity, 0, referenceCurveWidth));
                    }
                else if (isBold || isHot)
                    {
                    // Only a bold trace gets the extra thickness; a trace that is only hot is
                    // drawn at full opacity but thin.
                    hotNonreferenceGroup.AddLast(new RenderListItem(graphData, renderStyle, color, 0xFF, 0, isBold ? hotCurveWidth : 0));
                    }
                else
                    {
                    backgroundGroup.AddLast(new RenderListItem(graphData, renderStyle, color, backgroundOpacity, 0, 0));
                    }

                index++;
                }

            RenderList(referenceGroup, backBufferStride, backBufferStart, pixelWidth, pixelHeight, primaryDataAxis);
            RenderList(backgroundGroup, backBufferStride, backBufferStart, pixelWidth, pixelHeight, primaryDataAxis);
            RenderList(hotNonreferenceGroup, backBufferStride, backBufferStart, pixelWidth, pixelHeight, primaryDataAxis);
            }

        /// <summary>
        /// With selection off, every trace is drawn in its own style at the same background
        /// opacity, in collection order.
        /// </summary>
        private void RenderDisabledSelection(IGraphDataCollection dataCollection, int backBufferStride, IntPtr backBufferStart, int pixelWidth, int pixelHeight,
            IDataAxis primaryDataAxis)
            {
            var backgroundOpacity = (byte)(CurveOpacity * 255);

            var backgroundGroup = new LinkedList<RenderListItem>();

            int index = 0;
            foreach (IGraphData graphData in dataCollection)
                {
                if (graphData == null)
                    {
                    continue;
                    }

                GraphRenderStyle renderStyle;
                uint color;
                bool isHot;
                bool isBold;
                GetGraphStyle(index, out isBold, out isHot, out color, out renderStyle);

                // The fill colour is the trace colour with 0x64 ORed into the top byte; it is only
                // used where the render style draws a fill or top pixel.
                backgroundGroup.AddLast(new RenderListItem(graphData, renderStyle, color, backgroundOpacity, color | (0x64) << 24, 0));

                index++;
                }

            RenderList(backgroundGroup, backBufferStride, backBufferStart, pixelWidth, pixelHeight, primaryDataAxis);
            }

        /// <summary>
        /// Redraws the grid layer; when the grid is hidden or Colors is missing the layer is still
        /// cleared, so no old grid lines remain.
        /// </summary>
        protected override void RenderGrid()
            {
            var writeableBitmap = GetBitmapLayer(GraphImageLayer.Grid);
            if (writeableBitmap == null)
                {
                return;
                }

            int pixelWidth = writeableBitmap.PixelWidth;
            int pixelHeigth = writeableBitmap.PixelHeight;

            using (new WriteableBitmapLock(writeableBitmap))
                {
                WriteableBitmapHelper.Clear(writeableBitmap);
                int backBufferStride = writeableBitmap.BackBufferStride;
                IntPtr backBufferStart = writeableBitmap.BackBuffer;

                if (!IsGridLinesVisible)
                    {
                    return;
                    }

                if (Colors == null)
                    {
                    return;
                    }

                uint color = ColorManager.GetIntColor(Colors.Grid, GridOpacity);

                // Vertical grid lines come from the major tick marks of the horizontal axis only.
                float[] verticleLines = GetNormalizedHorizonAxisTickmarks(true);

                if (verticleLines != null)
                    {
                    for (int i = 0; i < verticleLines.Length; i++)
                        {
                        float x2;
                        bool axisNotDefined;
                        // Clip flags ticks that fall outside the axis, and those ticks are
                        // skipped; on a 501 pixel wide bitmap a tick at 0.5 lands on column 250.
                        x2 = Normalize.Clip(verticleLines[i], out axisNotDefined);
                        if (!axisNotDefined)
                            {
                            Unsafe.VerticalLine(backBufferStart, backBufferStride, pixelHeigth,
                                (int)(x2 * (pixelWidth - 1)), color);
                            }
                        }
                    }

                // Horizontal lines start from all tick marks of the level axis, minor ones
                // included.
                float[] horisontalLines = GetNormalizedVerticalAxisTickmarks();

                // Below 4 pixels per line the grid falls back to major ticks: 30 ticks on a 100
                // pixel high bitmap need 120 and are reduced.
                if (horisontalLines.Length * 4 > pixelHeigth)
                    {
                    horisontalLines = GetNormalizedVerticalAxisTickmarks(true);
                    }

                for (int i = 0; i < horisontalLines.Length; i++)
                    {
                    double y;
                    bool axisNotDefined;
                    // The value is flipped because row 0 is the top: a tick at 0.25 on a 201 pixel
                    // high bitmap lands on row 150.
                    y = Normalize.Clip(1 - horisontalLines[i], out axisNotDefined);
                    if (!axisNotDefined)
                        {
                        Unsafe.HorizontalLine(backBufferStart, backBufferStride, pixelWidth,
                            (int)(y * (pixelHeigth - 1)), color);
                        }
                    }
                }
            }

        /// <summary>
        /// Gripper series are drawn in two passes so that every background is drawn before any
        /// foreground.
        /// </summary>
        protected override void RenderGrippers()
            {
            WriteableBitmap bitmap = GetBitmapLayer(GraphImageLayer.Grippers);
            if (bitmap == null)
                {
                return;
                }

            using (new WriteableBitmapLock(bitmap))
                {
                WriteableBitmapHelper.Clear(bitmap);
                if (grippers != null)
                    {
                    var pixelSize = new PixelSize(bitmap.PixelWidth, bitmap.PixelHeight);

                    int index = 0;
                    foreach (GripperSerie serie in grippers.Values)
                        {
                        serie.RenderBackground(bitmap, pixelSize, Colors.GripperFill, index++, this, AxisMapping);
                        }

                    // The index restarts at zero so each series gets the same index in both
                    // passes.
                    index = 0;
                    foreach (GripperSerie serie in grippers.Values)
                        {
                        serie.RenderForeground(bitmap, pixelSize, Colors.Gripper, index++, this, AxisMapping);
                        }
                    }
                }
            }

        /// <summary>
        /// Draws the overlay traces, such as tolerance bands, on their own layer, using the same
        /// primary-axis fallback as RenderGraph.
        /// </summary>
        protected override void RenderOverlays()
            {
            var bitmap = GetBitmapLayer(GraphImageLayer.Overlays);
            if (bitmap == null)
                {
                return;
                }

            int pixelWidth = bitmap.PixelWidth;
            int pixelHeigth = bitmap.PixelHeight;

            if (Colors == null)
                {
                return;
                }

            IDataAxis primaryDataAxis = null;
            IGraphData primaryData = GetDataOrEmpty().FirstOrDefault();
            if (primaryData != null)
                {
                primaryDataAxis = primaryData.Axis;
                }

            if (primaryDataAxis == null && primaryData != null)
                {
                primaryDataAxis = new IndexDataAxis(primaryData.Length);
                }

            using (new WriteableBitmapLock(bitmap))
                {
                // Clearing comes before the empty checks so that removing all overlays also
                // removes their old drawing.
                WriteableBitmapHelper.Clear(bitmap);

                int backBufferStride = bitmap.BackBufferStride;
                IntPtr backBufferStart = bitmap.BackBuffer;

                if (Overlays == null)
                    {
                    return;
                    }

                if (Overlays.IsEmpty)
                    {
                    return;
                    }

                GraphRenderStyle renderStyle = OverlayedRenderStyle;

                int index = 0;
                foreach (IGraphData overlay in Overlays)
                    {
                    using (IGraphData data = ApplyLevelAxisMapping(overlay))
                        {
                        if (data == null)
                            {
                            DebugSettings.TraceWarning("overlay data is null");
                            continue;
                            }

                        if (data.Length <= 0)
                            {
                            DebugSettings.TraceWarning("overlay data has zero length");
                            continue;
                            }

                        // The palette index only advances for overlays that pass the null and
                        // length checks, so skipped overlays do not use up a colour.
                        Color color = GetOverlayColor(index++);

                        // The upper and lower tolerance traces are known by their fixed ids and
                        // drawn as bands instead of curves.
                        if (data.Id == ToleranceGuid.Upper || data.Id == ToleranceGuid.Lower)
                            {
                            bool upper = data.Id == ToleranceGuid.Upper;
                            Color overlayColor;
                            // An overlay colour in the trace's property map replaces the palette
                            // colour for the band.
                            if (data.PropertyMap.GetValue(PropertyMap.OverlayColor, out overlayColor))
                                {
                                color = overlayColor;
                                }

                            uint lineColor = ColorManager.GetIntColor(color);
                            // The band fill is the line colour at 0.3 opacity, so the data curves
                            // stay visible through it.
                            uint fillColor = ColorManager.GetIntColor(color, 0.3);
                            RenderTolerance(data, upper, lineColor, fillColor, backBufferStride, backBufferStart, pixelWidth, pixelHeigth, AxisMapping, primaryDataAxis);
                            }
                        else
                            {
                            // Here the curve opacity is put into the colour, and Render is given
                            // 0xFF as the line opacity.
                            uint rawCurveColor = ColorManager.GetIntColor(color, CurveOpacity);

                            Render(data, renderStyle, rawCurveColor, 0xFF, 0, 0, backBufferStride, backBufferStart, pixelWidth, pixelHeigth, AxisMapping, primaryDataAxis);
                            }
                        }
                    }
                }
            }

        /// <summary>
        /// Cursors are drawn against one trace only, the bold one or else the first, wrapped in a
        /// one-item collection.
        /// </summary>
        protected override void RenderCursors(bool dataChanged)
            {
            IGraphData graphData = GetSelectedOrFirstData(GetDataOrEmpty());
            if (graphData == null)
                {
                return;
                }

            var graphDataCollection = GraphDataCollection.Create(graphData);
            var graphStyles = GraphStyles;

            WriteableBitmap bitmap = GetBitmapLayer(GraphImageLayer.Cursors);
            if (bitmap == null)
                {
                return;
                }

            using (new WriteableBitmapLock(bitmap))
                {
                WriteableBitmapHelper.Clear(bitmap);

                int backBufferStride = bitmap.BackBufferStride;
                IntPtr backBufferStart = bitmap.BackBuffer;

                // Two colours go to every cursor: the cursor colour with CursorOpacity in the top
                // byte, and the colour as GetIntColor returns it.
                var pureColorSlim = ColorManager.GetIntColor(Colors.Cursor);
                var cursorOpacity = (byte)(CursorOpacity * 255);
                var fullColorSlim = pureColorSlim | ((uint)cursorOpacity << 24);

                var cursorColors = new[] { fullColorSlim, pureColorSlim };
                // Double-index cursors are drawn first, so single cursors drawn in the second loop
                // appear on top of them.
                foreach (ICursor cursor in cursors)
                    {
                    var intCursor = cursor as IGraphCursor;
                    if (intCursor == null) continue;
                    if (!intCursor.IsVisible) continue;

                    var doubleCursor = intCursor as IDoubleIndexCursor;
                    if (doubleCursor != null)
                        {
                        // The secondary flag tells the cursor which level axis this graph uses.
                        intCursor.Render(bitmap, graphDataCollection, graphStyles, AxisMapping, cursorColors, GetIsSecondary());
                        }
                    }

                foreach (ICursor cursor in cursors)
                    {
                    var intCursor = cursor as IGraphCursor;
                    if (intCursor == null) continue;
                    if (!intCursor.IsVisible) continue;
                    var doubleCursor = intCursor as IDoubleIndexCursor;
                    if (doubleCursor == null)
                        {
                        intCursor.Render(bitmap, graphDataCollection, graphStyles, AxisMapping, cursorColors, GetIsSecondary());
                        }
                    }
                }
            }

        /// <summary>
        /// Turns a pixel column into a sample index of the bold or first trace, clamped to the
        /// trace's valid range.
        /// </summary>
        protected override bool GetCursorIndexFromPixelPoint(PixelPoint p, out int index)
            {
            index = 0;

            IGraphData graphData = GetSelectedOrFirstData(GetDataOrEmpty());
            if (graphData == null)
                {
                return false;
                }

            if (graphData.Length <= 0)
                {
                return false;
                }

            WriteableBitmap bmp = GetBitmapLayer(GraphImageLayer.Cursors);
            if (bmp == null)
                {
                return false;
                }

            int pixelWidth = bmp.PixelWidth;
            int pixelHeight = bmp.PixelHeight;

            // With no axis mapping the index stays 0 and the method still returns true.
            if (AxisMapping != null)
                {
                var horizontalValues = new float[1];
                // The x position is made a fraction of the width: X = 100 on a 400 pixel wide
                // layer gives 0.25, which the mapping turns into an axis value in place.
                horizontalValues[0] = (float)p.X / pixelWidth;
                if (!AxisMapping.InverseNormalizedValues(horizontalValues, AxisOrientation.Horizontal, null, false))
                    {
                    return false;
                    }

                if (graphData.Axis == null)
                    {
                    return false;
                    }

                // GetIndexOf returns -1 when the value matches no sample, and that is reported as
                // no hit.
                index = graphData.Axis.GetIndexOf(horizontalValues[0]);
                if (index == -1)
                    {
                    return false;
                    }
                }

            // Whatever the axis returns, the index is kept within 0 to Length - 1; for a 500
            // sample trace, 520 becomes 499.
            if (index < 0)
                {
                index = 0;
                }
            if (index > graphData.Length - 1)
                {
                index = graphData.Length - 1;
                }

            return true;
            }

        /// <summary>
        /// Turns a pixel row into a level value through the given axis mapping; unlike the index
        /// lookup, it always uses the first trace.
        /// </summary>
        protected override bool GetCursorLevelFromPixelPoint(PixelPoint p, IAxisMapping axisMapping, out double level)
            {
            level = 0;

            IGraphData graphData = GetDataOrEmpty().FirstOrDefault();
            if (graphData == null)
                {
                return false;
                }

            if (graphData.Length <= 0)
                {
                return false;
                }

            if (axisMapping == null)
                {
                return false;
                }

            WriteableBitmap bmp = GetBitmapLayer(GraphImageLayer.Cursors);
            if (bmp == null)
                {
                return false;
                }

            int pixelWidth = bmp.PixelWidth;
            int pixelHeight = bmp.PixelHeight;

                {
                var verticalValues = new float[1];
                // The row is flipped and divided by height - 1: Y = 50 on a 201 pixel high layer
                // gives 1 - 50/200 = 0.75.
                verticalValues[0] = (float)Normalize.Validate(1 - (double)(p.Y) / (pixelHeight - 1));
                string unitString;
                // The trace's level unit is looked up and given to the inverse mapping; the
                // lookup's success flag is not checked.
                graphData.PropertyMap.GetValue(PropertyMap.LevelUnit, out unitString);
                if (
                        !axisMapping.InverseNormalizedValues(verticalValues, AxisOrientation.Level,
                            unitString, GetIsSecondary()))
                    {
                    return false;
                    }

                // The mapping rewrites the array in place, so element 0 now holds the level.
                level = verticalValues[0];
                }

            return true;
            }

        /// <summary>
        /// With no colour set yet, every overlay gets the default curve colour whatever its index.
        /// </summary>
        private Color GetOverlayColor(int index)
            {
            if (Colors == null)
                {
                return ColorManager.GraphColorsDefault.Curve;
                }

            return Colors.GetOverlayColor(index);
            }

        /// <summary>
        /// Gives the level-axis tick marks as fractions of the height, falling back to evenly
        /// spaced linear ticks when there is no provider, no ticks or no mapping, or normalization
        /// fails.
        /// </summary>
        private float[] GetNormalizedVerticalAxisTickmarks(bool majorOnly = false)
            {
            // When the zero grid line is hidden, the fallback ticks and the tick list below both
            // leave out the tick at zero.
            bool linearOnly = !IsHorizontalZeroGridLineVisible;

            float[] values = TickmarksProvider?.GetVerticalAxisTickmarks(majorOnly, GetIsSecondary());

            if (values == null || !values.Any())
                {
                return TickFactory.GetNormalizedLinear(linearOnly);
                }

            if (AxisMapping == null)
                {
                return TickFactory.GetNormalizedLinear(linearOnly);
                }

            // The tick values are normalized in place, so values now holds fractions of the height
            // rather than axis values.
            if (!AxisMapping.NormalizeValues(values, AxisOrientation.Level, null, GetIsSecondary(), true))
                {
                return TickFactory.GetNormalizedLinear(linearOnly);
                }

            // A leading tick at exactly 0 is dropped when the zero line is hidden: [0, 0.25, 0.5]
            // becomes [0.25, 0.5]; a single tick is kept.
            if (values[0] == 0 && values.Length > 1 && linearOnly)
                {
                // remove first tick
                var noInterceptValues = new float[values.Length - 1];
                Array.Copy(values, 1, noInterceptValues, 0, noInterceptValues.Length);
                return noInterceptValues;
                }

            return values;
            }

        /// <summary>
        /// Same as the level-axis version but for the horizontal axis; the provider call takes no
        /// secondary flag, while normalization does.
        /// </summary>
        private float[] GetNormalizedHorizonAxisTickmarks(bool majorOnly = false)
            {
            bool linearOnly = !IsVerticalZeroGridLineVisible;

            float[] values = TickmarksProvider?.GetHorizontalAxisTickmarks(majorOnly);

            if (values == null || !values.Any())
                {
                return TickFactory.GetNormalizedLinear(linearOnly);
                }

            if (AxisMapping == null)
                {
                return TickFactory.GetNormalizedLinear(linearOnly); // noninitialized AxisMapping
                }

            if (!AxisMapping.NormalizeValues(values, AxisOrientation.Horizontal, null, GetIsSecondary(), true))
                {
                return TickFactory.GetNormalizedLinear(linearOnly);
                }

            if ((!IsVerticalZeroGridLineVisible && values[0] == 0 && values.Length > 1))
                {
                // remove first tick
                var noInterceptValues = new float[values.Length - 1];
                Array.Copy(values, 1, noInterceptValues, 0, noInterceptValues.Length);
                return noInterceptValues;
                }

            return values;
            }

        /// <summary>
        /// Looks up the style at a trace index; the outputs keep their defaults (default curve
        /// colour, Curve, not hot or bold) when the index is negative or has no style, and the
        /// callers ignore the returned flag.
        /// </summary>
        private bool GetGraphStyle(int index, out bool isBold, out bool isHot, out uint rawColor, out GraphRenderStyle renderStyle)
            {
            isHot = false;
            isBold = false;
            rawColor = ColorManager.GetIntColor(ColorManager.GraphColorsDefault.Curve);
            renderStyle = GraphRenderStyle.Curve;

            if (index < 0)
                {
                return false;
                }

            var graphStyle = GraphStyles?.GetAt(index);
            if (graphStyle == null)
                {
                return false;
                }

            isHot = graphStyle.IsHot;
            isBold = graphStyle.IsBold;
            rawColor = ColorManager.GetIntColor(graphStyle.Color);
            // With more than one style and an overlay render style set, every trace uses the
            // overlay style; otherwise the graph's own RenderStyle applies.
            renderStyle = GraphStyles.Count > 1 && OverlayRenderStyle.HasValue
                    ? OverlayRenderStyle.Value
                    : RenderStyle;

            return true;
            }

        /// <summary>
        /// Picks the trace whose style is bold, or the first trace when there are no styles or none
        /// is bold.
        /// </summary>
        private IGraphData GetSelectedOrFirstData(IEnumerable<IGraphData> collection)
            {
            if (collection == null)
                return null;

            var styles = GraphStyles;
            if (styles == null || styles.IsEmpty)
                {
                return collection.FirstOrDefault();
                }

            int graphIndex;
            var boldStyle = styles.GetBold(out graphIndex);
            if (boldStyle == null)
                {
                return collection.FirstOrDefault();
                }

            // A bold index beyond the end of the collection gives null, which the cursor methods
            // treat as no data.
            return collection.ElementAtOrDefault(graphIndex);
            }


        /// <summary>
        /// Draws one trace into a locked back buffer and returns false only for null, empty or
        /// Complex-aligned data; a trace whose points all fall outside the bitmap still returns
        /// true.
        /// </summary>
        private static bool Render(IGraphData data, GraphRenderStyle renderStyle, uint rawLineColor, byte lineOpacity,
                uint fillColor, int curveThickness, int backBufferStride, IntPtr backBufferStart, int pixelWidth,
                int pixelHeight, IAxisMapping axisMapping, IDataAxis primaryDataAxis)
            {
            if (data == null)
                {
                return false;
                }

            if (data.Length <= 0)
                {
                return false;
                }

            // The trace's own axis wins, then the primary axis, then an index axis over its own
            // samples.
            IDataAxis dataAxis = data.Axis;
            if (dataAxis == null)
                {
                dataAxis = primaryDataAxis;
                }

            if (dataAxis == null)
                {
                dataAxis = new IndexDataAxis(data.Length);
                }                   
            
            // Normalized positions are scaled by the last pixel index so a value of 1 lands on the
            // last row or column and not beyond.
            int maX = pixelWidth - 1;
            int maY = pixelHeight - 1;
            // deX is pixels per sample: 800 pixels and 400 samples give 2.
            double deX = ((double)pixelWidth) / data.Length;
            // The line opacity goes into the top byte of the colour; lineOpacity 255 on 0x00FF0000
            // gives 0xFFFF0000.
            uint rawColorFull = rawLineColor | ((uint)lineOpacity << 24);

            if (data.Alignment == DataAlignment.Complex)
                {
                return false;
                }

            if (data.Alignment == DataAlignment.MinMaxPair)
                {
                // Min/max data drawn in any style other than Line becomes one vertical bar per
                // sample; Line style joins the maxima and the minima of neighbouring samples
                // instead.
                bool isMinMaxLine = !(renderStyle == GraphRenderStyle.Line);
                if (isMinMaxLine)
                    {
                    var minMaxLineOpacity = (byte)150;
                    // The bar body uses opacity 150 while its end pixels use the full colour, so
                    // each sample's extent is marked at both ends.
                    uint rawMinMaxLineColor = rawLineColor | ((uint)minMaxLineOpacity << 24);
                    for (int i = 0; i < data.Length - 1; i++)
                        {
                        float maxValue = Single.NaN;
                        float minValue = Single.NaN;

                        if (data.TryGetMinMaxAt(i, out minValue, out maxValue) && !Single.IsNaN(minValue) && !Single.IsNaN(maxValue))
                            {

                            // Without a mapping, sample i sits at the centre of its slot: with 4
                            // samples, sample 1 is at (1.5 * 200) / 800 = 0.375 on an 800 pixel
                            // width.
                            double deX2 = Normalize.Validate(((i + 0.5) * deX) / pixelWidth);

                            if (axisMapping != null)
                                {
                                var values = new float[1];
                                values[0] = dataAxis.GetCenterValue(i);
                                // A mapped centre that is not a valid fraction skips the sample;
                                // if normalization itself fails, the evenly spaced position is
                                // kept.
                                if (axisMapping.NormalizeValues(values, AxisOrientation.Horizontal, null, false, false))
                                    {
                                    if (!Normalize.IsValid(values[0]))
                                        {
                                        continue;
                                        }
                                    deX2 = values[0];
                                    }
                                }

                            // Values are flipped because row 0 is the top: max 0.75 on a 200 pixel
                            // high bitmap gives row (int)(0.25 * 199) = 49.
                            double v = Normalize.Validate((1 - maxValue));
                            double v2 = Normalize.Validate((1 - minValue));

                            int x = (int)(deX2 * maX);
                            int y1 = (int)(v * maY);
                            int y2 = (int)(v2 * maY);

                            // A point outside the bitmap is not drawn but logged, so no write
                            // lands outside the back buffer.
                            if (x >= 0 && x <= maX && y1 >= 0 && y1 <= maY && y2 >= 0 && y2 <= maY)
                                {
                                // min max vertical line
                                Unsafe.VerticalLine(backBufferStart, backBufferStride, y1, y2, x, rawMinMaxLineColor);
                                // min max lines top and bottom
                                Unsafe.SetPixel(backBufferStart, backBufferStride, x, y2, rawColorFull);
                                Unsafe.SetPixel(backBufferStart, backBufferStride, x, y1, rawColorFull);
                                }
                            else
                                {
                                DebugSettings.TraceWarning("index of of range during rendering");
                                }
                            }
                        }
                    }
                else
                    {
                    // Each step links sample i to i + 1, one line through the maxima and one
                    // through the minima.
                    for (int i = 0; i < data.Length - 2; i++)
                        {
                        float maxFirst = Single.NaN;
                        float minFirst = Single.NaN;

                        if (data.TryGetMinMaxAt(i, out minFirst, out maxFirst))
                            {

                            float maxSecond = Single.NaN;
                            float minSecond = Single.NaN;
                            if (data.TryGetMinMaxAt(i + 1, out minSecond, out maxSecond) && !Single.IsNaN(minFirst) && !Single.IsNaN(maxFirst) && !Single.IsNaN(minSecond) && !Single.IsNaN(maxSecond))
                                {

                                double deX1 = Normalize.Validate(((i + 0.5) * deX) / pixelWidth);
                                double deX2 = Normalize.Validate(((i + 1.5) * deX) / pixelWidth);

                                if (axisMapping != null)
                                    {
                                    var values = new float[2];
                                    values[0] = dataAxis.GetCenterValue(i);
                                    values[1] = dataAxis.GetCenterValue(i + 1);
                                    if (axisMapping.NormalizeValues(values, AxisOrientation.Horizontal, null, false, false))
                                        {
                                        if (!Normalize.IsValid(values[0]) || !Normalize.IsValid(values[1]))
                                            {
                                            continue;
                                            }
                                        deX1 = values[0];
                                        deX2 = values[1];
                                        }
                                    }

                                double deMaxFirst = Normalize.Validate(1 - maxFirst);
                                double deMinFirst = Normalize.Validate(1 - minFirst);
                                double deMaxSecond = Normalize.Validate(1 - maxSecond);
                                double deMinSecond = Normalize.Validate(1 - minSecond);

                                int x1 = (int)(deX1 * maX);
                                int x2 = (int)(deX2 * maX);
                                int y1 = (int)(deMaxFirst * maY);
                                int y2 = (int)(deMinFirst * maY);
                                int y3 = (int)(deMaxSecond * maY);
                                int y4 = (int)(deMinSecond * maY);

                                if (x1 >= 0 && x1 <= maX && y1 >= 0 && y1 <= maY && x2 >= 0 && x2 <= maX && y2 >= 0 && y2 <= maY && y3 >= 0 && y3 <= maY && y4 >= 0 && y4 <= maY)
                                    {
                                    // y1 and y3 are the two maxima, y2 and y4 the two minima.
                                    Unsafe.LineTo(backBufferStart, backBufferStride, x1, y1, x2, y3, rawColorFull);
                                    Unsafe.LineTo(backBufferStart, backBufferStride, x1, y2, x2, y4, rawColorFull);
                                    }
                                else
                                    {
                                    DebugSettings.TraceWarning("index of of range during rendering");
                                    }
                                }
                            }
                        }
                    }
                return true;
                }

            // With dynamic compression on, the data is halved until each sample has at least one
            // pixel: 3000 samples on 800 pixels become 1500 and then 750.
            if (CompositeGraph.DynamicCompression)
                {
                while (deX < 1)
                    {
                    data = GraphData.Compress(data, 2);
                    deX = ((double)pixelWidth) / data.Length;
                    }
                }

            switch (renderStyle)
                {
                case GraphRenderStyle.Line:
                    {
                    // Line style draws a vertical stroke from each sample's value down to the
                    // bottom row.
                    for (int i = 0; i < data.Length; i++)
                        {
                        if (!Single.IsNaN(data[i]))
                            {
                            // This position is the left edge of the sample's slot, not its centre,
                            // unless the axis mapping replaces it.
                            double deX2 = Normalize.Validate(i * deX / pixelWidth);
                            double dV = Normalize.Validate(1 - data[i]);

                            if (axisMapping != null)
                                {
                                var values = new float[1];
                                values[0] = dataAxis.GetCenterValue(i);
                                if (axisMapping.NormalizeValues(values, AxisOrientation.Horizontal, null, false, false))
                                    {
                                    if (!Normalize.IsValid(values[0]))
                                        {
                                        continue;
                                        }
                                    deX2 = values[0];
                                    }
                                }

                            int x = (int)(deX2 * maX);
                            int y = (int)(dV * maY);

                            if (x >= 0 && x <= maX && y >= 0 && y <= maY)
                                {
                                Unsafe.LineTo(backBufferStart, backBufferStride, x, y, x,
                                    maY, rawColorFull);

                                // The top pixel of each stroke is then set to the fill colour.
                                Unsafe.SetPixel(backBufferStart, backBufferStride, x, y, fillColor);
                                }
                            }
                        }
                    break;
                    }

                case GraphRenderStyle.Curve:
                case GraphRenderStyle.FillCurve:
                    {
                    // Curve and FillCurve join the centres of neighbouring samples; a NaN at
                    // either end breaks the curve there.
                    for (int i = 0; i < data.Length - 1; i++)
                        {
                        if (!Single.IsNaN(data[i]) && !Single.IsNaN(data[i + 1]))
                            {
                            double deX1 = Normalize.Validate(((i + 0.5) * deX) / pixelWidth);
                            double deX2 = Normalize.Validate(((i + 1.5) * deX) / pixelWidth);

                            if (axisMapping != null)
                                {
                                var values = new float[2];
                                values[0] = dataAxis.GetCenterValue(i);
                                values[1] = dataAxis.GetCenterValue(i + 1);
                                if (axisMapping.NormalizeValues(values, AxisOrientation.Horizontal, null, false, false))
                                    {
                                    if (!Normalize.IsValid(values[0]) || !Normalize.IsValid(values[1]))
                                        {
                                        continue;
                                        }
                                    deX1 = values[0];
                                    deX2 = values[1];
                                    }
                                }

                            // A segment with both ends below the range is skipped; one with both
                            // ends above it is skipped only for Curve, so FillCurve still fills
                            // those columns.
                            if (data[i] < 0 && data[i + 1] < 0)
                                {
                                continue;
                                }
                            if (data[i] > 1 && data[i + 1] > 1 && renderStyle == GraphRenderStyle.Curve)
                                {
                                continue;
                                }

                            double dV1 = Normalize.Validate(1 - data[i]);
                            double dV2 = Normalize.Validate(1 - data[i + 1]);

                            int x1 = (int)(deX1 * maX);
                            int x2 = (int)(deX2 * maX);
                            int y1 = (int)(dV1 * maY);
                            int y2 = (int)(dV2 * maY);

                            if (x1 >= 0 && x1 <= maX && y1 >= 0 && y1 <= maY && x2 >= 0 && x2 <= maX && y2 >= 0 && y2 <= maY)
                                {
                                if (renderStyle == GraphRenderStyle.FillCurve)
                                    {
                                    // FillCurve draws the segment in the line colour and fills the
                                    // area under it with the fill colour, using the bitmap height.
                                    Unsafe.LineToFill(backBufferStart, backBufferStride, x1,
                                        y1, x2, y2, pixelHeight, rawColorFull, fillColor);
                                    }
                                else
                                    {

                                    // Plain curves get the thickness from RenderListItem; zero
                                    // draws a thin line.
                                    Unsafe.LineToThick(backBufferStart, backBufferStride, x1,
                                        y1, x2, y2, pixelWidth, pixelHeight, rawColorFull, curveThickness);
                                    }
                                }
                            else
                                {
                                DebugSettings.TraceWarning("index out of range during rendering");
                                }
                            }
                        }
                    break;
                    }

                // Step and Bar draw each sample as a flat top across its slot with a riser to the
                // next sample's height.
                case GraphRenderStyle.Step:
                case GraphRenderStyle.Bar:
                    {
                    for (int i = 0; i < data.Length - 1; i++)
                        {
                        if (!Single.IsNaN(data[i]) && !Single.IsNaN(data[i + 1]))
                            {
                            bool axisNotDefinedCurrent;
                            // Clip also reports when the current value is outside the axis; the
                            // flat top is then left out but the riser is still drawn.
                            float currentVal = Normalize.Clip(data[i], out axisNotDefinedCurrent);
                            float nextVal = Normalize.Clip(data[i + 1]);

                            double deX1 = Normalize.Validate(i * deX / pixelWidth);
                            double deX2 = Normalize.Validate((i + 1) * deX / pixelWidth);

                            if (axisMapping != null)
                                {
                                var values = new float[2];
                                // Here the slot's lower and upper edges are used rather than its
                                // centre, so each step spans its whole bin.
                                values[0] = dataAxis.GetLowerValue(i);
                                values[1] = dataAxis.GetUpperValue(i);
                                if (axisMapping.NormalizeValues(values, AxisOrientation.Horizontal, null, false, false))
                                    {
                                    values[0] = Normalize.Clip(values[0]);
                                    values[1] = Normalize.Clip(values[1]);

                                    if (!Normalize.IsValid(values[0]) || !Normalize.IsValid(values[1]))
                                        {
                                        continue;
                                        }

                                    deX1 = values[0];
                                    deX2 = values[1];
                                    }
                                }

                            double deV1 = Normalize.Validate(1 - currentVal);
                            double deV2 = Normalize.Validate(1 - nextVal);

                            int x1 = (int)(deX1 * maX);
                            int x2 = (int)(deX2 * maX);
                            int y1 = (int)(deV1 * maY);
                            int y2 = (int)(deV2 * maY);

                            if (x1 >= 0 && x1 <= maX && y1 >= 0 && y1 <= maY &&
                                    x2 >= 0 && x2 <= maX && y2 >= 0 && y2 <= maY)
                                {
                                if (!axisNotDefinedCurrent)
                                    {
                                    Unsafe.LineTo(backBufferStart, backBufferStride, x1, y1,
                                        x2, y1, rawColorFull);

                                    // A positive thickness doubles the top one row higher and,
                                    // below, the riser one column to the left.
                                    if (curveThickness > 0 && y1 - 1 >= 0)
                                        {
                                        Unsafe.LineTo(
                                                backBufferStart, backBufferStride,
                                                x1, y1 - 1,
                                                x2, y1 - 1,
                                                rawColorFull);
                                        }
                                    }

                                Unsafe.LineTo(backBufferStart, backBufferStride, x2, y1,
                                    x2, y2, rawColorFull);

                                if (curveThickness > 0 && x2 - 1 >= 0)
                                    {
                                    Unsafe.LineTo(backBufferStart, backBufferStride,
                                        x2 - 1, y1,
                                        x2 - 1, y2,
                                        rawColorFull);
                                    }

                                // Bars also get a left edge from just below the top down to the
                                // bottom row.
                                if (renderStyle == GraphRenderStyle.Bar)
                                    {
                                    y1++;

                                    if (x1 >= 0 && x1 <= maX && y1 >= 0 && y1 <= maY)
                                        {

                                        Unsafe.LineTo(backBufferStart, backBufferStride, x1, y1,
                                            x1, maY, rawColorFull);
                                        }

                                    // A non-zero fill colour fills the columns between the bar's
                                    // edges, leaving both edges in the line colour.
                                    if (fillColor > 0)
                                        {
                                        x1++;

                                        if (x1 >= 0 && x1 <= maX && y1 >= 0 && y1 <= maY)
                                            {
                                            for (int j = x1; j < x2; j++)
                                                {
                                                Unsafe.LineTo(backBufferStart, backBufferStride, j, y1,
                                                    j, maY, fillColor);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                    {
                    // The last sample has no neighbour for the loop above, so its step is drawn
                    // here as a flat top, plus both edges and the fill for Bar.
                    int i = data.Length - 1;
                    float currentVal = Normalize.Clip(data[i]);

                    if (!Single.IsNaN(currentVal))
                        {
                        double deX1 = Normalize.Validate(i * deX / pixelWidth);
                        double deX2 = Normalize.Validate((i + 1) * deX / pixelWidth);

                        if (axisMapping != null)
                            {
                            var values = new float[2];
                            values[0] = dataAxis.GetLowerValue(i);
                            values[1] = dataAxis.GetUpperValue(i);

                            if (axisMapping.NormalizeValues(values, AxisOrientation.Horizontal, null, false, false))
                                {
                                values[0] = Normalize.Clip(values[0]);
                                values[1] = Normalize.Clip(values[1]);

                                if (!Normalize.IsValid(values[0]) || !Normalize.IsValid(values[1]))
                                    {
                                    // An invalid mapped edge leaves the switch, so the last step
                                    // is not drawn and the method returns true.
                                    break;
                                    }
                                deX1 = values[0];
                                deX2 = values[1];
                                }
                            }

                        double deV = Normalize.Validate(1 - currentVal);
                        int x1 = (int)(deX1 * maX);
                        int x2 = (int)(deX2 * maX);
                        int y1 = (int)(deV * maY);

                        if (x1 >= 0 && x1 <= maX && y1 >= 0 && y1 <= maY && x2 >= 0 && x2 <= maX)
                            {
                            Unsafe.LineTo(backBufferStart, backBufferStride, x1, y1,
                                x2, y1, rawColorFull);
                            if (renderStyle == GraphRenderStyle.Bar)
                                {
                                y1++;

                                if (x1 >= 0 && x1 <= maX && y1 >= 0 && y1 <= maY)
                                    {
                                    Unsafe.LineTo(backBufferStart, backBufferStride, x1, y1,
                                        x1, maY, rawColorFull);
                                    }

                                if (fillColor > 0)
                                    {

                                    x1++;

                                    if (x1 >= 0 && x1 <= maX && y1 >= 0 && y1 <= maY)
                                        {
                                        for (int j = x1; j < x2; j++)
                                            {
                                            Unsafe.LineTo(backBufferStart, backBufferStride, j, y1,
                                                j, maY, fillColor);
                                            }
                                        }
                                    }

                                // Only the last bar gets a right edge; for the others the next
                                // bar's left edge closes them.
                                if (x2 >= 0 && x2 <= maX && y1 >= 0 && y1 <= maY)
                                    {
                                    Unsafe.LineTo(backBufferStart, backBufferStride, x2, y1,
                                        x2, maY, rawColorFull);
                                    }
                                }
                            }
                        }
                    }
                    break;
                    }
                }

            return true;
            }

        /// <summary>
        /// Draws one tolerance trace as a line with a band filled above it for the upper bound, or
        /// below it down to the bottom row for the lower bound.
        /// </summary>
        private static bool RenderTolerance(IGraphData data, bool isUpper, uint lineColor, uint fillColor,
            int backBufferStride, IntPtr backBufferStart, int pixelWidth, int pixelHeight, IAxisMapping axisMapping,
            IDataAxis primaryDataAxis)
            {
            if (data == null)
                {
                return false;
                }

            if (data.Length <= 0)
                {
                return false;
                }

            // Only simply aligned data can be drawn as a band; min/max and complex data are turned
            // away.
            if (data.Alignment != DataAlignment.Simple)
                {
                return false;
                }

            IDataAxis dataAxis = data.Axis;
            if (dataAxis == null)
                {
                dataAxis = primaryDataAxis;
                }

            if (dataAxis == null)
                {
                dataAxis = new IndexDataAxis(data.Length);
                }                   
            
            // Point placement follows Render's Curve case: slot centres by default, replaced by
            // the axis mapping when it gives valid fractions.
            int maX = pixelWidth - 1;
            int maY = pixelHeight - 1;
            double deX = ((double)pixelWidth) / data.Length;

            for (int i = 0; i < data.Length - 1; i++)
                {
                if (!Single.IsNaN(data[i]) && !Single.IsNaN(data[i + 1]))
                    {
                    double deX1 = Normalize.Validate(((i + 0.5) * deX) / pixelWidth);
                    double deX2 = Normalize.Validate(((i + 1.5) * deX) / pixelWidth);

                    if (axisMapping != null)
                        {
                        var values = new float[2];
                        values[0] = dataAxis.GetCenterValue(i);
                        values[1] = dataAxis.GetCenterValue(i + 1);
                        if (axisMapping.NormalizeValues(values, AxisOrientation.Horizontal, null, false, false))
                            {
                            if (!Normalize.IsValid(values[0]) || !Normalize.IsValid(values[1]))
                                {
                                continue;
                                }
                            deX1 = values[0];
                            deX2 = values[1];
                            }
                        }

                    // Segments with both ends below 0 or both above 1 are skipped, for upper and
                    // lower bands alike.
                    if (data[i] < 0 && data[i + 1] < 0)
                        {
                        continue;
                        }
                    if (data[i] > 1 && data[i + 1] > 1)
                        {
                        continue;
                        }

                    double dV1 = Normalize.Validate(1 - data[i]);
                    double dV2 = Normalize.Validate(1 - data[i + 1]);

                    int x1 = (int)(deX1 * maX);
                    int x2 = (int)(deX2 * maX);
                    int y1 = (int)(dV1 * maY);
                    int y2 = (int)(dV2 * maY);

                    if (x1 >= 0 && x1 <= maX && y1 >= 0 && y1 <= maY && x2 >= 0 && x2 <= maX && y2 >= 0 && y2 <= maY)
                        {
                        if (isUpper)
                            {
                            Unsafe.LineToFillUp(backBufferStart, backBufferStride, x1, y1, x2,
                                y2, lineColor, fillColor);
                            }
                        else
                            {
                            // The lower band needs the bitmap height to know how far down to fill;
                            // the upper one fills towards row 0.
                            Unsafe.LineToFillDown(backBufferStart, backBufferStride, x1, y1, x2,
                                y2, pixelHeight, lineColor, fillColor);
                            }
                        }
                    }
                }

            return false;
            }
        }
    }
