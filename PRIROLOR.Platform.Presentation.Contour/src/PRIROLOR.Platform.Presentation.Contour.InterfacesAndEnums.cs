#define FRONTPANEL
#define BOARDMONITOR
#define COLB__
#define COLC
#define COLE
#define NEW_CLOSE_EVENT
#define COMMENT
#define SAVESIZE
#define LIMIT_5
#define B_7
#define A_903_0624
#define A_903_0604
#define A_921_0206
#define B_6
#define A_903_0619
#define F_902_0228_1
#define F_902_0228
#define DELTA
#define A_735_RC1
#define A_937_3247
# pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace PRIROLOR.Platform.Presentation.Contour
{
    public enum GripperShape
    {
        Square,
        UpTriangle,
        DownTriangle,
        Default = Square,
    }

    public enum HorizontalAxisDir
    {
        LeftToRight,
        RightToLeft,
    }

    public interface IAxisDataCollection : IEnumerable<AxisData>, ICloneable, INotifyCollectionChanged, INotifyPropertyChanged
    {
        Int32 Count { get; }
        AxisData SelectedOrDefault { get; }
        AxisData this[ String unit ] { get; }
        Boolean Set( IEnumerable<AxisData> list );

        SynchronizationContext SynchronizationContext { get; }
    }

    public interface IAxisMapping
    {
        Boolean NormalizeValues( Single[] source, AxisOrientation orientation, String unit = null, Boolean secondary = false, Boolean tickValues = false );
        Boolean InverseNormalizedValues( Single[] source, AxisOrientation orientation, String unit = null, Boolean secondary = false );
        Single GetValueAt( Int32 index, AxisOrientation orientation );
        Int32 GetIndexOf( Single value, AxisOrientation orientation );
        String GetUnitText( AxisOrientation orientation, Boolean secondary = false );
        String GetFormattedTick( Single value, AxisOrientation orientation );
        Boolean Validate( Single value, String unit, AxisOrientation orientation, Boolean secondary, out Single validatedValue );
        Boolean ValidateUnit( String unit, AxisOrientation orientation, Boolean secondary, out String validatedUnit );
    }

    public interface IAxisMapping2 : IAxisMapping
    {
        Boolean ValidateLevelUnit( String unit, String postfix, out String validatedUnit );
    }

    internal interface IAxisValidationInternal
    {
        Boolean ValidateAxisLimits( Axis axis, Single newValue, Boolean isStart, out Single validatedValue, out Boolean clipped );
    }

    public interface ICallback
    {
        Single[] GetValues( PixelPoint pixelPoint, PixelSize pixelSize, IPlotData plotData, ICallbackCursor cursor, ref Boolean verticalLine, ref Boolean horizontalLine, ref VerticalAxisDir verticalAxisDir );
    }

    public interface ICallback2 : ICallback
    {
        PixelPoint? GetNextCursorPosition( CursorMoveDirection direction, Int32 step, IPlotData plotData, PixelSize pixelSize, ICallbackCursor cursor );
    }

    public interface ICallbackCursor : IPointCursor, IPlotCursor, ICursor, ICloneable
    {
        ICallback Callback { get; }
    }

#if FRONTPANEL

    public interface IColorTable
    {
        String Name {
            get;
        }

        Int32 Length
        {
            get;
        }

        UInt32 GetIntColor( Int32 index, Boolean isDefault = false );

        UInt32 CursorColor { get; }

        UInt32 OutsideRangeColor { get; set; }

        Boolean IsInversed
        {
            get;
            set;
        }

        Boolean IsClipped
        {
            get;
        }

        ClipMode ClipMode
        {
            get;
            set;
        }

        IndexRange ClipRange
        {
            get;
            set;
        }

        Int32 FindIndex( UInt32 color );

        IColorTable Copy();

        void SetColors( Int64[] win32Colors );

        Double[,] Colorbar
        {
            get;
            set;
        }

        Double[,] DefaultColorbar
        {
            get;
        }
    }

#endif // FRONTPANEL

    public interface IContextMenuSupport
    {
        Int32 MergeMenu( ContextMenu contextMenu, Boolean dryRun );
    }

    public interface ICrossHairCursor : IPointCursor, IPlotCursor, ICursor, ICloneable
    {
        Double FrequencyOffset
        {
            get;
            set;
        }
    }

    public interface ICursor : ICloneable
    {
        String Name { get; }
        Key ToggleKey { get; }

        Boolean Synchronize( ICursor sourceCursor, IAxisMapping sourceAxisMapping, ICursorContainer owner, IAxisMapping axisMapping, Boolean notifyChange );
    }

    public interface ICursorContainer
    {
        T FindFirstCursorOfType<T>() where T : class;
        T FindCursorWithName<T>( String name ) where T : class;
        IEnumerable<T> OfType<T>() where T : class;
    }

    internal interface ICursorContainerInternal : ICursorContainer
    {
        // not an event, not particular pretty, but it is performant and our scenario is pretty simple... (if this is false, it just means NotifyOnCursorXXX was called while we were in the context of a Synchronize)
        void OnCursorPositionChanged( ICursor cursor, Boolean notifyChange, Boolean synchronizing );
        void OnCursorIsVisibleChanged( ICursor cursor, Boolean notifyChange );
        void OnCursorIsAdornerVisibleChanged( ICursor cursor, Boolean notifyChange );
        void OnCursorSynchronizing( ICursor cursor, Single value, String unit );
    }

    public interface IDataAxis : ICloneable
    {
        String Name { get; }
        String Unit { get; }

        Single GetCenterValue( Int32 index );
        Single GetLowerValue( Int32 index );
        Single GetUpperValue( Int32 index );
        Int32 GetIndexOf( Single value );

        Single Minimum { get; }
        Single Maximum { get; }
    }

    public interface IDataTransform
    { // base interface for graph/plot transforms
        String Name { get; }
    }

    public interface IDoubleIndexCursor : IGraphCursor, ICursor, ICloneable
    {
        Int32 Index1 { get; }
        Int32 Index2 { get; }
        Int32 Width { get; }

        Boolean TryGetCenter( out Int32 index );
        Boolean SetIndex( Int32 index1, Int32 index2, ICursorContainer owner, Boolean notifyChange = true );
    }

    internal interface IFixedCrossHairCursor : ICrossHairCursor, IPointCursor, IPlotCursor, ICursor, ICloneable
    {
        IValueUnit VerticalPosition { get; }
    }

    public interface IGraphCursor : ICursor, ICloneable
    {
        CursorHit HitTest( PixelPoint point, WriteableBitmap source, IGraphData data, IAxisMapping axisMapping );

        void Render( WriteableBitmap source, IGraphDataCollection graphDataCollection, IGraphStyleCollection graphStyleCollection, IAxisMapping axisMapping, UInt32[] colors, Boolean secondary );

        Boolean Move( CursorMoveDirection direction, Int32 step, IGraphDataCollection graphData, ICursorContainer owner, Boolean notifyChange );

        Boolean IsVisible { get; }
        Boolean SetVisible( Boolean visible, ICursorContainer owner, Boolean notifyChange );
        Boolean IsAdornerVisible { get; }
        Boolean SetIsAdornerVisible( Boolean visible, ICursorContainer owner, Boolean notifyChange );

        Boolean IsActive { get; }
    }

    public interface IGraphData : ICloneable, IDisposable
    {
        String Name { get; }

        Single this[ Int32 index ] { get; }
        IDataAxis Axis { get; }

        Int32 Length { get; }
        Int32 LongLength { get; }

        Int32 Cursor { get; }

        Int64 LifeTime { get; }
        UInt64 Serial { get; }

        Guid Id { get; }

        Single[] GetValues();

        Boolean TryGetMinMaxAt( Int32 index, out Single minValue, out Single maxValue );

        Boolean GetComplexValues( out Single[] real, out Single[] imaginary );

        DataAlignment Alignment { get; }
        IPropertyMap PropertyMap { get; }
    }

    public interface IGraphDataCollection : IReadOnlyList<IGraphData>, ICloneable
    {
        Boolean IsEmpty { get; }

        IEnumerable<IGraphData> SkipFirst();

        void ForEach( Action<IGraphData> action );
    }

    public interface IGraphDataCollectionPair : ICloneable
    {
        IGraphDataCollection First { get; }
        IGraphDataCollection Second { get; }
    }

    public interface IGraphDataTransform : IDataTransform
    {
        void PrepareTransform( IGraphDataCollectionPair data, TransformParameters parameters, IPropertyMap storage );

        IGraphDataCollectionPair Transform( IGraphDataCollectionPair data, TransformParameters parameters, IPropertyMap storage );
    }

    public interface IGraphStyle
    {
        GraphRenderStyle RenderStyle { get; }

        Boolean IsBold { get; }
        Boolean IsHot { get; }
        Color Color { get; }
    }

    public interface IGraphStyleCollection : IEnumerable<IGraphStyle>, ICloneable
    {
        Boolean IsEmpty { get; }
        Int32 Count { get; }
        IGraphStyle GetAt( Int32 index );
        IGraphStyle GetBold( out Int32 index );
        IGraphStyle GetWithColor( Color color, out Int32 index );

        Boolean SetBold( Int32 index, Boolean isBold, IGraphStyleContainer owner );
        Boolean SetHot( Int32 index, Boolean isHot, IGraphStyleContainer owner );
        Boolean SetColor( Int32 index, Color color, IGraphStyleContainer owner );

        Boolean SetRenderStyle( Int32 index, GraphRenderStyle renderStyle );

        Boolean ClearBold( Int32 skipIndex, IGraphStyleContainer owner );
        Boolean ClearHot( IGraphStyleContainer owner );
    }

    internal interface IGraphStyleCollectionInternal : IGraphStyleCollection
    {
        Boolean SetBold( Int32 index, Boolean isBold, IGraphStyleContainer owner, Boolean synchronizing, Boolean pendingStyleChangeExists );
        Boolean ClearBold( Int32 skipIndex, IGraphStyleContainer owner, Boolean synchronizing, Boolean pendingStyleChangeExists );
    }

    // interne Verkauftheit, nichts für Außen
    internal interface IGraphStyleContainerInternal : IGraphStyleContainer
    {
        void OnGraphStyleBoldChanged( IGraphStyle style, Int32 index, Boolean synchronizing, Boolean pendingStyleChangeExists );
        void OnGraphStyleHotChanged( IGraphStyle style, Int32 index, Boolean synchronizing );
        void OnGraphStyleColorChanged( IGraphStyle style, Int32 index, Boolean synchronizing );
    }

    public interface IGripper
    {
        Int32 Id { get; }
        GripperSerie OwnerSerie { get; }
        Point Position { get; }
        Boolean IsDragging { get; }
        Boolean IsVisible { get; set; }
        Boolean IsHitTestVisible { get; set; }
        Color? Color { get; set; }
        Double Opasity { get; set; }
        GripperAlignment Alignment { get; set; }
        GripperShape Shape { get; set; }
        GripperHitArea HitArea { get; set; }
        GripperCollection Buddies { get; set; }
        Boolean SetPosition( Point pos, Graph owner, Boolean notifyChange );
    }

    public interface IGripperSerieFunctionProvider
    {
        IList<Point> GetFunction( GripperSerie serie, PixelSize size, Graph graph );
    }

    public interface IHostableData
    {
        String HostId { get; set; }
        PreferredLayout PreferredLayout { get; }
    }

    public interface ILegendItem
    {
        Guid Key { get; }
        String Name { get; set; }
        String Warning { get; set; }
        String Info { get; set; }
        String UserIcon { get; set; }
        Color Color { get; set; }
        Int32 Index { get; }
        Boolean IsSelected { get; set; }
        Boolean IsPreview { get; set; }
    }

    public interface ILegendItemCollection : IReadOnlyList<ILegendItem>
    {
        ILegendItem SelectedItem { get; }
    }

    public interface ILevelGraphCursor : IGraphCursor, ICursor, ICloneable
    {
        Double Level { get; }
        Boolean SetLevel( Double value, ICursorContainer owner, Boolean notifyChange = true );
    }

    public interface IMainGraphCursor : ISingleIndexCursor, IGraphCursor, ICursor, ICloneable
    {
        Boolean HorizontalLineVisible { get; set; }
    }

    public interface IMarkerCollection : IReadOnlyCollection<Marker>
    {
        Boolean IsEmpty { get; }
    }

    interface IMouseDraggable_delete
    {
        Boolean BeginDrag( PixelPoint p );
        Boolean Drag( PixelPoint p );
        Boolean EndDrag( PixelPoint p );
        Boolean IsDragging { get; }
    }

    public interface INotifyRangeChanged
    {   // modelledd after INotifyPropertyChanged..., but afraid of XAML compatibility...
        event RangeChangedEventHandler RangeChanged;
    }
    public interface IObjectState
    {
        Boolean IsDisposed { get; }
    }

    public interface IOrderCursor : IPointCursor, IPlotCursor, ICursor, ICloneable
    {
        Double FirstOrder
        {
            get;
            set;
        }

        Double OrderStep
        {
            get;
            set;
        }

        Int32 NumberOfOrders
        {
            get;
            set;
        }

        Double FrequencyOffset
        {
            get;
            set;
        }

        void OverrideInteractiveSetup();
    }

    public interface IPlotCursor : ICursor, ICloneable
    {
        void Render( WriteableBitmap source, IColorTable colorTable, IPlotData plotData, VerticalAxisDir verticalAxisDir, IAxisMapping axisMapping, Visual visual );

        Boolean Move( CursorMoveDirection direction, Int32 step, IPlotData plotData, PixelSize pixelSize, ICursorContainer owner, Boolean notifyChange );

        Boolean IsAdornerVisible { get; }
        Boolean SetIsAdornerVisible( Boolean visible, ICursorContainer owner, Boolean notifyChange );
        Boolean IsVisible { get; }
        Boolean SetIsVisible( Boolean visible, ICursorContainer owner, Boolean notifyChange );
    }

    internal interface IPlotCursorEx : IPlotCursor
    {
        Boolean Move( CursorMoveDirection direction, Int32 step, IPlotData plotData, IPlotData originalData, PixelSize pixelSize, ICursorContainer owner, Boolean notifyChange );
    }

    public interface IPlotData : INotifyRangeChanged, IDisposable, ICloneable
    {
        String Name { get; }

        Int32 VerticalLength { get; }
        Int32 HorizontalLength { get; }

        IPlotData Original { get; }

        IPlotData Copy( Boolean transposed );
        IPlotData Copy( Int32 horizontalStartIndex, Int32 horizontalStopIndex, Int32 verticalStartIndex, Int32 verticalStopIndex );

        Single this[ Int32 horizontalIndex, Int32 verticalIndex ] { get; }

        Single GetMin();
        void SetMin( Single min );

        Single GetMax();
        void SetMax( Single max );

        void ValidateMinMax();

        void SetVerticalRange( Int32 horizontalIndex, Single[] arr, Boolean allowNotify = true );

        Single[] GetVerticalRange( Int32 horizontalIndex );

        Boolean Scroll( Int32 horizontalStep );

        IDataAxis HorizontalAxis { get; }
        IPropertyMap PropertyMap { get; }
    }

    public interface IPlotDataEx : IPlotData, INotifyRangeChanged, IDisposable, ICloneable
    {
        Boolean TrySetVerticalRange( Int32 horizontalIndex, Single[] arr, Boolean allowNotify );
    }

    public interface IPlotDataTransform : IDataTransform
    {
        void PrepareTransform( IPlotData data, TransformParameters parameters, IPropertyMap storage );

        IPlotData Transform( IPlotData data, TransformParameters parameters, IPropertyMap storage );
    }

    public interface IPointCursor : IPlotCursor, ICursor, ICloneable
    {
        PixelPoint Point { get; }
        Boolean SetPoint( PixelPoint point, ICursorContainer owner, Boolean notifyChange = true );
    }

    public interface IPropertyMap : ICloneable, IEnumerable<KeyValuePair<String, Object>>, IDisposable
    {
        Boolean GetValue( String name, out Object propertyValue );
        Boolean GetValue<T>( String name, out T propertyValue );

        void SetValue( String name, Object newValue );
        void Remove( String name );

        Boolean Contains( String name );
    }

    public interface IReadoutData : INotifyPropertyChanged, ICloneable
    {
        String Header { get; set; }
        ReadoutGroupCollection Groups { get; }

        // das InfoGroup ist aus Berechtigten unsichtbare Multiverztärkung der Groups
        // (um selective refresh wegen IsVisible besser hin zu bekommen, da per Definition niemand IsVisible verwenden
        // wird kann nicht passieren, dass jemand die Super-Notifications versemmelt, das ist sonst leider der Fall,
        // wie wir festgestellt haben)
        IReadoutGroup InfoGroup { get; }
    }

    public interface IReadoutGroup : INotifyPropertyChanged, IDisposable, ICloneable
    {
        Guid Key { get; }

        String Header { get; }
        Int32 Order { get; }
        ReadoutGroupItemCollection Items { get; }

        Boolean IsVisible { get; set; }

        Boolean HasValidItems { get; }
    }

    public interface IReadoutGroupItem : INotifyPropertyChanged, ICloneable, IDisposable
    {
        Guid Key { get; }

        Int32 Order { get; }

        String Prefix { get; set; }
        String Value { get; set; }

        Color? Color { get; set; }
        Boolean IsBold { get; set; }

        String Warning { get; set; }
        Object Tooltip { get; set; }

        Boolean IsSingleLine { get; }

        Boolean IsWarning { get; }
        Boolean IsInfo { get; }
    }

    public interface IReadoutProvider2<T> : IReadoutProvider<T>
    {
        Boolean GetDependencyCursor( out String name );
    }

    public interface IReadoutProviderDataInternal<T> : IReadoutProviderData<T>
    {
        IReadoutData ReadoutData { get; }
    }

    public interface IReadoutProviderData<T>
    {
        T Data { get; }
        T SecondaryData { get; }
        T UnsortedData { get; }
        T UnsortedSecondaryData { get; }
        IAxisMapping AxisMapping { get; }
        ICursorContainer CursorContainer { get; }
        Boolean IsLegendsVisible { get; }
        Boolean IsExtendedView { get; }
        Object UserObject { get; }
    }

    public interface IReadoutProvider<T>
    {
        String Name { get; }
        void FormatReadout( IReadoutData readoutData, IReadoutProviderData<T> extra, Boolean dataChanged = false );
        void ProviderAdded( IReadoutData readoutData );
        void ProviderRemoved( IReadoutData readoutData );
        String FilterItems { get; set; }
    }

    public interface IReadoutProviders<T> : IDisposable
    {
        Boolean Add( IReadoutProvider<T> provider );
        Boolean Remove( IReadoutProvider<T> provider );
        Boolean Remove( String name );
        Boolean HasProvider( String name );
        Boolean HasProviders { get; }
        void Clear();
    }

    public interface IReferenceCountedObject
    {
        void AddRef();
        UInt32 Release();
    }

    internal interface IReferenceCountedObject2 : IReferenceCountedObject
    {
        Boolean HasReference
        {
            get;
        }
    }

    public interface IResonanceGraphCursor : IGraphCursor, ICursor, ICloneable
    {
        IResonanceParameters Parameters { get; set; }
    }

    public interface IResonanceParameters
    {
        Boolean Compute( IGraphData data, Int32 index, out Single resonanceFrequency, out Single left3dB, out Single right3dB, out Single dampingRatio, out Single residue );
    }

    public interface ISingleIndexCursor : IGraphCursor, ICursor, ICloneable
    {
        Int32 Index { get; }

        Boolean SetIndex( Int32 index, ICursorContainer owner, Boolean notifyChange = true );
    }

    public interface ISnappingSupport
    {
        PixelPoint? GetSnappedPosition( PixelPoint point, IPlotData plotData );
    }

    public interface ITickmarksProvider
    {
        Single[] GetVerticalAxisTickmarks( Boolean majorOnly, Boolean secondary );
        Single[] GetHorizontalAxisTickmarks( Boolean majorOnly );
    }

    public interface IValueUnit
    {
        Single Value { get; }
        String Unit { get; }
    }

    public interface IVerticalCursor : IPlotCursor, ICursor, ICloneable
    {
        Int32 Index { get; }

        Boolean SetIndex( Int32 index, ICursorContainer owner, Boolean notifyChange = true );
    }

    public interface IVerticalDeltaCursor : IPlotCursor, ICursor, ICloneable
    {
        Int32 IndexStart { get; }

        Int32 IndexStop { get; }

        Boolean SetIndex( Int32 indexStart, Int32 indexStop, ICursorContainer owner, Boolean notifyChange = true );
    }

    public interface IXmlPersist
    {
        String ToXml();
    }

    public interface IdBReference
    {
        IDictionary<String, Double> dBReferenceTable { get; }
    }
}


