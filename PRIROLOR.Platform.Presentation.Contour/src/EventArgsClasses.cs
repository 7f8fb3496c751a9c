using System;

namespace PRIROLOR.Platform.Presentation.Contour
{
    /// <summary>
    /// Event args when AxisLimits are changed.
    /// </summary>
    public class AxisLimitsChangedEventArgs : EventArgs
    {
        private AxisLimits newLimits;
        private AxisLimits oldLimits;

        /// <summary>
        /// Constructs a new AxisLimitsChangedEventArgs.
        /// </summary>
        public AxisLimitsChangedEventArgs(AxisLimits oldLimits, AxisLimits newLimits)
        {
            this.oldLimits = oldLimits;
            this.newLimits = newLimits;
        }

        /// <summary>
        /// Gets old AxisLimits.
        /// </summary>
        public AxisLimits OldLimits
        {
            get { return oldLimits; }
        }

        /// <summary>
        /// Gets new AxisLimits.
        /// </summary>
        public AxisLimits NewLimits
        {
            get { return newLimits; }
        }
    }

    /// <summary>
    /// Event args when Axis limits are edited.
    /// </summary>
    public class AxisLimitsEditEventArgs : EventArgs
    {
        /// <summary>
        /// NaN and Undefined are only the field initializers; the constructor always overwrites
        /// them.
        /// </summary>
        private readonly float newValue = float.NaN;
        private readonly AxisBound axisBound = AxisBound.Undefined;

        /// <summary>
        /// Constructs a AxisLimitsEditEventArgs.
        /// </summary>
        public AxisLimitsEditEventArgs(float newValue, AxisBound axisBound)
            : base()
        {
            this.newValue = newValue;
            this.axisBound = axisBound;
        }

        /// <summary>
        /// Gets edited value.
        /// </summary>
        public float NewValue
        {
            get { return newValue; }
        }

        /// <summary>
        /// Gets edited value's <see cref="AxisBound"/>.
        /// </summary>
        public AxisBound AxisBound
        {
            get { return axisBound; }
        }
    }

    /// <summary>
    /// Event args for axis thumb range change.
    /// </summary>
    public class AxisThumbRangeChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Empty is only the initializer value; the constructor always sets both ranges.
        /// </summary>
        private readonly RangeSingle oldRange = RangeSingle.Empty;
        private readonly RangeSingle newRange = RangeSingle.Empty;

        /// <summary>
        /// Constructs a AxisThumbRangeChangedEventArgs.
        /// </summary>
        public AxisThumbRangeChangedEventArgs(RangeSingle oldRange, RangeSingle newRange)
            : base()
        {
            this.oldRange = oldRange;
            this.newRange = newRange;
        }

        /// <summary>
        /// Gets the old range.
        /// </summary>
        public RangeSingle OldRange
        {
            get { return oldRange; }
        }

