using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

namespace PRIROLOR.Platform.Presentation.Contour;

/// <summary>
/// The debugger shows each instance as its runtime type name followed by the instance number taken
/// at construction, via the private DebuggerText property.
/// </summary>
[DebuggerDisplay("{DebuggerText}")]
public abstract class Graph : Shape, IContextMenuSupport, ICursorContainerInternal, ICursorContainer, IGraphStyleContainerInternal, IGraphStyleContainer, IDisposable
{
    #region Locals
    /// <summary>
    /// Shared by all instances. Each constructor increments it, but only Dispose(true) decrements
    /// it, so an instance that is only finalized and never disposed stays counted.
    /// </summary>
    private static int instanceCount = 0;

    /// <summary>
    /// Snapshot of instanceCount at construction, used only for DebuggerText. Because disposal
    /// decrements the shared counter, a later instance can receive the same number as a live one.
    /// </summary>
    private readonly int instanceNumber;
    /// <summary>
    /// Layer buffers, indexed as GetImageLayer maps them: 0 grid, 1 graph, 2 overlay mask, 3
    /// grippers, 4 overlays, 5 cursors. OnRender draws them in that index order, so the cursor
    /// layer ends up on top of all others.
    /// </summary>
    private readonly WriteableImage[] images = new WriteableImage[6];
    /// <summary>
    /// Set when TraceMousePicking is switched off, so that the next plain mouse move clears the hot
    /// state on all styles once; OnPreviewMouseMove then resets it to false.
    /// </summary>
    private bool clearHotOnceOnMouseMove;
    private bool traceMousePicking;
    /// <summary>
    /// Number of consecutive auto-repeat key-down events since the last fresh key press; it is
    /// handed to OnKeyDownRepeat so derived classes can speed up repeated actions.
    /// </summary>
    private uint keyDownRepeatCount;
    /// <summary>
    /// Cursor being dragged. It is set on left button down, read on every move, and cleared on left
    /// button up; null means no cursor drag is in progress.
    /// </summary>
    private ICursor dragCursor;
    /// <summary>
    /// Part of dragCursor that was hit (Left, Right or Body). The move handler may flip it between
    /// Left and Right when an edge is dragged past the other edge.
    /// </summary>
    private CursorHit dragCursorHit;
    /// <summary>
    /// Data index under the pointer when a body drag of a double-index cursor started. -1 means no
    /// anchor, and in that case body moves are ignored.
    /// </summary>
    private int dragCursorIndex = -1;
    /// <summary>
    /// Index1 and Index2 of the double-index cursor at the moment the body drag started. Each move
    /// adds its offset to these originals, so offsets do not accumulate from event to event.
    /// </summary>
    private int dragCursorIndex1 = -1;
    private int dragCursorIndex2 = -1;
    /// <summary>
    /// Gripper captured by left button down. While it is non-null, the move and up handlers deal
    /// only with it, and QueryCursorGrippers keeps showing its resize cursor.
    /// </summary>
    private Gripper dragGripper;
    /// <summary>
    /// Mapping between data values and pixels, passed to cursor hit tests and level normalization.
    /// Its setter redraws the grid and graph when the control is visible.
    /// </summary>
    private IAxisMapping axisMapping;
    private ITickmarksProvider tickmarksProvider;

    /// <summary>
    /// Area for the translucent overlay band. Rect.Empty means no band is drawn; its edges are
    /// converted to pixel indices by Normalize.ToIndex against the layer size.
    /// </summary>
    private Rect overlayMask = Rect.Empty;
    private bool isGridLinesVisible = true;

    /// <summary>
    /// All cursors owned by this graph, in insertion order. That order decides which cursor wins
    /// when several overlap the pointer; AddCursor rejects duplicates.
    /// </summary>
    protected readonly CursorCollection cursors = CursorCollection.Empty();
    /// <summary>
    /// Gripper series keyed by serie name. The dictionary stays null until the first
    /// AddGripperSerie, which is why every gripper member checks it for null.
    /// </summary>
    protected IDictionary<string, GripperSerie> grippers;

    /// <summary>
    /// Last cursor picked by a left button press, exposed through KeyboardCursor. The button-up
    /// handler does not clear it, so it outlives the drag.
    /// </summary>
    private ICursor keyboardCursor; 

    /// <summary>
    /// Once true, DefiningGeometry returns null, OnRender draws nothing, and a second Dispose call
    /// returns immediately.
    /// </summary>
    private bool disposed; 
    #endregion

    #region Delegates
    /// <summary>
    /// Handler signatures for the public events raised by the Notify methods. Both visibility
    /// events share GraphCursorIsVisibleChangedEventArgs.
    /// </summary>
    public delegate void CursorIsAdornerVisibleChangedEventHandler(object sender, GraphCursorIsVisibleChangedEventArgs e);

    public delegate void CursorIsVisibleChangedEventHandler(object sender, GraphCursorIsVisibleChangedEventArgs e);

    public delegate void CursorPositionChangedEventHandler(object sender, GraphCursorPositionChangedEventArgs e);

    public delegate void CursorSynchronizingEventHandler(object sender, CursorSynchronizingEventArgs e);

    public delegate void GraphStyleChangedEventHandler(object sender, GraphStyleChangedEventArgs e);

    public delegate void GraphStyleCountChangedEventHandler(object sender, GraphStyleCountChangedEventArgs e);

    public delegate void GripperDragCompletedEventHandler(object sender, GripperDragCompletedEventArgs e);

    public delegate void GripperDragStartedEventHandler(object sender, GripperDragStartedEventArgs e);

    public delegate void GripperPositionChangedEventHandler(object sender, GripperPositionChangedEventArgs e);
    #endregion

    #region Public Interface

    #region Construction

    /// <summary>
    /// Builds the six empty layer images. Their pixel buffers are only allocated later, in
    /// DefiningGeometry, once the actual size is known.
    /// </summary>
    public Graph()
    {
        Graph.instanceCount++;
        this.instanceNumber = Graph.instanceCount;

        this.images[0] = new WriteableImage();
        this.images[1] = new WriteableImage();
        this.images[2] = new WriteableImage();
        this.images[3] = new WriteableImage();
        this.images[4] = new WriteableImage();
        this.images[5] = new WriteableImage();

        // The graph must be able to take keyboard focus, or OnPreviewKeyDown and the keyboard
        // cursor would never see keys; the null focus style hides the dotted focus rectangle.
        Focusable = true;
        FocusVisualStyle = null;

        // Lets the CopyAutomationStatus command run on this element at any time; the context menu
        // item added in OnMergeMenu uses the same command.
        CommandBindings.Add(new CommandBinding(CompositeCommands.CopyAutomationStatus, CompositeCommands.CopyAutomationStatusCommandExecuted, CompositeCommands.CanExecuteAlways));
    }

    /// <summary>
    /// Same as the default constructor, but also sets the element Name, which lookups by name and
    /// automation can use.
    /// </summary>
    public Graph(string name)
        : this()
    {
        this.Name = name;
    }

    /// <summary>
    /// The finalizer path only sets the disposed flag; bindings, cursors and images are left alone,
    /// and instanceCount is not decremented.
    /// </summary>
    ~Graph()
    {
        this.Dispose(false);
    }

    /// <summary>
    /// Current value of the shared construction counter, which is decremented only when Dispose is
    /// called explicitly.
    /// </summary>
    public static int InstanceCount
    {
        get { return instanceCount; }
    }

    #endregion

    #region Overrides

    /// <summary>
    /// Besides returning the outline, this getter resizes every layer buffer to the current actual
    /// size in device pixels. It therefore has to run before painting, or the renderers and hit
    /// tests would work on stale bitmap sizes.
    /// </summary>
    protected override Geometry DefiningGeometry
    {
        get
        {
            if (this.disposed)
            {
                return null;
            }

            // A plain rectangle covering the whole ActualWidth by ActualHeight area, because all
            // visible content comes from the bitmaps drawn in OnRender.
            var geometry = GeometryBuilder.CreateRectangle(this.ActualWidth, this.ActualHeight);

            // Specify image resolution.
            var pixelSize = Screen.GetPixelSizeOrEmpty(this.ActualWidth, this.ActualHeight, this);
            this.images[0].InitializeSource(pixelSize, false);
            this.images[1].InitializeSource(pixelSize, false);
            this.images[2].InitializeSource(pixelSize, false);
            this.images[3].InitializeSource(pixelSize, false);
            this.images[4].InitializeSource(pixelSize, false);
            this.images[5].InitializeSource(pixelSize, false);

            return geometry;
        }
    }