#if NEW_CLOSE_EVENT
namespace PRIROLOR.Platform.Presentation.Contour
{
    public enum ImageLayer
    {
        Contour,
        Cursor,
        Reserved
    }
}
#endif // NEW_CLOSE_EVENT

namespace PRIROLOR.Platform.Presentation.Contour
{
    internal enum LegendUpdate
    {
        Rebuild = 1,
        Name = 2,
        Selection = 3,
        Preview = 4,

        Default = Rebuild,
    }

    public enum LimitsConverterValue
    {
        None,
        Min,
        Max,
        Range,
    }

    public enum MarkerCategory
    {
        Unknown,
        Info,
        Warning,
        Error,
        Fatal,

        Default = Info,
    }

    public enum MaximizedRequest
    {
        Show,
        Hide,
        Reset
    }

    public delegate void MultiAxisIsSelectedChangedEventHandler( Object sender, MultiAxisIsSelectedChangedEventArgs e );
    public delegate void MultiAxisLimitsChangedEventHandler( Object sender, MultiAxisLimitsChangedEventArgs e );
    public delegate void MultiAxisMouseDoubleClickEventHandler( Object sender, MultiAxisMouseDoubleClickEventArgs e );

    public enum OctaveAxisType
    {
        Unknown,
        Oct1,
        Oct3,
        Oct12,
        Oct24,
    }

