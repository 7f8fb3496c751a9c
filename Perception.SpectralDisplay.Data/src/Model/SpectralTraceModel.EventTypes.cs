/*
 * Declares the callback type for trace notifications and the flags that name which trace
 * properties changed.
 */
using System;

namespace Perception.SpectralDisplay.Data.Model
{
    #region Delegates

    /// <summary>
    /// Handlers receive the trace that raised the event, so one handler can serve several traces.
    /// </summary>
    internal delegate void TraceEventHandler(SpectralTraceModel itfTrace);
    #endregion

    #region Internal enum SpectralTraceModel type
    [Flags]
    internal enum TraceChangeMask
    {
        None = 0x0000,
        DataSource = 0x0001,
        Name = 0x0002,
        Color = 0x000C,
        Color_Primary = 0x0004,
        Color_Secondary = 0x0008,
        LineStyle = 0x0010,
        FixedScale = 0x0020,
        Range = 0x00C0,
        FromToRange = 0x0040,
        FixedRange = 0x0080,
        Mode = 0x0100,
        Offset = 0x0200,
        Position = 0x0400,
        Scale = 0x0800,
        ShowZeroLine = 0x1000,
        DataChanged = 0x2000,
        DataAdded = 0x4000,
        PropertiesChanged = 0x8000,
        XUnit = 0x00010000,
        YUnit = 0x00020000,
        MasterFixedRange = 0x00040000,
        Marker = 0x00080000,
        ScaleMode = 0x00100000,
        ScaleTrace = 0x00200000,
        SweepCount = 0x00400000,
        /// <summary>
        /// AutoScaleTrace is 0x600000, the union of ScaleTrace (0x200000) and SweepCount
        /// (0x400000), so it matches a change in either one.
        /// </summary>
        AutoScaleTrace = 0x00600000
    }
    #endregion
}
