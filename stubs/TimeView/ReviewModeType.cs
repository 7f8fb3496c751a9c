// Stand-in for the engine's COM type library TimeView: ReviewModeType, what a time display reviews.
namespace TimeView
{
    public enum ReviewModeType
    {
        Continuous,
        SweepInfo,
        RMT_DatasetLoadingMode
    }
}
