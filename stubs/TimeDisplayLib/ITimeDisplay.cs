// Stand-in for the engine's TimeDisplayLib.ITimeDisplay (COM type library TimeDisplayLib): the time display
// component a display sheet holds.
namespace TimeDisplayLib
{
    public interface ITimeDisplay
    {
        string Name { get; }

        /// <summary>The user name of the display component showing it.</summary>
        string UserName { get; }

        /// <summary>The display's layout of pages, panes and traces.</summary>
        TimeView.DLayout Layout { get; }

        /// <summary>The trace the display's cursors act on.</summary>
        TimeView.DTrace ActiveTrace { get; }

        /// <summary>A time of the display's time axis as a time relative to the trace's start.</summary>
        void ConvertDisplayTimeToRelativeTraceTime(TimeView.DTrace trace, double displayTime, out double traceTime);

        /// <summary>A time relative to the trace's start as a time of the display's time axis.</summary>
        void ConvertRelativeTraceTimeToDisplayTime(TimeView.DTrace trace, double traceTime, out double displayTime);

        /// <summary>Whether one view is shown at a time.</summary>
        bool SingleView { get; set; }

        bool ShowCursorValues { get; set; }

        bool ShowPageSelect { get; set; }

        bool ShowReplayControls { get; set; }

        bool ShowTimeScaleIndicator { get; set; }

        TimeView.ReviewModeType ReviewType { get; set; }

        /// <summary>Whether the display shows live data (RealTime) or stands still.</summary>
        TimeView.AcquisitionState AcquisitionState { get; set; }

        /// <summary>Whether the display draws at all.</summary>
        bool DrawingVisible { get; set; }

        /// <summary>Shows the view of that mode.</summary>
        void SwitchViews(TimeView.DisplayModeType mode);

        void GetView(TimeView.DisplayModeType mode, out TimeView.IDView view);
    }
}