        /// <summary>
        /// Gets the new range.
        /// </summary>
        public RangeSingle NewRange
        {
            get { return newRange; }
        }
    }

    /// <summary>
    /// Event args for axis thumbs visibility change.
    /// </summary>
    public class AxisThumbVisibilityChangedEventArgs : EventArgs
    {
        private readonly bool isVisible;

        /// <summary>
        /// Constructs a AxisThumbVisibilityChangedEventArgs.
        /// </summary>
        public AxisThumbVisibilityChangedEventArgs(bool isVisible)
            : base()
        {
            this.isVisible = isVisible;
        }

        /// <summary>
        /// Gets if the thumbs are now visible.
        /// </summary>
        public bool IsVisible
        {
            get { return isVisible; }
        }
    }

    /// <summary>
    /// Event args for close key pressed.
    /// </summary>
    public class CloseKeyPressedEventArgs : EventArgs
    {
        private readonly bool acceptContext;

        /// <summary>
        /// Constructs a CloseKeyPressedEventArgs.
        /// </summary>
        public CloseKeyPressedEventArgs(bool acceptContext)
            : base()
        {
            this.acceptContext = acceptContext;
        }

        /// <summary>
        /// Gets if the contanier should accept context (restart of a cursor e.g.).
        /// </summary>
        public bool AcceptContext
        {
            get { return acceptContext; }
        }
    }

    /// <summary>
    /// Event args for color table change.
    /// </summary>
    public class ColorTableChangedEventArgs : EventArgs
    {
        private IColorTable oldTable = null;
        private IColorTable newTable = null;

        /// <summary>
        /// Constructs a new ColorTableChangedEventArgs.
        /// </summary>
        public ColorTableChangedEventArgs(IColorTable oldTable, IColorTable newTable)
        {
            this.oldTable = oldTable;
            this.newTable = newTable;
        }

        /// <summary>
        /// Gets old <see cref="IColorTable"/>
        /// </summary>
        public IColorTable OldTable
        {
            get { return oldTable; }
        }

        /// <summary>
        /// Gets new <see cref="IColorTable"/>
        /// </summary>
        public IColorTable NewTable
        {
            get { return newTable; }
        }
    }

    /// <summary>
    /// Represents color table clip range changed event args.
    /// </summary>
    public class ColorTableClipRangeChangedEventArgs : ColorTableEventArgs
    {
        /// <summary>
        /// Carries only the table; receivers read the new clip range from it.
        /// </summary>
        public ColorTableClipRangeChangedEventArgs(IColorTable table)
            : base(table)
        {

        }
    }

    /// <summary>
    /// Represents color table clip mode changed event args.
    /// </summary>
    public class ColorTableClipModeChangedEventArgs : ColorTableEventArgs
    {
        public ColorTableClipModeChangedEventArgs(IColorTable table)
            : base(table)
        {

        }
    }

    /// <summary>
    /// Represents base class for color table EventArgs
    /// </summary>
    public abstract class ColorTableEventArgs : EventArgs
    {
        private IColorTable table;

        /// <summary>
        /// Subclasses only tag the kind of change; all share the table passed here.
        /// </summary>
        public ColorTableEventArgs(IColorTable table)
        {
            this.table = table;
        }

        /// <summary>
        /// Gets the related table.
        /// </summary>
        public IColorTable Table
        {
            get { return table; }
        }
    }

    /// <summary>
    /// Represents colortable inversed changed event args.
    /// </summary>
    public class ColorTableInversedChangedEventArgs : ColorTableEventArgs
    {
        public ColorTableInversedChangedEventArgs(IColorTable table)
            : base(table)
        {

        }
    }

    /// <summary>
    /// Represents colortable outside range color changed even args.
    /// </summary>
    public class ColorTableOutsideRangeColorChangedEventArgs : ColorTableEventArgs
    {
        public ColorTableOutsideRangeColorChangedEventArgs(IColorTable table)
            : base(table)
        {

        }
    }

    /// <summary>
    /// Event args when current cursor is changed.
    /// </summary>
    public class CurrentCursorChangedEventArgs : EventArgs
    {
        private ICursor newCursor = null;

        /// <summary>
        /// Constructs a new CurrentCursorChanged EventArgs.
        /// </summary>
        public CurrentCursorChangedEventArgs(ICursor newCursor)
        {
            this.newCursor = newCursor;
        }

        /// <summary>
        /// Gets new cursor.
        /// </summary>
        public ICursor NewCursor
        {
            get { return newCursor; }
        }
    }

    /// <summary>
    /// Represents base class for event args that relate to <see cref="ICursor"/>'s.
    /// </summary>
    public abstract class CursorEventArgs : EventArgs
    {
        private ICursor cursor = null;
        private IPlotData plotData = null;
        /// <summary>
        /// Empty is the initializer value; the constructor always assigns whatever is passed.
        /// </summary>
        private PixelSize pixelSize = PixelSize.Empty;

        /// <summary>
        /// Constructs a CursorEventArgs.
        /// </summary>
        public CursorEventArgs(ICursor cursor, IPlotData plotData, PixelSize pixelSize)
        {
            this.cursor = cursor;
            this.plotData = plotData;
            this.pixelSize = pixelSize;
        }

        /// <summary>
        /// Gets <see cref="ICursor"/>.
        /// </summary>
        public ICursor Cursor
        {
            get { return cursor; }
        }

        /// <summary>
        /// Gets <see cref="IPlotData"/>.
        /// </summary>
        public IPlotData PlotData
        {
            get { return plotData; }
        }

        /// <summary>
        /// Gets related <see cref="PixelSize"/>.
        /// </summary>
        public PixelSize PixelSize
        {
            get { return pixelSize; }
        }
    }

    /// <summary>
    /// Event args for cursor position change.
    /// </summary>
    public class CursorPositionChangedEventArgs : CursorEventArgs
    {
        private readonly bool isDragging;
        private readonly bool synchronizing;

        /// <summary>
        /// Constructs a new CursorPositionChangedEventArgs.
        /// </summary>
        public CursorPositionChangedEventArgs(ICursor cursor, IPlotData plotData,
            PixelSize pixelSize, bool isDragging, bool synchronizing)
            : base(cursor, plotData, pixelSize)
        {
            this.isDragging = isDragging;
            this.synchronizing = synchronizing;
        }

        /// <summary>
        /// Gets if the cursor is dragged by mouse.
        /// </summary>
        public bool IsMouseDragging
        {
            get { return isDragging; }
        }

        /// <summary>
        /// Gets if the cursor is synchronizing.
        /// </summary>
        public bool Synchronizing
        {
            get { return synchronizing; }
        }
    }

    /// <summary>
    /// Event args for cursor synchronizing.
    /// </summary>
    public class CursorSynchronizingEventArgs : EventArgs
    {
        private readonly ICursor cursor = null;
        private readonly string unit;
        /// <summary>
        /// NaN is the initializer value; the constructor always assigns value.
        /// </summary>
        private readonly float value = float.NaN;

        /// <summary>
        /// Constructs a CursorSynchronizingEventArgs.
        /// </summary>
        public CursorSynchronizingEventArgs(ICursor cursor, float value, string unit)
        {
            this.cursor = cursor;
            this.value = value;
            this.unit = unit;
        }

        /// <summary>
        /// Gets the  related <see cref="ICursor"/>.
        /// </summary>
        public ICursor Cursor
        {
            get { return cursor; }
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        public float Value
        {
            get { return value; }
        }

        /// <summary>
        /// Gets the value's level unit.
        /// </summary>
        public string Unit
        {
            get { return unit; }
        }
    }

    /// <summary>
    /// Represents data selection change event args.
    /// </summary>
    public abstract class DataSelectionChangedEventArgs : EventArgs
    {
        private readonly bool isSelected = false;
        private readonly bool isSynchronizing = false;
        private readonly bool pendingSelectionExist = false;
        private readonly string hostId = string.Empty;

        public DataSelectionChangedEventArgs(bool isSelected, bool isSynchronizing,
            bool pendingSelectionExist, string hostId)
        {
            this.isSelected = isSelected;
            this.isSynchronizing = isSynchronizing;
            this.pendingSelectionExist = pendingSelectionExist;
            this.hostId = hostId;
        }

        /// <summary>
        /// Id and Name are computed on each read by the subclass, not stored here.
        /// </summary>
        protected abstract string GetId();
        protected abstract string GetName();

        public string Id
        {
            get { return GetId(); }
        }

        public string Name
        {
            get { return GetName(); }
        }

        /// <summary>
        /// Gets if the graph is currently selected.
        /// </summary>
        public bool IsSelected
        {
            get { return isSelected; }
        }

        /// <summary>
        /// Gets if the selection is synchronizing
        /// </summary>
        public bool IsSynchronizing
        {
            get { return isSynchronizing; }
        }

        /// <summary>
        /// Gets if the pending selection exist
        /// </summary>
        public bool PendingSelectionExist
        {
            get { return pendingSelectionExist; }
        }

        /// <summary>
        /// Gets graphs hostId
        /// </summary>
        public string HostId
        {
            get { return hostId; }
        }
    }

    /// <summary>
    /// Represents data selection click event args.
    /// </summary>
    public abstract class DataSelectionClickedEventArgs : EventArgs
    {
        protected abstract string GetName();

        public DataSelectionClickedEventArgs()
        {
        }

        public string Name
        {
            get { return GetName(); }
        }
    }

    /// <summary>
    /// Event args when <see cref="IPlotData"/> is changed.
    /// </summary>
    public class DataSourceChangedEventArgs : EventArgs
    {
        private readonly bool nameChanged;

        /// <summary>
        /// Constructs a new DataSourceChangedEventArgs.
        /// </summary>
        public DataSourceChangedEventArgs(bool nameChanged)
        {
            this.nameChanged = nameChanged;
        }

        /// <summary>
        /// Gets if data source name is changed.
        /// </summary>
        public bool NameChanged
        {
            get { return nameChanged; }
        }
    }

    /// <summary>
    /// Event args for zoom level changed.
    /// </summary>
    public class DataZoomLevelChangedEventArgs : EventArgs
    {
        private IPlotData plotData = null;

        /// <summary>
        /// Constructs a DataZoomLevelChangedEventArgs.
        /// </summary>
        public DataZoomLevelChangedEventArgs(IPlotData plotData)
        {
            this.plotData = plotData;
        }

        /// <summary>
        /// Gets the horizontal start index to zoom
        /// </summary>
        public int HorizontalStartIndex
        {
            get
            {
                // Read from the property map on each access, so it reflects plotData at the time
                // of reading, not at creation.
                return PropertyMap.GetHorizontalStartIndex(plotData);
            }
        }

        /// <summary>
        /// Gets the vertical start index to zoom
        /// </summary>
        public int VerticalStartIndex
        {
            get
            {
                return PropertyMap.GetVerticalStartIndex(plotData);
            }
        }

        /// <summary>
        /// Gets the <see cref="IPlotData"/>
        /// </summary>
        public IPlotData PlotData
        {
            get
            {
                return plotData;
            }
        }
    }

    /// <summary>
    /// Event args for dispatcher operation abort.
    /// </summary>
    public class DispatcherOperationAbortedEventArgs : EventArgs
    {
        private readonly string name = string.Empty;
        /// <summary>
        /// −1 is only the initializer; the constructor always sets the count.
        /// </summary>
        private readonly int abortCount = -1;

        /// <summary>
        /// Constructs a DispatcherOperationAbortedEventArgs.
        /// </summary>
        public DispatcherOperationAbortedEventArgs(string name, int abortCount)
        {
            this.name = name;
            this.abortCount = abortCount;
        }

        /// <summary>
        /// Gets the <see cref="DispatcherOperation"/> name
        /// </summary>
        public string Name
        {
            get { return name; }
        }

        /// <summary>
        /// Gets times the operation is aborted.
        /// </summary>
        public int AbortCount
        {
            get { return abortCount; }
        }
    }

    /// <summary>
    /// Event args when rendering has had an error.
    /// </summary>
    public class ErrorEventArgs : EventArgs
    {
        private string name = string.Empty;

        /// <summary>
        /// Constructs a ErrorEventArgs.
        /// </summary>
        public ErrorEventArgs(string name)
        {
            this.name = name;
        }

        /// <summary>
        /// Gets <see cref="DispatcherOperation"/> name
        /// </summary>
        public string Name
        {
            get { return name; }
        }
    }

    /// <summary>
    /// Represents base class for graph cursor event args.
    /// </summary>
    public abstract class GraphCursorEventArgs : EventArgs
    {
        private readonly ICursor cursor;

        public GraphCursorEventArgs(ICursor cursor)
        {
            this.cursor = cursor;
        }

        /// <summary>
        /// Gets graph data position that cursor indicates.
        /// </summary>
        public ICursor Cursor
        {
            get { return cursor; }
        }
    }

    /// <summary>
    /// Event args for graph cursor visibility change.
    /// </summary>
    public class GraphCursorIsVisibleChangedEventArgs : GraphCursorEventArgs
    {
        public GraphCursorIsVisibleChangedEventArgs(ICursor cursor)
            : base(cursor)
        {
        }
    }

    /// <summary>
    /// Event args for graph cursor position change.
    /// </summary>
    public sealed class GraphCursorPositionChangedEventArgs : GraphCursorEventArgs
    {
        private readonly IGraphData graphData;
        private readonly bool secondary;
        private readonly bool synchronizing = false;

        /// <summary>
        /// Construct a GraphCursorPositionChangedEventArgs.
        /// </summary>
        public GraphCursorPositionChangedEventArgs(ICursor cursor, IGraphData graphData, bool secondary, bool synchronizing)
            : base(cursor)
        {
            this.graphData = graphData;
            this.secondary = secondary;
            this.synchronizing = synchronizing;
        }

        /// <summary>
        /// Gets graph data that cursor indicates, e.g. the trace group.
        /// </summary>
        public IGraphData GraphData
        {
            get { return graphData; }
        }

        /// <summary>
        /// Gets if the cursor position change is synchronized cursor position change.
        /// </summary>
        public bool Synchronizing
        {
            get { return synchronizing; }
        }

        /// <summary>
        /// Gets if the position change is secondary.
        /// </summary>
        public bool Secondary
        {
            get { return secondary; }
        }
    }

    /// <summary>
    /// Event args when <see cref="IGraphData"/> is selected.
    /// </summary>
    public class GraphDataSelectionChangedEventArgs : DataSelectionChangedEventArgs
    {
        private IGraphData data = null;

        /// <summary>
        /// Constructs a new GraphDataSelectionChangedEventArgs.
        /// </summary>
        public GraphDataSelectionChangedEventArgs(IGraphData data,
            bool isSelected, bool isSynchronizing, bool pendingSelection, string hostId)
            : base(isSelected, isSynchronizing, pendingSelection, hostId)
        {
            this.data = data;
        }

        /// <summary>
        /// Gets channel in selection mode
        /// </summary>
        public IGraphData Data
        {
            get { return data; }
        }

        protected override string GetName()
        {
            // Null data gives an empty name instead of an exception.
            if (data == null)
                return string.Empty;

            return data.Name;
        }

        protected override string GetId()
        {
            if (data == null)
                return string.Empty;

            string result;
            // A UserId stored in the property map takes precedence; otherwise the name serves as
            // the id.
            if (data.PropertyMap.GetValue(PropertyMap.UserId, out result))
                return result;

            return GetName();
        }
    }

    /// <summary>
    /// Event args when <see cref="IGraphData"/> is clicked.
    /// </summary>
    public class GraphDataSelectionClickedEventArgs : DataSelectionClickedEventArgs
    {
        private IGraphData data = null;

        /// <summary>
        /// Constructs a new GraphDataSelectionClickedEventArgs.
        /// </summary>
        public GraphDataSelectionClickedEventArgs(IGraphData data)
            : base()
        {
            this.data = data;
        }

        /// <summary>
        /// Gets channel in selection mode
        /// </summary>
        public IGraphData Data
        {
            get { return data; }
        }

        protected override string GetName()
        {
            if (data == null)
                return string.Empty;

            return data.Name;
        }
    }

    /// <summary>
    /// Event args for graph overlay change.
    /// </summary>
    [Obsolete]
    public class GraphOverlaysChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Constructs a GraphOverlaysChangedEventArgs.
        /// </summary>
        public GraphOverlaysChangedEventArgs()
            : base()
        {
        }
    }

    /// <summary>
    /// Event args for graph style changed.
    /// </summary>
    public class GraphStyleChangedEventArgs : EventArgs
    {
        /// <summary>
        /// −1 is only the initializer; the constructor always sets the index.
        /// </summary>
        private readonly int index = -1;
        private readonly IGraphStyle style = null;
        private readonly bool isBoldChanged;
        private readonly bool isHotChanged;
        private readonly bool isColorChanged;
        private readonly bool isSync;
        private readonly bool pendingStyleChangeExists;

        /// <summary>
        /// Constructs a GraphStyleChangedEventArgs.
        /// </summary>
        /// <param name="style">The related <see cref="IGraphStyle"/>.</param>
        public GraphStyleChangedEventArgs(IGraphStyle style, int index,
            bool isBoldChanged, bool isHotChanged, bool isColorChanged, bool isSync,
            bool pendingStyleChangeExists)
            : base()
        {
            this.style = style;
            this.index = index;
            this.isBoldChanged = isBoldChanged;
            this.isHotChanged = isHotChanged;
            this.isColorChanged = isColorChanged;
            this.isSync = isSync;
            this.pendingStyleChangeExists = pendingStyleChangeExists;
        }

        /// <summary>
        /// Gets the related <see cref="IGraphStyle"/>.
        /// </summary>
        public IGraphStyle Style
        {
            get { return style; }
        }

        /// <summary>
        /// Gets the index of the changed style.
        /// </summary>
        public int Index
        {
            get { return index; }
        }

        /// <summary>
        /// Gets if the IsHot value is changed.
        /// </summary>
        public bool IsHotChanged
        {
            get { return isHotChanged; }
        }

        /// <summary>
        /// Gets if the IsBold value is changed.
        /// </summary>
        public bool IsBoldChanged
        {
            get { return isBoldChanged; }
        }

        /// <summary>
        /// Gets if return true if IsColor value has changed
        /// </summary>
        public bool IsColorChanged
        {
            get { return isColorChanged; }
        }

        /// <summary>
        /// Gets if the style change is synchronizing
        /// </summary>
        public bool IsSync
        {
            get { return isSync; }
        }

        /// <summary>
        /// Gets id pending style change exist
        /// </summary>
        public bool PendingStyleChangeExists
        {
            get { return pendingStyleChangeExists; }
        }
    }

    /// <summary>
    /// Event args for graph style count change.
    /// </summary>
    public class GraphStyleCountChangedEventArgs : EventArgs
    {
        private readonly int newCount = -1;

        /// <summary>
        /// Constructs a GraphStyleCountChangedEventArgs.
        /// </summary>
        public GraphStyleCountChangedEventArgs(int newCount) : base()
        {
            this.newCount = newCount;
        }

        /// <summary>
        /// Gets the new count.
        /// </summary>
        public int NewCount
        {
            get { return newCount; }
        }
    }

    /// <summary>
    /// Represents base class for gripper event args.
    /// </summary>
    public abstract class GripperEventArgs : EventArgs
    {
        private IGripper gripper = null;
        private PixelSize pixelSize = PixelSize.Empty;

        /// <summary>
        /// Constructs a GripperEventArgs.
        /// </summary>
        public GripperEventArgs(IGripper gripper, PixelSize pixelSize)
        {
            this.gripper = gripper;
            this.pixelSize = pixelSize;
        }

        /// <summary>
        /// Gets <see cref="IGripper"/>.
        /// </summary>
        public IGripper Gripper
        {
            get { return gripper; }
        }

        /// <summary>
        /// Gets related <see cref="PixelSize"/>.
        /// </summary>
        public PixelSize PixelSize
        {
            get { return pixelSize; }
        }
    }

    /// <summary>
    /// Event args when <see cref="ImageLayer"/> opacity is changed.
    /// </summary>
    public class ImageLayerOpacityChangedEventArgs : EventArgs
    {
        private double newOpacity = 1;
        private double oldOpacity = 1;
        private ImageLayer imageLayer = default(ImageLayer);

        /// <summary>
        /// Constructs a ImageLayerOpacityChangedEventArgs.
        /// </summary>
        public ImageLayerOpacityChangedEventArgs(ImageLayer imageLayer, double oldOpacity,
            double newOpacity)
            : base()
        {
            this.imageLayer = imageLayer;
            this.oldOpacity = oldOpacity;
            this.newOpacity = newOpacity;
        }

        /// <summary>
        /// Gets the related <see cref="ImageLayer"/>.
        /// </summary>
        public ImageLayer ImageLayer
        {
            get { return imageLayer; }
        }

        /// <summary>
        /// Gets new opacity.
        /// </summary>
        public double NewOpacity
        {
            get { return newOpacity; }
        }

        /// <summary>
        /// Gets old opacity.
        /// </summary>
        public double OldOpacity
        {
            get { return oldOpacity; }
        }
    }

    /// <summary>
    /// Event args for <see cref="Legend"/> layout change.
    /// </summary>
    public class LegendLayoutChangedEventArgs : EventArgs
    {
        /// <summary>
        /// −1 is only the initializer; both counts are always set by the constructor.
        /// </summary>
        private readonly int columns = -1;
        private readonly int rows = -1;

        /// <summary>
        /// Constructs a LegendLayoutChangedEventArgs.
        /// </summary>
        public LegendLayoutChangedEventArgs(int columns, int rows)
        {
            this.columns = columns;
            this.rows = rows;
        }

        /// <summary>
        /// Gets new columns count.
        /// </summary>
        public int Columns
        {
            get { return columns; }
        }

        /// <summary>
        /// Gets new rows count.
        /// </summary>
        public int Rows
        {
            get { return rows; }
        }
    }

    /// <summary>
    /// Event args for <see cref="Legend"/> selection change.
    /// </summary>
    public class LegendSelectionChangedEventArgs : LegendSelectionEventArgs
    {
        private readonly bool pendingSelectionExist;

        /// <summary>
        /// Constructs a LegendSelectionChangedEventArgs.
        /// </summary>
        public LegendSelectionChangedEventArgs(ILegendItem item, bool pendingSelectionExist)
            : base(item)
        {
            this.pendingSelectionExist = pendingSelectionExist;
        }

        /// <summary>
        /// Gets if the pending selection exist
        /// </summary>
        public bool PendingSelectionExist
        {
            get { return pendingSelectionExist; }
        }
    }

    /// <summary>
    /// Event args for <see cref="Legend"/> selection click.
    /// </summary>
    public class LegendSelectionClickedEventArgs : LegendSelectionEventArgs
    {
        /// <summary>
        /// Constructs a LegendSelectionClickedEventArgs.
        /// </summary>
        public LegendSelectionClickedEventArgs(ILegendItem item)
            : base(item)
        {
        }
    }

    /// <summary>
    /// Event args for legend.
    /// </summary>
    public abstract class LegendSelectionEventArgs : EventArgs
    {
        private readonly ILegendItem item;

        /// <summary>
        /// Both selection subclasses pass the legend item here; ChangedEventArgs adds only the
        /// pending flag.
        /// </summary>
        public LegendSelectionEventArgs(ILegendItem item)
        {
            this.item = item;
        }

        public ILegendItem Item
        {
            get { return item; }
        }
    }

    /// <summary>
    /// Event args when <see cref="IMarkerCollection"/> is changed.
    /// </summary>
    public class MarkersChangedEventArgs : EventArgs
    {
        private readonly IMarkerCollection oldData = null;
        private readonly IMarkerCollection newData = null;

        /// <summary>
        /// Constructs a new MarkersChangedEventArgs.
        /// </summary>
        public MarkersChangedEventArgs(IMarkerCollection oldData, IMarkerCollection newData)
        {
            this.oldData = oldData;
            this.newData = newData;
        }

        /// <summary>
        /// Gets the old <see cref="IMarkerCollection"/>.
        /// </summary>
        public IMarkerCollection OldData
        {
            get { return oldData; }
        }

        /// <summary>
        /// Gets the new <see cref="IMarkerCollection"/>.
        /// </summary>
        public IMarkerCollection NewData
        {
            get { return newData; }
        }
    }

    /// <summary>
    /// Represents base class for multi axis event args.
    /// </summary>
    public abstract class MultiAxisEventArgs : EventArgs
    {
        /// <summary>
        /// Subclasses add nothing and only tag which kind of axis event occurred.
        /// </summary>
        private readonly Axis sourceAxis = null;

        public MultiAxisEventArgs(Axis sourceAxis)
        {
            this.sourceAxis = sourceAxis;
        }

        /// <summary>
        /// Gets the source axis.
        /// </summary>
        public Axis SourceAxis
        {
            get { return sourceAxis; }
        }
    }

    /// <summary>
    /// Event args for multi axis is selected change.
    /// </summary>
    public class MultiAxisIsSelectedChangedEventArgs : MultiAxisEventArgs
    {
        public MultiAxisIsSelectedChangedEventArgs(Axis sourceAxis)
            : base(sourceAxis)
        {
        }
    }

    /// <summary>
    /// Event args for multi axis limits change.
    /// </summary>
    public class MultiAxisLimitsChangedEventArgs : MultiAxisEventArgs
    {
        public MultiAxisLimitsChangedEventArgs(Axis sourceAxis)
            : base(sourceAxis)
        {
        }
    }

    /// <summary>
    /// Represents multi axis mouse double click event args.
    /// </summary>
    public class MultiAxisMouseDoubleClickEventArgs : MultiAxisEventArgs
    {
        public MultiAxisMouseDoubleClickEventArgs(Axis sourceAxis)
            : base(sourceAxis)
        {
        }
    }

    /// <summary>
    /// Event args for pixel click.
    /// </summary>
    public class PixelClickEventArgs : PixelEventArgs
    {
        /// <summary>
        /// −1 is only the initializer; the constructor always sets both indices.
        /// </summary>
        private readonly int horizontalDataIndex = -1;
        private readonly int verticalDataIndex = -1;

        /// <summary>
        /// The base stores the pixel point, pixel size and plot data; this class adds the nearest
        /// data indices.
        /// </summary>
        public PixelClickEventArgs(PixelPoint pixelPoint, PixelSize pixelSize,
            IPlotData plotData, int horizontalDataIndex, int verticalDataIndex)
            : base(pixelPoint, pixelSize, plotData)
        {
            this.horizontalDataIndex = horizontalDataIndex;
            this.verticalDataIndex = verticalDataIndex;
        }

        /// <summary>
        /// Gets nearest horizontal data index from pixel clicked on.
        /// </summary>
        public int NearestHorizontalDataIndex
        {
            get { return horizontalDataIndex; }
        }

        /// <summary>
        /// Gets nearest vertical data index from pixel clicked on.
        /// </summary>
        public int NearestVerticalDataIndex
        {
            get { return verticalDataIndex; }
        }
    }
}