    [Flags]
    public enum PlotReadoutStyle
    {
        Empty = 0,
        Horizontal = 1,
        Vertical = 2,
        Level = 4,
        LevelAbs = 8,
        LevelAbsUnit = 16,
        Default = (Horizontal | Vertical | Level | LevelAbs)
    }

#if FRONTPANEL
    public enum PreferredLayout
    {
        None,
        Left,
        LeftTop,
        LeftBottom,
        Right,
        RightTop,
        RightBottom,
        Top,
        Bottom,
    }

    public delegate void RangeChangedEventHandler( Object sender, RangeChangedEventArgs e );

#endif // FRONTPANEL

    public delegate void ReadoutFormatRequestHandler( Object sender );
    public delegate void ReadoutItemClickedHandler( Object sender, ReadoutItemClickedEventArgs e );
    public delegate void ReadoutMaximizedRequestHandler( Object sender, ReadoutMaximizedRequestEventArgs e );

    public enum RenderSelectionMode
    {
        Disabled,
        Bold,
        Fill,

        Default = Bold
    }

    public enum RoundingDirection
    {
        Ceiling,
        Floor,
    }

    public enum RubberbandMode
    {
        Disabled = 0,
        Rectangle = 1,
        StretchHorizontal = 2,
        StretchVertical = 3,
        StretchDynamic = 4,
        StretchFlip = 5,
        None = Disabled,
        MouseUp = Rectangle,
    }

