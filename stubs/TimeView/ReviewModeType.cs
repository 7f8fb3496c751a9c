// Stand-in for the display engine's COM type library TimeView: ReviewModeType, how a display shows
// the acquired sweeps.
namespace TimeView
{
    public enum ReviewModeType
    {
        SingleTraceMode = 0,
        AllAcquiredTracesMode = 1,
        ReviewModeRelative = AllAcquiredTracesMode,
        IRigByTest = 2,
        Continuous = 3,
        SweepInfo = 4,
        RMT_DatasetLoadingMode = 5,
        None = 6,
        Freeze = 7,
        Overlay = 8,
    }
}