    /// <summary>
    /// Walks the visible series and their hit-testable grippers in dictionary enumeration order,
    /// and returns the first one whose ContainsPoint accepts the device-pixel point. It returns
    /// null when there are no grippers, no gripper bitmap, or no hit.
    /// </summary>
    private Gripper GetHitGripper(Point p)
    {
        if (this.grippers == null)
        {
            return null;
        }

        if (this.grippers.Count <= 0)
        {
            return null;
        }

        // The gripper layer is needed only for its pixel size, which ContainsPoint takes together
        // with the point.
        var bitmap = this.GetBitmapLayer(GraphImageLayer.Grippers);
        if (bitmap == null)
        {
            return null;
        }

        var size = new PixelSize(bitmap.PixelWidth, bitmap.PixelHeight);
        // Converts the WPF position in device-independent units into bitmap pixel coordinates, so
        // it matches the layer's resolution.
        var point = Screen.GetPixelPoint(p, this);

        foreach (var serie in this.grippers.Values)
        {
            if (serie == null)
            {
                continue;
            }

            if (!serie.IsVisible)
            {
                continue;
            }

            foreach (Gripper gripper in serie)
            {
                if (gripper == null)
                {
                    continue;
                }

                if (!gripper.IsHitTestVisible)
                {
                    continue;
                }

                if (gripper.ContainsPoint(point, size))
                {
                    return gripper;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Entry point from IContextMenuSupport. It returns how many items OnMergeMenu adds, or would
    /// add when dryRun is true, so callers can plan separators.
    /// </summary>
    public int MergeMenu(ContextMenu contextMenu, bool dryRun)
    {
        return this.OnMergeMenu(contextMenu, dryRun);
    }

    #endregion

    #region Handling Mouse

    /// <summary>
    /// Chooses the mouse pointer for grippers. During a drag the captured gripper is used even when
    /// the pointer has left it, so the resize pointer does not flicker.
    /// </summary>
    private bool QueryCursorGrippers(Point p, QueryCursorEventArgs e)
    {
        if (this.grippers == null)
        {
            return false;
        }

        if (this.grippers.Count <= 0)
        {
            return false;
        }

        var gripper = this.dragGripper;

        if (gripper == null)
        {
            gripper = this.GetHitGripper(p);
        }

        if (gripper == null)
        {
            return false;
        }

        if (!gripper.IsHitTestVisible)
        {
            return false;
        }

        // Fixed grippers cannot move, so returning false lets the cursor and graph checks choose
        // the pointer instead.
        if (gripper.Alignment == GripperAlignment.Fixed)
        {
            return false;
        }

        // A gripper pinned horizontally can only move up and down, hence the north-south arrow;
        // one pinned vertically gets the east-west arrow. Any other alignment keeps the current
        // pointer but still counts as handled.
        if (gripper.Alignment == GripperAlignment.FixedHorizontal)
        {
            e.Cursor = Cursors.SizeNS;
        }

        if (gripper.Alignment == GripperAlignment.FixedVertical)
        {
            e.Cursor = Cursors.SizeWE;
        }

        if (gripper.Alignment == GripperAlignment.Free)
        {
            e.Cursor = Cursors.SizeAll;
        }

        return true;
    }

    /// <summary>
    /// Chooses the mouse pointer for cursors. It prefers the cursor being dragged and its stored
    /// hit part, and otherwise hit-tests without the main-cursor fallback, so empty areas do not
    /// get a cursor pointer.
    /// </summary>
    private bool QueryCursorCursors(Point p, QueryCursorEventArgs e)
    {
        if (!this.cursors.Any())
        {
            return false;
        }

        var cursor = this.dragCursor;
        var cursorHit = this.dragCursorHit;

        if (cursor == null)
        {
            cursor = this.GetHitCursor(p, false, out cursorHit);
        }

        if (cursor == null)
        {
            return false;
        }

        var handleCursor = cursor as IGraphCursor;
        if (handleCursor == null)
        {
            return false;
        }

        // Edges of a cursor resize sideways, and the body moves it, so it gets a hand. A hit part
        // other than Left, Right or Body leaves the pointer as it is but still returns true.
        if ((cursorHit == CursorHit.Left) || (cursorHit == CursorHit.Right))
        {
            e.Cursor = Cursors.SizeWE;
        }

        if (cursorHit == CursorHit.Body)
        {
            e.Cursor = Cursors.Hand;
        }

        return true;
    }

    /// <summary>
    /// Shows a hand over a pickable trace. It is subject to all of GetHitGraph's conditions,
    /// including IsGraphHitTestEnabled and the style count rule.
    /// </summary>
    private bool QueryCursorGraph(Point p, QueryCursorEventArgs e)
    {
        int index;
        var style = this.GetHitGraph(p, out index);
        if (style == null)
        {
            return false;
        }

        e.Cursor = Cursors.Hand;
        return true;
    }

    /// <summary>
    /// Tests each visible IGraphCursor in collection order against the cursor layer, using the
    /// first data set with values and the axis mapping, and returns the first hit with its part in
    /// hit.
    /// </summary>
    private ICursor GetHitCursor(Point p, bool defaultMain, out CursorHit hit)
        // Will return a soft cursor in defaultMain if no other cusor is hit
    {
        hit = CursorHit.None;

        if (!this.cursors.Any())
        {
            return null;
        }

        var bitmap = this.GetBitmapLayer(GraphImageLayer.Cursors);
        if (bitmap == null)
        {
            return null;
        }

        var point = Screen.GetPixelPoint(p, this);
        // Null when no data set has values. The cursor's HitTest receives it as is.
        var graphData = this.GetDataOrEmpty().FirstOrDefault();

        foreach (var cursor in this.cursors)
        {
            var graphCursor = cursor as IGraphCursor;
            if (graphCursor == null)
            {
                continue;
            }

            if (!graphCursor.IsVisible)
            {
                continue;
            }

            var h = graphCursor.HitTest(point, bitmap, graphData, this.AxisMapping);
            if (h == CursorHit.None)
            {
                continue;
            }

            hit = h;
            return graphCursor;
        }

        // Did not return means no hits, not visible, or no cursors

        if (defaultMain)
        {
            // Fallback: the main cursor is returned with hit left at None, so callers see a cursor
            // without a specific part. For a double-index cursor, the press handler therefore
            // records no body anchor.
            var mainCursor = this.FindFirstCursorOfType<IMainGraphCursor>();
            if (mainCursor != null)
            {
                if (mainCursor.IsVisible)
                {
                    return mainCursor;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Finds the graph style whose trace colour appears under the pointer. It returns null with
    /// index -1 when hit testing is disabled, a layer or the styles are missing, or no matching
    /// pixel is found.
    /// </summary>
    private IGraphStyle GetHitGraph(Point p, out int index)
    {
        index = -1;

        if (!this.IsGraphHitTestEnabled)
        {
            return null;
        }

        var bitmap = this.GetBitmapLayer(GraphImageLayer.Graph);
        if (bitmap == null)
        {
            return null;
        }

        if (this.GraphStyles == null)
        {
            return null;
        }

        // Pick mode when composite control in single trace legend select mode
        var localTraceMousePicking = false;
        // When the graph sits inside a CompositeGraph whose single-trace selection is LegendTrace,
        // picking is allowed even with a single style; otherwise at least two styles are required.
        var composite = this.FindFirstVisualParentOfType<CompositeGraph>();
        if (composite != null)
        {
            localTraceMousePicking = composite.SingleTraceSelection == SingleTraceSelection.LegendTrace;
        }

        // Disqualify when: !localTraceMousePicking && Styles.Count <= 1
        if (!localTraceMousePicking)
        {
            if (this.GraphStyles.Count <= 1)
            {
                return null;
            }
        }

        // Get closest graph based on smallest vertical pixel difference within a window
        // area of size pixWindow x pixWindow pixels centered around p

        var pixPoint = Screen.GetPixelPoint(p, this);

        var pixBytePerRow = bitmap.BackBufferStride;
        var pixBuffer = bitmap.BackBuffer;
        var pixWidth = bitmap.PixelWidth;
        var pixHeight = bitmap.PixelHeight;
        // The window is 13 pixels wide and high, and 13 / 2 is 6 in integer division. For a
        // pointer at pixel (100, 50), this gives x1 = 94, y1 = 44, x2 = 107, y2 = 57, covering
        // columns 94 to 106.
        var pixWindow = 13; // In pixels, not bytes

        // Sanitize Window
        var x1 = pixPoint.X - (pixWindow / 2);
        var y1 = pixPoint.Y - (pixWindow / 2);
        // Near the left or top edge the window is moved inward rather than shrunk. A pointer at x
        // = 3 gives x1 = -3, which becomes 0, so columns 0 to 12 are scanned.
        if (x1 < 0)
        {
            x1 = 0;
        }

        if (y1 < 0)
        {
            y1 = 0;
        }

        var x2 = x1 + pixWindow;
        // Near the right or bottom edge there is no such shift: on a 200-pixel-wide layer, a
        // pointer at x = 195 gives x2 = 202 > 199, and no trace is reported there.
        if (x2 > (pixWidth - 1))
        {
            return null;
        }

        var y2 = y1 + pixWindow;
        if (y2 > (pixHeight - 1))
        {
            return null;
        }

        // Copies the 13 by 13 block row by row into a flat array, so the pixel at window column x
        // and row y sits at y * 13 + x.
        var pix = Unsafe.GetPixelRect(pixBuffer, pixBytePerRow, x1, y1, pixWindow, pixWindow);

        // Pick closest listed graph and exit the loops early if possible

        for (var y = 0; y < pixWindow; y++)
        {
            var j = y * pixWindow;
            for (var x = 0; x < pixWindow; x++)
            {
                var p2 = pix[j + x];
                // The top byte is treated as alpha. Only non-zero pixels with alpha 255 or the
                // reference-curve opacity count, so pixels with any other alpha are skipped.
                var a = (byte)(p2 >> 24);
                if (p2 > 0)
                {
                    if ((a == 255) || (a == ColorManager.ReferenceCurveOpasity))
                    {
                        // The low 24 bits hold the colour without alpha. The style is then found
                        // by colour alone, and GetWithColor also supplies its index.
                        var intColor = p2 & 0x00FFFFFF;
                        var color = ColorManager.GetColor(intColor);
                        return this.GraphStyles.GetWithColor(color, out index);
                    }
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Maps a pixel point to a data index for index cursors. The base version reports no mapping,
    /// so in the base class index cursors never move on press or drag.
    /// </summary>
    protected virtual bool GetCursorIndexFromPixelPoint(PixelPoint p, out int index)
    {
        index = 0;
        return false;
    }

    /// <summary>
    /// Maps a pixel point to a level value for level cursors, using the given axis mapping; the
    /// base version reports no mapping.
    /// </summary>
    protected virtual bool GetCursorLevelFromPixelPoint(PixelPoint p, IAxisMapping axisMapping, out double level)
    {
        level = 0;
        return false;
    }

    /// <summary>
    /// Picks at most one target per press, in priority order: a gripper, then a trace that is not
    /// yet bold, then a cursor. Only the gripper path marks the event handled, so the other two let
    /// it continue to route.
    /// </summary>
    protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
    {
        base.OnPreviewMouseLeftButtonDown(e);

        var gripper = this.GetHitGripper(e.GetPosition(this));
        if (gripper != null)
        {
            // Prepare local draggable state:
            gripper.IsDragging = true;
            this.dragGripper = gripper;
            this.CaptureMouse();

            // Prepare eventargs:
            var pixelSize = PixelSize.Empty;
            // Listeners get the gripper layer's pixel size, or PixelSize.Empty when the layer has
            // no bitmap, so they can convert the gripper position themselves.
            var bitmap = this.GetBitmapLayer(GraphImageLayer.Grippers);
            if (bitmap != null)
            {
                pixelSize = new PixelSize(bitmap.PixelWidth, bitmap.PixelHeight);
            }

            this.NotifyGripperDragStarted(this.dragGripper, pixelSize);

            // Update Gripper image:
            this.RenderGrippers();

            e.Handled = true;
            return;
        }

        // Try bold graph style
        var p = e.GetPosition(this);
        var point = Screen.GetPixelPoint(p, this);
        int styleIndex;
        var style = this.GetHitGraph(p, out styleIndex);
        // A trace that is already bold falls through to the cursor check, so a second click on it
        // can still grab a cursor.
        if ((style != null) && (!style.IsBold))
        {
            // Bolding needs the internal collection interface. Without it nothing is bolded, but
            // the selection layers are still redrawn and the press ends here.
            var internalStyles = this.GraphStyles as IGraphStyleCollectionInternal;

            if (internalStyles != null)
            {
                internalStyles.ClearBold(styleIndex, this); // Clear any previous constant bold
                internalStyles.SetBold(styleIndex, true, this); // Bold for hot cursor
            }

            this.RenderSelectionLayers(); // All selection visuals
            return;
        }

        // Try but don't require cursor default main:
        CursorHit hit;
        // Passing true means a press that misses every cursor still falls back to a visible main
        // cursor, if there is one.
        var cursor = this.GetHitCursor(p, true, out hit);
        if (cursor != null)
        {
            // Remembered for keyboard handling even if the press turns out not to be a drag.
            this.keyboardCursor = cursor;

            // Prepare local draggable state:
            this.dragCursor = cursor;
            this.dragCursorHit = hit;
            // Capture is taken for any picked cursor, including level cursors, which are only
            // moved later in OnPreviewMouseMove.
            this.CaptureMouse();

            // A single-index cursor jumps to the pressed position at once, so a plain click moves
            // it without any drag.
            if (cursor is ISingleIndexCursor singleIndexCursor)
            {
                var index = 0;
                if (this.GetCursorIndexFromPixelPoint(point, out index))
                {
                    singleIndexCursor.SetIndex(index, this);
                }
                return;
            }

            // For a double-index cursor, an edge press only starts the drag, and the edge follows
            // the pointer on move. A body press also records the anchor and the original indices
            // used to shift both edges together.
            if (cursor is IDoubleIndexCursor doubleIndexCursor)
            {
                if (hit == CursorHit.Body)
                {
                    // Another gesture for double cursor: simple mouse down
                    // (without the need of exact cursor hitting).

                    //get the orignal index before extending
                    this.dragCursorIndex1 = doubleIndexCursor.Index1;
                    this.dragCursorIndex2 = doubleIndexCursor.Index2;

                    var index = 0;
                    if (this.GetCursorIndexFromPixelPoint(point, out index))
                    {
                        // If no index can be derived here, dragCursorIndex stays -1, and body
                        // drags are ignored for this press.
                        this.dragCursorIndex = index;
                    }                    
                }                
                return;                                         
            }
        }
    } //End of OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)

    /// <summary>
    /// Ends whichever drag is active, gripper first. Both branches release the capture taken on
    /// press and mark the event handled; a release with no drag is left unhandled.
    /// </summary>
    protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
    {
        base.OnPreviewMouseLeftButtonUp(e);

        if (this.dragGripper != null)
        {
            this.dragGripper.IsDragging = false;
            this.ReleaseMouseCapture();

            // Prepare eventargs:
            var pixelSize = PixelSize.Empty;
            var bitmap = this.GetBitmapLayer(GraphImageLayer.Grippers);
            if (bitmap != null)
            {
                pixelSize = new PixelSize(bitmap.PixelWidth, bitmap.PixelHeight);
            }

            // The completed event and the redraw run while dragGripper still refers to the
            // gripper, and IsDragging is already false, so the gripper is drawn in its resting
            // state.
            this.NotifyGripperDragCompleted(this.dragGripper, pixelSize);

            // Update Gripper image:
            this.RenderGrippers();
            this.dragGripper = null;

            e.Handled = true;
            return;
        }

        if (this.dragCursor != null)
        {
            this.ReleaseMouseCapture();

            this.RenderCursors(false);

            // Clear local draggable state:
            this.dragCursor = null;
            this.dragCursorHit = CursorHit.None;
            this.dragCursorIndex = -1;
            this.dragCursorIndex1 = -1;
            this.dragCursorIndex2 = -1;

            e.Handled = true;
            return;
        }
    }

    /// <summary>
    /// When true, plain mouse moves mark the trace under the pointer as hot. Switching it off
    /// schedules one clearing of hot states on the next move, and each change redraws the graph.
    /// </summary>
    protected bool TraceMousePicking
    {
        get
        {
            return this.traceMousePicking;
        }

        set
        {
            if (this.traceMousePicking == value)
            {
                return;
            }

            this.traceMousePicking = value;

            if (!this.traceMousePicking)
            {
                this.clearHotOnceOnMouseMove = true;
            }

            this.RenderGraph();
        }
    }

    /// <summary>
    /// Routes the move to the active drag target: the gripper if any, else the cursor. Only with no
    /// drag does it do trace hot-picking and the one-time hot clearing.
    /// </summary>
    protected override void OnPreviewMouseMove(MouseEventArgs e)
    {
        base.OnPreviewMouseMove(e);

        var p = e.GetPosition(this);
        var point = Screen.GetPixelPoint(p, this);

        if (this.dragGripper != null)
        {
            var bitmap = this.GetBitmapLayer(GraphImageLayer.Grippers);
            if (bitmap == null)
            {
                return;
            }

            var pixelSize = new PixelSize(bitmap.PixelWidth, bitmap.PixelHeight);
            // SetCenter works in pixels and reports whether the position really changed. Only then
            // are listeners notified, the layer redrawn, and the event handled.
            if (this.dragGripper.SetCenter(point, pixelSize))
            {
                var pixelSizeEA = new PixelSize(bitmap.PixelWidth, bitmap.PixelHeight);
                this.NotifyGripperPositionChanged(this.dragGripper, pixelSizeEA);
                this.RenderGrippers();

                e.Handled = true;
            }

            return;
        }

        if (this.dragCursor != null)
        {
            // A cursor drag needs data and a valid index: without data, or when no index can be
            // derived, the move is ignored. That includes level cursors, which are updated only
            // when an index is also available.
            var graphData = this.GetDataOrEmpty().FirstOrDefault();
            if (graphData == null)
            {
                return;
            }

            int index;
            if (!this.GetCursorIndexFromPixelPoint(point, out index))
            {
                return;
            }

            var singleIndexCursor = this.dragCursor as ISingleIndexCursor;
            if (singleIndexCursor != null)
            {
                singleIndexCursor.SetIndex(index, this);
                return;
            }

            var doubleIndexCursor = this.dragCursor as IDoubleIndexCursor;
            if (doubleIndexCursor != null)
            {
                // Dragging an edge moves that edge to the pointer index. band and invertedBand
                // hold the distance the edge travelled, used by the Ctrl variant below.
                if ((this.dragCursorHit == CursorHit.Left)
                    || (this.dragCursorHit == CursorHit.Right))
                {
                    int line1;
                    int line2;
                    int band;
                    int invertedBand;

                    // Example for a Left drag: Index1 = 10, Index2 = 30, pointer at index 5. This
                    // gives line1 = 5, line2 = 30, band = 10 - 5 = 5, invertedBand = 0.
                    if (this.dragCursorHit == CursorHit.Left)
                    {
                        line1 = index;
                        line2 = doubleIndexCursor.Index2;
                        band = doubleIndexCursor.Index1 - index;
                        invertedBand = 0;
                    }
                    else
                    {                  
                        line1 = doubleIndexCursor.Index1;
                        line2 = index;
                        band = 0;
                        invertedBand = doubleIndexCursor.Index2 - index;
                    }

                    if (line1 > line2)
                    {
                        // Have to flip the drag axis point and flip the hit

                        Normalize.Swap(ref line1, ref line2);
                        Normalize.Swap(ref band, ref invertedBand);

                        this.dragCursorHit = this.dragCursorHit == CursorHit.Right ? CursorHit.Left : CursorHit.Right;
                    }

                    // With Ctrl held, the opposite edge is moved by the same amount in the
                    // mirrored direction. In the Left example, line2 = 30 + 5 = 35, so the range
                    // widens from 10..30 to 5..35.
                    if (KeyboardHelper.IsCtrlDown)
                    {
                        // Dragging a band, not a line
                        line1 += invertedBand;
                        line2 += band;
                    }

                    doubleIndexCursor.SetIndex(line1, line2, this);
                    return;
                }

                // For a body drag, both original edges are shifted by the pointer's offset from
                // the anchor. Example: anchor 20 with original edges 10 and 30; pointer at 25
                // gives delta 5 and edges 15 and 35.
                if (this.dragCursorHit == CursorHit.Body)
                {
                    if ((this.dragCursorIndex >= 0) && (index != this.dragCursorIndex))
                    {
                        var delta = index - this.dragCursorIndex;
                        var index1 = this.dragCursorIndex1 + delta;
                        var index2 = this.dragCursorIndex2 + delta;

                        // Hold line length constant when passing boundary:
                        var length = index2 - index1;
                        // Clamping keeps the width constant. With 40 samples, a pointer at 35
                        // gives 25 and 45; index2 is clamped to 39 and index1 becomes 19. A
                        // pointer at 5 gives -5 and 15, which become 0 and 20.
                        if (index1 < 0)
                        {
                            index1 = 0;
                            index2 = index1 + length;
                        }

                        if (index2 > graphData.Length - 1)
                        {
                            index2 = graphData.Length - 1;
                            index1 = index2 - length;
                        }

                        doubleIndexCursor.SetIndex(index1, index2, this);
                    }
                }
            }

            // Reached for double-index cursors too, after their body branch, but the level is set
            // only if the dragged cursor also implements ILevelGraphCursor.
            var levelCursor = this.dragCursor as ILevelGraphCursor;
            if (levelCursor != null)
            {
                var level = 0d;
                if (this.GetCursorLevelFromPixelPoint(point, this.AxisMapping, out level))
                {
                    levelCursor.SetLevel(level, this);
                }
            }

            return;
        }

        if (this.traceMousePicking)
        {
            this.ColorPickGraph(p);
        }

        // Runs once after TraceMousePicking is switched off, then the flag is cleared on every
        // plain move.
        if (this.clearHotOnceOnMouseMove)
        {
            this.GraphStyles?.ClearHot(this);
        }

        this.clearHotOnceOnMouseMove = false;
    } // End of OnPreviewMouseMove

    /// <summary>
    /// The wheel is consumed only when the bold style actually moved, so otherwise the wheel event
    /// keeps routing to other elements.
    /// </summary>
    protected override void OnPreviewMouseWheel(MouseWheelEventArgs e)
    {
        base.OnPreviewMouseWheel(e);

        e.Handled = this.ScrollGraphStyles(e.Delta);
    }

    protected override void OnPreviewKeyDown(KeyEventArgs e)
    {
        base.OnPreviewKeyDown(e);

        // Auto-repeat events increase the count and a fresh press resets it to 0, so the first
        // press reaches OnKeyDownRepeat with 0.
        if (e.IsRepeat)
        {
            this.keyDownRepeatCount++;
        }
        else
        {
            this.keyDownRepeatCount = 0;
        }

        bool handled;
        this.OnKeyDownRepeat(e.Key, this.keyDownRepeatCount, out handled);
        e.Handled = handled;
    }

    /// <summary>
    /// Pointer priority is gripper, then cursor, then trace. When none applies, the pointer chosen
    /// by the base handler stays in place.
    /// </summary>
    protected override void OnQueryCursor(QueryCursorEventArgs e)
    {
        base.OnQueryCursor(e);

        var p = e.GetPosition(this);

        if (this.QueryCursorGrippers(p, e))
        {
            e.Handled = true;
            return;
        }

        if (this.QueryCursorCursors(p, e))
        {
            e.Handled = true;
            return;
        }

        if (this.QueryCursorGraph(p, e))
        {
            e.Handled = true;
            return;
        }
    }

    /// <summary>
    /// Derived classes opt in to wheel scrolling; in the base class, ScrollGraphStyles always
    /// returns false.
    /// </summary>
    protected virtual bool GetCanScrollGraphStyles()
    {
        return false;
    }

    /// <summary>
    /// Moves the bold mark one style forward for a positive dir and back for zero or a negative
    /// dir, clamped to the ends. When no style is bold it starts at index 0. It returns true and
    /// redraws only if ClearBold or SetBold reports a change.
    /// </summary>
    internal bool ScrollGraphStyles(int dir)
    {
        if (!this.GetCanScrollGraphStyles())
        {
            return false;
        }

        var internalStyles = this.GraphStyles as IGraphStyleCollectionInternal;
        if (internalStyles == null)
        {
            return false;
        }

        if (internalStyles.IsEmpty)
        {
            return false;
        }

        if (internalStyles.Count <= 1)
        {
            return false;
        }

        int index;
        var boldStyle = internalStyles.GetBold(out index);
        if (boldStyle == null)
        {
            index = 0;
        }
        else
        {
            // Example with four styles: bold at 3 and dir > 0 gives 4, which is clamped back to 3;
            // bold at 0 and dir < 0 gives -1, which becomes 0. At either end the index does not
            // change.
            if (dir > 0)
            {
                index++;
            }
            else
            {
                index--;
            }

            if (index < 0)
            {
                index = 0;
            }

            if (index > internalStyles.Count - 1)
            {
                index = internalStyles.Count - 1;
            }
        }

        var changed = false;
        if (index != -1)
        {
            if (internalStyles.ClearBold(index, this, false, true))
            {
                changed = true;
            }

            if (internalStyles.SetBold(index, true, this, false, false))
            {
                changed = true;
            }
        }

        if (changed)
        {
            this.RenderSelectionLayers();
            return true;
        }

        return false;
    }

    /// <summary>
    /// Hot state is cleared on every style first, then set on the trace under the pointer. The
    /// graph is redrawn only if either step reports a change, which avoids repainting on every
    /// pixel of movement.
    /// </summary>
    private void ColorPickGraph(Point p)
    {
        if (this.GraphStyles == null)
        {
            return;
        }

        var render = this.GraphStyles.ClearHot(this);

        int index;
        var style = this.GetHitGraph(p, out index);
        if ((style != null) && this.GraphStyles.SetHot(index, true, this))
        {
            render = true;
        }

        if (render)
        {
            this.RenderGraph();
        }
    }

    #endregion

    #region Event Handling

    public event GripperDragStartedEventHandler GripperDragStarted;

    /// <summary>
    /// Each Notify method raises its event synchronously on the calling thread, with this graph as
    /// sender, and does nothing when there are no subscribers.
    /// </summary>
    protected void NotifyGripperDragStarted(IGripper gripper, PixelSize pixelSize)
    {
        if (this.GripperDragStarted != null)
        {
            this.GripperDragStarted(this, new GripperDragStartedEventArgs(gripper, pixelSize));
        }
    }

    public event GripperDragCompletedEventHandler GripperDragCompleted;

    protected void NotifyGripperDragCompleted(IGripper gripper, PixelSize pixelSize)
    {
        if (this.GripperDragCompleted != null)
        {
            this.GripperDragCompleted(this, new GripperDragCompletedEventArgs(gripper, pixelSize));
        }
    }

    public event GripperPositionChangedEventHandler GripperPositionChanged;

    protected void NotifyGripperPositionChanged(IGripper gripper, PixelSize pixelSize)
    {
        if (this.GripperPositionChanged != null)
        {
            this.GripperPositionChanged(this, new GripperPositionChangedEventArgs(gripper, pixelSize));
        }
    }

    public event CursorPositionChangedEventHandler CursorPositionChanged;

    protected void NotifyCursorPositionChanged(ICursor cursor, IGraphData graphData, bool synchronizing)
    {
        if (this.CursorPositionChanged != null)
        {
            // The event args also carry whether this is a secondary graph, as reported by the
            // overridable GetIsSecondary.
            this.CursorPositionChanged(this, new GraphCursorPositionChangedEventArgs(cursor, graphData, this.GetIsSecondary(), synchronizing));
        }
    }

    public event CursorIsVisibleChangedEventHandler CursorIsVisibleChanged;

    protected void NotifyCursorIsVisibleChanged(ICursor cursor)
    {
        if (this.CursorIsVisibleChanged != null)
        {
            this.CursorIsVisibleChanged(this, new GraphCursorIsVisibleChangedEventArgs(cursor));
        }
    }

    public event CursorIsAdornerVisibleChangedEventHandler CursorIsAdornerVisibleChanged;

    protected void NotifyCursorIsAdornerVisibleChanged(ICursor cursor)
    {
        if (this.CursorIsAdornerVisibleChanged != null)
        {
            this.CursorIsAdornerVisibleChanged(this, new GraphCursorIsVisibleChangedEventArgs(cursor));
        }
    }

    public event GraphStyleChangedEventHandler GraphStyleChanged;

    protected void NotifyGraphStyleChanged(IGraphStyle style, int index, bool isBoldChanged, bool isHotChanged, bool isColorChanged, bool isSync, bool pendingStyleChangeExists)
    {
        if (this.GraphStyleChanged != null)
        {
            this.GraphStyleChanged(this, new GraphStyleChangedEventArgs(style, index, isBoldChanged, isHotChanged, isColorChanged, isSync, pendingStyleChangeExists));
        }
    }

    public event GraphStyleCountChangedEventHandler GraphStyleCountChanged;

    protected void NotifyGraphStyleCountChanged(int newCount)
    {
        if (this.GraphStyleCountChanged != null)
        {
            this.GraphStyleCountChanged(this, new GraphStyleCountChangedEventArgs(newCount));
        }
    }

    public event CursorSynchronizingEventHandler CursorSynchronizing;

    protected void NotifyCursorSynchronizing(ICursor cursor, float value, string unit)
    {
        if (this.CursorSynchronizing != null)
        {
            this.CursorSynchronizing(this, new CursorSynchronizingEventArgs(cursor, value, unit));
        }
    }

    #endregion

    #region Dependency Properties and Render Related
    /// <summary>
    /// Default is RenderSelectionMode.Bold
    /// </summary>
    public static DependencyProperty RenderSelectionModeProperty = DependencyProperty.Register(
        "RenderSelectionMode",
        typeof(RenderSelectionMode),
        typeof(Graph),
        new PropertyMetadata(RenderSelectionMode.Bold, OnRenderSelectionModeChanged));

    public RenderSelectionMode RenderSelectionMode
    {
        get { return (RenderSelectionMode)this.GetValue(RenderSelectionModeProperty); }
        set { this.SetValue(RenderSelectionModeProperty, value); }
    }

    /// <summary>
    /// Selection mode affects how bold and hot traces and cursors are drawn, so both selection
    /// layers are repainted.
    /// </summary>
    private static void OnRenderSelectionModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var graph = d as Graph;
        if (graph == null)
        {
            return;
        }

        graph.RenderSelectionLayers();
    }

    public static DependencyProperty GraphStylesProperty = DependencyProperty.Register(
        "GraphStyles",
        typeof(IGraphStyleCollection),
        typeof(Graph),
        new PropertyMetadata(null, OnGraphStylesChanged));

    public IGraphStyleCollection GraphStyles
    {
        get { return (IGraphStyleCollection)this.GetValue(GraphStylesProperty); }
        set { this.SetValue(GraphStylesProperty, value); }
    }

    /// <summary>
    /// A new collection, or null, reports its count (0 for null) before the graph is repainted;
    /// this also runs when OnNewData or HandleColorsChanged replace the styles.
    /// </summary>
    private static void OnGraphStylesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var graph = d as Graph;
        if (graph == null)
        {
            return;
        }

        var collection = e.NewValue as IGraphStyleCollection;
        var count = collection != null ? collection.Count : 0;
        graph.NotifyGraphStyleCountChanged(count);
        graph.RenderGraph();
    }

    public static DependencyProperty OverlaysProperty = DependencyProperty.Register(
        "Overlays",
        typeof(IGraphDataCollection),
        typeof(Graph),
        new PropertyMetadata(null, OnOverlaysChanged));

    public IGraphDataCollection Overlays
    {
        get { return (IGraphDataCollection)this.GetValue(OverlaysProperty); }
        set { this.SetValue(OverlaysProperty, value); }
    }

    private static void OnOverlaysChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var graph = d as Graph;
        if (graph == null)
        {
            return;
        }

        graph.RenderOverlays();
    }

    public static DependencyProperty RenderStyleProperty = DependencyProperty.Register(
        "RenderStyle",
        typeof(GraphRenderStyle),
        typeof(Graph),
        new PropertyMetadata(GraphRenderStyle.Curve, OnRenderStyleChanged));

    public GraphRenderStyle RenderStyle
    {
        get { return (GraphRenderStyle)this.GetValue(RenderStyleProperty); }
        set { this.SetValue(RenderStyleProperty, value); }
    }

    private static void OnRenderStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var graph = d as Graph;
        if (graph == null)
        {
            return;
        }

        graph.RenderGraph();
    }

    /// <summary>
    /// Shares the RenderStyle callback, so any change just repaints the graph. OverlayedRenderStyle
    /// is derived from RenderStyle and does not read this property.
    /// </summary>
    public static DependencyProperty OverlayRenderStyleProperty = DependencyProperty.Register(
        "OverlayRenderStyle",
        typeof(GraphRenderStyle?),
        typeof(Graph),
        new PropertyMetadata(null, OnRenderStyleChanged));

    public GraphRenderStyle? OverlayRenderStyle
    {
        get { return (GraphRenderStyle?)this.GetValue(OverlayRenderStyleProperty); }
        set { this.SetValue(OverlayRenderStyleProperty, value); }
    }

    /// <summary>
    /// Its value is read only once, while the metadata below is built during static initialization,
    /// so the default is false; later writes by the change callback do not alter that default.
    /// </summary>
    private static bool lastDoubleCurveThickness = false;

    public static DependencyProperty DoubleCurveThicknessProperty = DependencyProperty.Register(
        "DoubleCurveThickness",
        typeof(bool),
        typeof(Graph),
        new PropertyMetadata(lastDoubleCurveThickness, OnDoubleCurveThicknessChanged));

    public bool DoubleCurveThickness
    {
        get { return (bool)this.GetValue(DoubleCurveThicknessProperty); }
        set { this.SetValue(DoubleCurveThicknessProperty, value); }
    }

    private static void OnDoubleCurveThicknessChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var graph = d as Graph;
        if (graph == null)
        {
            return;
        }

        if (e.NewValue == null)
        {
            return;
        }

        if (e.NewValue.GetType() != typeof(bool))
        {
            return;
        }

        // Records the newest value from any graph; every instance shares this static field.
        lastDoubleCurveThickness = (bool)e.NewValue;

        if (graph.IsVisible)
        {
            graph.RenderGraph();
        }
    }

    /// <summary>
    /// All three opacities go through OnOpacityCoerce before the change callback sees them, so the
    /// callback always receives a value from 0 to 1.
    /// </summary>
    public static DependencyProperty CurveOpacityProperty = DependencyProperty.Register(
        "CurveOpacity",
        typeof(double),
        typeof(Graph),
        new PropertyMetadata(1d, OnCurveOpacityChanged, OnOpacityCoerce));

    public double CurveOpacity
    {
        get { return (double)this.GetValue(CurveOpacityProperty); }
        set { this.SetValue(CurveOpacityProperty, value); }
    }

    private static void OnCurveOpacityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var graph = d as Graph;
        if (graph == null)
        {
            return;
        }

        if (e.NewValue == null)
        {
            return;
        }

        if (e.NewValue.GetType() != typeof(double))
        {
            return;
        }

        // Invisible graphs skip the repaint; becoming visible later triggers InvalidateVisual in
        // OnPropertyChanged, which repaints every layer.
        if (graph.IsVisible)
        {
            graph.RenderGraph();
        }
    }

    public static DependencyProperty CursorOpacityProperty = DependencyProperty.Register(
        "CursorOpacity",
        typeof(double),
        typeof(Graph),
        new PropertyMetadata(1d, OnCursorOpacityChanged, OnOpacityCoerce));

    public double CursorOpacity
    {
        get { return (double)this.GetValue(CursorOpacityProperty); }
        set { this.SetValue(CursorOpacityProperty, value); }
    }

    private static void OnCursorOpacityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var graph = d as Graph;
        if (graph == null)
        {
            return;
        }

        if (e.NewValue == null)
        {
            return;
        }

        if (e.NewValue.GetType() != typeof(double))
        {
            return;
        }

        if (graph.IsVisible)
        {
            graph.RenderCursors(false);
        }
    }

    public static readonly DependencyProperty GridOpacityProperty = DependencyProperty.Register(
        "GridOpacity",
        typeof(double),
        typeof(Graph),
        new PropertyMetadata(0.15d, OnGridOpacityChanged, OnOpacityCoerce));

    public double GridOpacity
    {
        get { return (double)this.GetValue(GridOpacityProperty); }
        set { this.SetValue(GridOpacityProperty, value); }
    }

    private static void OnGridOpacityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var graph = d as Graph;
        if (graph == null)
        {
            return;
        }

        if (e.NewValue == null)
        {
            return;
        }

        if (e.NewValue.GetType() != typeof(double))
        {
            return;
        }

        if (graph.IsVisible)
        {
            graph.RenderGrid();
        }
    }

    /// <summary>
    /// Clamps opacity to 0..1: 1.4 becomes 1 and -0.2 becomes 0. A non-double value, or a target
    /// that is not a Graph, becomes 1. NaN fails both comparisons and is returned unchanged.
    /// </summary>
    private static object OnOpacityCoerce(DependencyObject d, object value)
    {
        var graph = d as Graph;
        if (graph == null)
        {
            return 1d;
        }

        if (value == null)
        {
            return 1d;
        }

        if (value.GetType() != typeof(double))
        {
            return 1d;
        }

        var opacity = (double)value;
        if (opacity > 1)
        {
            return 1d;
        }

        if (opacity < 0)
        {
            return 0d;
        }

        return opacity;
    }

    public static readonly DependencyProperty ColorsProperty = DependencyProperty.Register(
        "Colors",
        typeof(GraphColors),
        typeof(Graph),
        new PropertyMetadata(ColorManager.GraphColorsDefault, OnColorsChanged));

    public GraphColors Colors
    {
        get { return (GraphColors)this.GetValue(ColorsProperty); }
        set { this.SetValue(ColorsProperty, value); }
    }

    /// <summary>
    /// Colour changes rebuild the styles from the surrounding composite's data, so the new palette
    /// reaches each trace.
    /// </summary>
    private static void OnColorsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var graph = d as Graph;
        if (graph == null)
        {
            return;
        }

        graph.HandleColorsChanged();
    }

    /// <summary>
    /// Off by default, which makes GetHitGraph return null. That disables trace bolding on click,
    /// the hand pointer over traces, and trace hot-picking.
    /// </summary>
    public static readonly DependencyProperty IsGraphHitTestEnabledProperty = DependencyProperty.Register(
        "IsGraphHitTestEnabled",
        typeof(bool),
        typeof(Graph),
        new PropertyMetadata(false));

    public bool IsGraphHitTestEnabled
    {
        get { return (bool)this.GetValue(IsGraphHitTestEnabledProperty); }
        set { this.SetValue(IsGraphHitTestEnabledProperty, value); }
    }

    /// <summary>
    /// The setter repaints the mask layer right away, whether or not the graph is visible; an equal
    /// value does nothing.
    /// </summary>
    public Rect OverlayMask
    {
        get { return this.overlayMask; }
        set
        {
            if (this.overlayMask == value)
            {
                return;
            }

            this.overlayMask = value;
            this.RenderOverlayMask();
        }
    }

    internal IAxisMapping AxisMapping
    {
        get { return this.axisMapping; }
        set
        {
            if (this.axisMapping == value)
            {
                return;
            }

            this.axisMapping = value;

            if (this.IsVisible)
            {
                this.RenderGrid();
                this.RenderGraph();
            }
        }
    }

    public ITickmarksProvider TickmarksProvider
    {
        get { return this.tickmarksProvider; }
        set
        {
            if (this.tickmarksProvider == value)
            {
                return;
            }

            this.tickmarksProvider = value;

            if (this.IsVisible)
            {
                this.RenderGraph();
            }
        }
    }

    /// <summary>
    /// Flag to show or suppress grid lines, horizontal, vertical, ticks, tick text.
    /// Set before axis mapping to avoid render cycle.
    /// </summary>
    public bool IsGridLinesVisible
    {
        get { return this.isGridLinesVisible; }
        set
        {
            if (this.isGridLinesVisible == value)
            {
                return;
            }

            this.isGridLinesVisible = value;

            // Only turning grid lines on repaints here; turning them off is left for the next grid
            // repaint to pick up.
            if (this.isGridLinesVisible)
            {
                this.RenderGrid();
            }
        }
    }

    /// <summary>
    /// Make the horizontal grid line which corresponds to data value 0 visible.
    /// </summary>
    public bool IsHorizontalZeroGridLineVisible
    {
        get { return (bool)this.GetValue(IsHorizontalZeroGridLineVisibleProperty); }
        set { this.SetValue(IsHorizontalZeroGridLineVisibleProperty, value); }
    }

    /// <summary>
    /// Make the vertical grid line which corresponds to time value 0 visible.
    /// </summary>
    public bool IsVerticalZeroGridLineVisible
    {
        get { return (bool)this.GetValue(IsVerticalZeroGridLineVisibleProperty); }
        set { this.SetValue(IsVerticalZeroGridLineVisibleProperty, value); }
    }

    /// <summary>
    /// Both zero-line properties share one callback, which repaints the grid only when a line is
    /// switched on.
    /// </summary>
    public static DependencyProperty IsHorizontalZeroGridLineVisibleProperty = DependencyProperty.Register(
        "IsHorizontalZeroGridLineVisible",
        typeof(bool),
        typeof(Graph),
        new PropertyMetadata(false, OnIsAnyZeroGridLineVisibleChanged));

    public static DependencyProperty IsVerticalZeroGridLineVisibleProperty = DependencyProperty.Register(
        "IsVerticalZeroGridLineVisible",
        typeof(bool),
        typeof(Graph),
        new PropertyMetadata(true, OnIsAnyZeroGridLineVisibleChanged));

    private static void OnIsAnyZeroGridLineVisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var graph = d as Graph;
        if (graph == null)
        {
            return;
        }

        if (e.NewValue == null)
        {
            return;
        }

        if (e.NewValue.GetType() != typeof(bool))
        {
            return;
        }

        if ((bool)e.NewValue)
        {
            // Any suppressed grid change queues grid update.
            graph.RenderGrid();
        }
    }

    /// <summary>
    /// Renders the control through a VisualBrush into a 96-DPI bitmap sized in device pixels. At 96
    /// DPI the drawing rectangle in units equals the pixel size. It returns null when the pixel
    /// size cannot be determined.
    /// </summary>
    public BitmapSource CreateBitmap()
    {
        var pixelSize = Screen.GetPixelSize(this);
        if (!pixelSize.HasValue)
        {
            return null;
        }

        var bitmap = new RenderTargetBitmap(
            pixelSize.Value.Width,
            pixelSize.Value.Height,
            96,
            96,
            PixelFormats.Pbgra32);

        var drawingVisual = new DrawingVisual();

        using (var drawingContext = drawingVisual.RenderOpen())
        {
            var canvasBrush = new VisualBrush(this);
            drawingContext.DrawRectangle(canvasBrush, null, new Rect(0, 0, pixelSize.Value.Width, pixelSize.Value.Height));
        }

        bitmap.Render(drawingVisual);
        return bitmap;
    }
    #endregion

    #region Grippers
    /// <summary>
    /// Ignores a null serie, one without a name, or one whose name is already registered; in that
    /// last case the first registration stays, and nothing tells the caller.
    /// </summary>
    public void AddGripperSerie(GripperSerie serie, bool redraw)
    {
        if (serie == null)
        {
            return;
        }

        if (string.IsNullOrEmpty(serie.Name))
        {
            return;
        }

        if (this.grippers == null)
        {
            this.grippers = new Dictionary<string, GripperSerie>();
        }

        if (this.grippers.Keys.Contains(serie.Name))
        {
            return;
        }

        this.grippers.Add(serie.Name, serie);

        // The redraw uses Update with the gripper layer, which repaints only that layer.
        if (redraw)
        {
            this.Update(GraphImageLayer.Grippers);
        }
    }

    public void AddGripperSerie(GripperSerie serie)
    {
        this.AddGripperSerie(serie, true);
    }

    /// <summary>
    /// Lookup by exact name. It returns null for an empty name, when no series exist, or when the
    /// name is unknown.
    /// </summary>
    public GripperSerie FindGripperSerie(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return null;
        }

        if (this.grippers == null)
        {
            return null;
        }

        if (!this.grippers.Keys.Contains(name))
        {
            return null;
        }

        return this.grippers[name];
    }

    public T FindGripperSerieOfType<T>(string name) where T : GripperSerie
    {
        return this.FindGripperSerie(name) as T;
    }

    /// <summary>
    /// Returns the first matching serie in dictionary enumeration order, or null.
    /// </summary>
    public T FindFirstGripperSerieOfType<T>() where T : GripperSerie
    {
        if (this.grippers == null)
        {
            return null;
        }

        if (!this.grippers.Any())
        {
            return null;
        }

        return this.grippers.Values.OfType<T>().FirstOrDefault();
    }

    /// <summary>
    /// Returns a new list each time, so callers can add or remove series while they iterate over
    /// the result.
    /// </summary>
    public IEnumerable<T> FindGripperSeriesOfType<T>() where T : GripperSerie
    {
        if (this.grippers == null)
        {
            return new List<T>();
        }

        return new List<T>(this.grippers.Values.OfType<T>());
    }

    /// <summary>
    /// Finds the serie whose Contains accepts the gripper, checking series in dictionary order.
    /// </summary>
    public GripperSerie FindGripperSerie(IGripper gripper)
    {
        if (gripper == null)
        {
            return null;
        }
        
        if (this.grippers == null)
        { 
            return null;
        }

        if (!this.grippers.Any())
        { 
            return null;
        }

        foreach (var value in this.grippers.Values)
        {
            if (value.Contains(gripper))
            {
                return value;
            }
        }

        return null;
    }

    public bool RemoveGripperSerie(GripperSerie serie, bool redraw)
    {
        if (serie == null)
        {
            return false;
        }

        if (this.grippers == null)
        {
            return false;
        }

        // Reverse lookup by reference. When nothing matches, FirstOrDefault yields a default pair
        // whose Key is null, which the next check turns into false.
        var name = this.grippers.FirstOrDefault(x => x.Value == serie).Key;
        if (string.IsNullOrEmpty(name))
        {
            return false; // Caution: A null serie won't be found and the name will be null too.
        }

        return this.RemoveGripperSerie(name, redraw);
    }

    /// <summary>
    /// Returns true only when a serie with that name existed and was removed.
    /// </summary>
    public bool RemoveGripperSerie(string name, bool redraw)
    {
        if (this.grippers == null)
        {
            return false; // Not removed
        }

        if (string.IsNullOrEmpty(name))
        {
            return false;
        }

        if (!this.grippers.Keys.Contains(name))
        {
            return false;
        }

        this.grippers.Remove(name);

        if (redraw)
        {
            this.Update(GraphImageLayer.Grippers);
        }

        return true;
    }

    public bool RemoveGripperSerie(string name)
    {
        return this.RemoveGripperSerie(name, true);
    }

    /// <summary>
    /// Returns false when no serie has that name; otherwise sets its visibility and optionally
    /// repaints.
    /// </summary>
    public bool ShowGripperSerie(string name, bool show, bool redraw)
    {
        var serie = this.FindGripperSerie(name);
        if (serie == null)
        {
            return false;
        }

        serie.IsVisible = show;

        if (redraw)
        {
            this.Update(GraphImageLayer.Grippers);
        }

        return true;
    }

    /// <summary>
    /// Returns true whenever the dictionary exists, even if it is empty.
    /// </summary>
    public bool ShowAllGripperSeries(bool show, bool redraw)
    {
        if (this.grippers == null)
        {
            return false;
        }

        foreach (var serie in this.grippers.Values)
        {
            serie.IsVisible = show;
        }

        if (redraw)
        {
            this.Update(GraphImageLayer.Grippers);
        }

        return true;
    }

    public bool RemoveAllGripperSeriesOfType<T>(bool redraw) where T : GripperSerie
    {
        if (this.grippers == null)
        {
            return false;
        }

        if (!this.grippers.Any())
        {
            return false;
        }

        var removeKeys = new List<string>();
        // Matching keys are collected first and removed afterwards, so the dictionary is not
        // changed while it is being enumerated.
        foreach (var kvp in this.grippers)
        {
            if (kvp.Value is T)
            {
                removeKeys.Add(kvp.Key);
            }
        }

        if (!removeKeys.Any())
        {
            return false;
        }

        foreach (var key in removeKeys)
        {
            this.grippers.Remove(key);
        }

        if (redraw)
        {
            this.Update(GraphImageLayer.Grippers);
        }

        return true;
    }

    public bool RemoveAllGripperSeries(bool redraw)
    {
        if (this.grippers == null)
        {
            return false;
        }

        if (!this.grippers.Any())
        {
            return false;
        }

        this.grippers.Clear();

        if (redraw)
        {
            this.Update(GraphImageLayer.Grippers);
        }

        return true;
    }

    public bool RemoveAllGripperSeries()
    {
        return this.RemoveAllGripperSeries(true);
    }

    /// <summary>
    /// Set an absolute gripper position. If notifyChange is true the gripper's GripperPositionChanged notification
    /// is sent which will typically inform the business logic that there is a new point for a beam
    /// being placed, moved, or metrics change. Points received from the business logic do not notify
    /// because business logic already knows about the changes it places into the gripper (echo canceling).
    /// </summary>
    public bool SetGripperPosition(IGripper gripper, double x, double y, bool notifyChange)
    {
        return this.SetGripperPosition(gripper, new Point(x, y), notifyChange);
    }

    /// <summary>
    /// Requires a concrete Gripper with an owner serie and an allocated gripper layer, otherwise it
    /// returns false. It does not check that the serie belongs to this graph.
    /// </summary>
    public bool SetGripperPosition(IGripper gripper, Point pos, bool notifyChange)
    {
        var serie = gripper.OwnerSerie;
        if (serie == null)
        {
            return false;
        }

        var theGripper = gripper as Gripper;
        if (theGripper == null)
        {
            return false;
        }

        var bitmap = this.GetBitmapLayer(GraphImageLayer.Grippers);
        if (bitmap == null)
        {
            return false;
        }

        int width = bitmap.PixelWidth;
        int height = bitmap.PixelHeight;

        // The position is compared after being stored, so notification and repaint happen only if
        // the stored value really changed. The method still returns true when it did not.
        var oldPosition = theGripper.Position;
        theGripper.Position = pos;
        if (theGripper.Position != oldPosition)
        {
            if (notifyChange)
            {
                this.NotifyGripperPositionChanged(theGripper, new PixelSize(width, height));
            }

            this.RenderGrippers();
        }

        return true;
    }
    #endregion

    #region Cursors
    /// <summary>
    /// A new read-only wrapper over the live collection, created on each access.
    /// </summary>
    public CursorReadOnlyCollection AllCursors
    {
        get
        {
            return CursorReadOnlyCollection.Create(this.cursors);
        }
    }

    public ICursor KeyboardCursor
    {
        get { return this.keyboardCursor; }
    }

    /// <summary>
    /// Returns false for a cursor already present. Neither adding nor clearing repaints the cursor
    /// layer.
    /// </summary>
    public bool AddCursor(ICursor cursor)
    {
        if (this.cursors.Contains(cursor))
        {
            return false;
        }

        this.cursors.Add(cursor);
        return true;
    }

    public void ClearCursors()
    {
        this.cursors.Clear();
    }

    public T FindFirstCursorOfType<T>() where T : class
    {
        return this.cursors.FindFirstOfType<T>();
    }

    public T FindCursorWithName<T>(string name) where T : class
    {
        return this.cursors.FindFirstWithName(name) as T;
    }

    public IEnumerable<T> OfType<T>() where T : class
    {
        return this.cursors.OfType<T>();
    }

    // From ICursorContainerInternal
    void ICursorContainerInternal.OnCursorPositionChanged(ICursor cursor, bool notifyChange, bool synchronizing)
    {
        // Calls for a null cursor or for one not owned by this graph are ignored, so cursors
        // shared with other graphs trigger only their own container.
        if (cursor == null)
        {
            return;
        }

        if (!this.cursors.Contains(cursor))
        {
            return;
        }

        // The cursor layer is repainted even when no notification is requested.
        this.RenderCursors(false);

        if (notifyChange)
        {
            var data = this.GetDataOrEmpty().FirstOrDefault(); // Use first graph as cursor reference
            this.NotifyCursorPositionChanged(cursor, data, synchronizing);
        }
    }

    // From ICursorContainerInternal
    void ICursorContainerInternal.OnCursorIsVisibleChanged(ICursor cursor, bool notifyChange)
    {
        if (cursor == null)
        {
            return;
        }

        if (!this.cursors.Contains(cursor))
        {
            return;
        }

        this.RenderCursors(false);

        if (notifyChange)
        {
            this.NotifyCursorIsVisibleChanged(cursor);
        }
    }

    // From ICursorContainerInternal
    void ICursorContainerInternal.OnCursorIsAdornerVisibleChanged(ICursor cursor, bool notifyChange)
    {
        if (cursor == null)
        {
            return;
        }

        if (!this.cursors.Contains(cursor))
        {
            return;
        }

        this.RenderCursors(false);

        if (notifyChange)
        {
            this.NotifyCursorIsAdornerVisibleChanged(cursor);
        }
    }

    // From ICursorContainerInternal
    void ICursorContainerInternal.OnCursorSynchronizing(ICursor cursor, float value, string unit)
    {
        // Passes the value straight through without checking that the cursor belongs to this
        // graph.
        this.NotifyCursorSynchronizing(cursor, value, unit);
    }

    void IGraphStyleContainerInternal.OnGraphStyleBoldChanged(IGraphStyle style, int index, bool synchronizing, bool pendingStyleChangeExists)
    {
        if (style == null)
        {
            return;
        }

        // The three style callbacks differ only in which of the bold, hot or colour flags they set
        // in the event; only the bold path forwards pendingStyleChangeExists.
        this.NotifyGraphStyleChanged(style, index, true, false, false, synchronizing, pendingStyleChangeExists);
    }

    void IGraphStyleContainerInternal.OnGraphStyleHotChanged(IGraphStyle style, int index, bool synchronizing)
    {
        if (style == null)
        {
            return;
        }

        this.NotifyGraphStyleChanged(style, index, false, true, false, synchronizing, false);
    }

    void IGraphStyleContainerInternal.OnGraphStyleColorChanged(IGraphStyle style, int index, bool synchronizing)
    {
        if (style == null)
        {
            return;
        }

        this.NotifyGraphStyleChanged(style, index, false, false, true, synchronizing, false);
    }
    #endregion

    public void SetWaterMark(string text)
    {
    }
    #endregion

    #region Advanced Interface

    #region Locals

    /// <summary>
    /// Repaint order of the layers; the stacking order on screen comes from the image indices in
    /// OnRender, not from this order.
    /// </summary>
    private void RenderAll()
    {
        this.RenderGraph();
        this.RenderGrid();
        this.RenderOverlayMask();
        this.RenderGrippers();
        this.RenderOverlays();
        this.RenderCursors(false);
    }

    // Details: OnRender vs InvalidateVisuals/RenderAll vs Update
    // Image pixel count and Visual size are reconsidered every time InvalidateVisual
    // is called for this Shape, irrespective where it is from, but this Visual is 
    // invalidated as the result of OnRender request, within WPF framework.
    // When this visual is the target of an external dependency property change, 
    // it should InvalidateVisual to make WPF call OnRender.

    protected override void OnRender(DrawingContext drawingContext)
    {
        base.OnRender(drawingContext);

        if (this.disposed)
        {
            return;
        }

        {
            // Every WPF render pass repaints all six layers before drawing them, so each layer is
            // current whenever the element is rendered.
            this.RenderAll();
            this.images[0].DrawImage(drawingContext, this.ActualWidth, this.ActualHeight);
            this.images[1].DrawImage(drawingContext, this.ActualWidth, this.ActualHeight);
            this.images[2].DrawImage(drawingContext, this.ActualWidth, this.ActualHeight);
            this.images[3].DrawImage(drawingContext, this.ActualWidth, this.ActualHeight);
            this.images[4].DrawImage(drawingContext, this.ActualWidth, this.ActualHeight);
            this.images[5].DrawImage(drawingContext, this.ActualWidth, this.ActualHeight);
        }
    }
    #endregion

    #region Rendering Related
    /// <summary>
    /// Styles are rebuilt for first data, a change in count, missing styles, or fewer styles than
    /// data sets; the bold index is kept, and it is -1 when there were no styles. Example: going
    /// from 3 to 5 data sets rebuilds.
    /// </summary>
    protected virtual void OnNewData(IGraphDataCollection newData, IGraphDataCollection oldData)
    {
        var firstData = (oldData == null) && (newData != null);
        var countChanged = (oldData != null) && (newData != null) && (oldData.Count != newData.Count);
        var noStyles = this.GraphStyles == null;
        var tooFewStyles = (newData != null) && (this.GraphStyles != null) && (this.GraphStyles.Count < newData.Count);

        if (firstData || countChanged || noStyles || tooFewStyles)
        {
            var bold = -1;
            this.GraphStyles?.GetBold(out bold);

            // Assigning GraphStyles raises GraphStyleCountChanged and repaints the graph through
            // OnGraphStylesChanged, before the visible-only repaint below.
            this.GraphStyles = GraphStyleCollection.Create(
                newData,
                this.Colors,
                this.RenderStyle,
                this.OverlayedRenderStyle,
                bold);
        }

        if (this.IsVisible)
        {
            this.RenderGraph();
            // Passing true tells the cursor renderer that the data itself changed.
            this.RenderCursors(true);
        }
    }

    protected virtual void OnNewSize(double width, double height)
    {
    }

    /// <summary>
    /// In a dimension with infinite space, such as inside a StackPanel, it returns Size.Empty
    /// instead of a size; otherwise it claims all the space offered.
    /// </summary>
    protected override Size MeasureOverride(Size constraint)
    {
        if (double.IsInfinity(constraint.Width) || double.IsInfinity(constraint.Height))
        {
            return Size.Empty;
        }

        return constraint;
    }

    /// <summary>
    /// Repaints just one layer. Unknown values are ignored.
    /// </summary>
    internal void Update(GraphImageLayer layer)
    {
        switch (layer)
        {
            case GraphImageLayer.Grid:
                this.RenderGrid();
                break;

            case GraphImageLayer.Graph:
                this.RenderGraph();
                break;

            case GraphImageLayer.Grippers:
                this.RenderGrippers();
                break;

            case GraphImageLayer.OverlayMask:
                this.RenderOverlayMask();
                break;

            case GraphImageLayer.Overlays:
                this.RenderOverlays();
                break;

            case GraphImageLayer.Cursors:
                this.RenderCursors(false);
                break;
        }
    }

    internal void UpdateAll()
    {
        this.RenderAll();
    }

    protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
    {
        base.OnPropertyChanged(e);

        // Data arrives through DataContext. The new collection is reference-counted before the old
        // one is released, and only then does OnNewData run.
        if (e.Property.Name == "DataContext") 
        {
            var newData = e.NewValue as IGraphDataCollection;
            var oldData = e.OldValue as IGraphDataCollection;

            // Release ReferenceCount after viewers have it:
            ReferenceCountedObject.AddRefRange(newData);
            ReferenceCountedObject.ReleaseRange(oldData);

            this.OnNewData(newData, oldData);
        }

        // Width and height changes each call OnNewSize separately, so a resize that changes both
        // calls it twice.
        if (e.Property.Name == "ActualWidth")
        {
            this.OnNewSize(this.ActualWidth, this.ActualHeight);
        }

        if (e.Property.Name == "ActualHeight")
        {
            this.OnNewSize(this.ActualWidth, this.ActualHeight);
        }

        if (e.Property.Name == "IsVisible")
        {
            // Render callbacks skip invisible graphs, so becoming visible forces a full render to
            // bring every layer up to date.
            if (this.IsVisible)
            {
                this.InvalidateVisual();
            }
        }
    }

    private WriteableImage GetImageLayer(GraphImageLayer layer)
    {
        switch (layer)
        {
            case GraphImageLayer.Grid:
                return this.images[0];

            case GraphImageLayer.Graph:
                return this.images[1];

            case GraphImageLayer.OverlayMask:
                return this.images[2];

            case GraphImageLayer.Grippers:
                return this.images[3];

            case GraphImageLayer.Overlays:
                return this.images[4];

            case GraphImageLayer.Cursors:
                return this.images[5];

            default:
                return null;
        }
    }

    /// <summary>
    /// Returns null for an unknown layer, a layer whose source is not a WriteableBitmap yet, or
    /// after Dispose has cleared the images; so hit tests find nothing once the graph is disposed.
    /// </summary>
    protected WriteableBitmap GetBitmapLayer(GraphImageLayer layer)
    {
        var wi = this.GetImageLayer(layer);
        if (wi == null)
        {
            return null;
        }

        return wi.Source as WriteableBitmap;
    }

    protected virtual void RenderGraph()
    {
    }

    protected virtual void RenderGrid()
    {
    }

    /// <summary>
    /// Clears the whole mask layer, then, if a mask is set, draws opaque top and bottom rows, fills
    /// the rows between at alpha 120 (about 47% of 255), and finally draws opaque left and right
    /// columns.
    /// </summary>
    protected virtual void RenderOverlayMask()
    {
        // Translucent overlay down one side

        var bitmap = this.GetBitmapLayer(GraphImageLayer.OverlayMask);
        if (bitmap == null)
        {
            return;
        }

        var pixWidth = bitmap.PixelWidth;
        var pixHeight = bitmap.PixelHeight;

        // The bitmap lock covers clearing and drawing, so the back buffer is written only while
        // locked.
        using (new WriteableBitmapLock(bitmap))
        {
            WriteableBitmapHelper.Clear(bitmap);

            var pixelBytesPerRow = bitmap.BackBufferStride;
            var pixelBuffer = bitmap.BackBuffer;

            if (!this.overlayMask.IsEmpty)
            {
                // Two style, opaque border and translucent center:
                var opacity = (byte)255;
                var intColor = ColorManager.GetIntColor(this.Colors.OverlayMask);
                // The alpha is OR-ed into the top byte of the colour value, the same byte
                // GetHitGraph reads as alpha.
                var intRect = intColor | ((uint)opacity << 24);

                opacity = 120;
                var intColorTranslucend = ColorManager.GetIntColor(this.Colors.OverlayMask);
                var intColorTranslucendWithOpacity = intColorTranslucend | ((uint)opacity << 24);


                var left = Normalize.ToIndex(this.overlayMask.Left, pixWidth);
                var right = Normalize.ToIndex(this.overlayMask.Right, pixWidth);
                // The top edge is rounded up and the bottom edge rounded down, so the border rows
                // stay inside the mask rectangle.
                var top = Normalize.ToIndex(this.overlayMask.Top, pixHeight, RoundingDirection.Ceiling);
                var bottom = Normalize.ToIndex(this.overlayMask.Bottom, pixHeight, RoundingDirection.Floor);

                // Opaque Borders

                Unsafe.HorizontalLine(pixelBuffer, pixelBytesPerRow, left, right, top, intRect);

                for (var i = top + 1; i < bottom; i++)
                {
                    Unsafe.HorizontalLine(pixelBuffer, pixelBytesPerRow, left, right, i, intColorTranslucendWithOpacity);
                }

                Unsafe.HorizontalLine(pixelBuffer, pixelBytesPerRow, left, right, bottom, intRect);

                Unsafe.VerticalLine(pixelBuffer, pixelBytesPerRow, top, bottom, left, intRect);
                Unsafe.VerticalLine(pixelBuffer, pixelBytesPerRow, top, bottom, right, intRect);
            }
        }
    }

    protected virtual void RenderGrippers()
    {
    }

    protected virtual void RenderOverlays()
    {
    }

    protected virtual void RenderCursors(bool dataChanged)
    {
    }

    protected virtual bool GetIsSecondary()
    {
        return false;
    }

    private void RenderSelectionLayers()
    {
        this.RenderGraph();
        this.RenderCursors(false);
    }

    /// <summary>
    /// Data sets without values are dropped, so "first data" elsewhere means the first set that has
    /// values; a new collection is built on each call.
    /// </summary>
    protected IGraphDataCollection GetDataOrEmpty()
    {
        var graphData = this.DataContext as IGraphDataCollection;
        if (graphData == null)
        {
            return GraphDataCollection.Empty;
        }

        return GraphDataCollection.Create(graphData.Where(x => x.HasValues()));
    }

    /// <summary>
    /// Returns the data with level values scaled for display: through the axis mapping when there
    /// is one and it succeeds, otherwise by the default normalization. It returns null for null
    /// data, no values, or failed normalization.
    /// </summary>
    protected IGraphData ApplyLevelAxisMapping(IGraphData data)
    {
        if (data == null)
        {
            return null;
        }

        var values = data.GetValues();
        if (values.Length == 0)
        {
            return null;
        }

        if (this.AxisMapping != null)
        {
            string unit;
            // The level unit from the data's property map, together with the secondary flag, lets
            // the axis mapping choose the right scale.
            data.PropertyMap.GetValue(PropertyMap.LevelUnit, out unit);
            if (this.AxisMapping.NormalizeValues(values, AxisOrientation.Level, unit, this.GetIsSecondary()))
            {
                return GraphDataFactory.Create(data, values);
            }
        }

        // Default axis mapping for overlays
        float min;
        float max;
        if (!Normalize.Array(values, out min, out max)) // Normalize between -1 .. +1
        {
            // No data available for min/max determination.
            return null;
        }

        return GraphDataFactory.Create(data, values);
    }

    /// <summary>
    /// Only a graph inside a CompositeGraph whose DataContext is CompositeGraphData is rebuilt; the
    /// bold index is kept, and it defaults to 0 when no styles exist.
    /// </summary>
    private void HandleColorsChanged()
    {
        // Colors dependency property changed
        var composite = this.FindFirstVisualParentOfType<CompositeGraph>();
        if (composite == null)
        {
            return;
        }

        var visual = composite.DataContext as CompositeGraphData;
        if (visual == null)
        {
            return;
        }

        var bold = 0;
        this.GraphStyles?.GetBold(out bold);

        // New style assignments take effect through Graph.GraphStyle dependency property change
        this.GraphStyles = GraphStyleCollection.Create(
            visual.Data,
            this.Colors,
            this.RenderStyle,
            this.OverlayedRenderStyle,
            bold);
    }

    /// <summary>
    /// Render style for overlaid traces: Step under either of the two over-ribbon styles, and Curve
    /// in every other case.
    /// </summary>
    protected GraphRenderStyle OverlayedRenderStyle
    {
        get
        {
            var renderStyle = this.RenderStyle;
            if ((renderStyle == GraphRenderStyle.StepBeamOverRibbon)
                || (renderStyle == GraphRenderStyle.StepBracketOverRibbon))
            {
                return GraphRenderStyle.Step;
            }

            return GraphRenderStyle.Curve;
        }
    }

    /// <summary>
    /// Offers the copy-status item only while tracing is enabled. A dry run counts the item without
    /// adding it, so the result is 1 or 0 either way.
    /// </summary>
    protected virtual int OnMergeMenu(ContextMenu contextMenu, bool dryRun)
    {
        // Compute trace entry count based on expected menue, but don't add it unless not dryRun
        if (!DebugSettings.IsTraceEnabled)
        {
            return 0;
        }

        if (!dryRun)
        {
            contextMenu.Items.Add(ContextMenuBuilder.CreateCopyAutomationStatus("Graph", this));
        }

        return 1;
    }

    /// <summary>
    /// Derived classes handle keys here; the base leaves every key unhandled, so the key event
    /// keeps routing.
    /// </summary>
    protected virtual void OnKeyDownRepeat(Key key, uint repeatCount, out bool handled)
    {
        handled = false;
    }

    /// <summary>
    /// Idempotent through the disposed flag. The managed branch drops bindings, cursors, layer
    /// images and mappings and decrements instanceCount; the finalizer path only sets the flag.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (this.disposed)
        {
            return;
        }

        if (disposing)
        {
            // Dispose managed objects:
            BindingOperations.ClearAllBindings(this);
            this.ClearCursors();

            for (var i = 0; i < this.images.Length; i++)
            {
                this.images[i] = null;
            }

            this.axisMapping = null;
            this.tickmarksProvider = null;

            Graph.instanceCount--; // GCCollect might not call ctor in any order.
        }

        // Dispose unmanaged:

        this.disposed = true;
    }
    #endregion

    #region IDisposable Members
    /// <summary>
    /// Suppressing finalization keeps the finalizer from calling Dispose(false) later for an
    /// already disposed graph.
    /// </summary>
    public void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }

    #endregion

    #endregion

    /// <summary>
    /// Text shown by the DebuggerDisplay attribute: runtime type name plus the instance number
    /// taken at construction.
    /// </summary>
    private string DebuggerText
    {
        get 
        {
            return string.Format("{0} Instance = {1}", this.GetType().Name, this.instanceNumber);
        }
    }
}