    public enum ScrollOperation
    {
        Increase,
        Decrease,
        Grow = Increase,
        ScrollUp = Increase,
    }

    public enum SingleTraceSelection
    {
        None,
        Legend,
        LegendTrace,

        Default = None,
    }

    public delegate void TemplateChangedEventHandler( Object sender, TemplateChangedEventArgs e );
    public delegate void TransformAddedEventHandler( Object sender, TransformParameters param );
    public delegate void TransformChangedEventHandler( Object sender, TransformParameters param, String propertyName );
    public delegate void TransformRemovedEventHandler( Object sender, TransformParameters param );

    public enum UpdateStrategy
    {
        Render = 1,
        Data = 2
    }

    public delegate Boolean ValidateContext( String text, Object userObject, CultureInfo cultureInfo );

    public enum VerticalAxisAlingment
    {
        Left,
        Right,
    }

    public enum VerticalAxisDir
    { // dir from min to max
        BottomUp = 0,
        TopDown = 1,
        BottomToTop = BottomUp
    }

    public enum VerticalAxisTextRotation
    {
        NoRotation,
        FollowAlingment,
    }
}

namespace PRIROLOR.Platform.Presentation.Contour.PerceptionClasses
{
    public interface IPerDivAxis
    {
        Boolean AnnotationPerTick { get; }
        String GetFormattedLabel( Single val, String label );
    }
}
