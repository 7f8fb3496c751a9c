// Stand-in for the display engine's COM type library TimeView: AcquisitionView, what a display shows
// during an acquisition.
namespace TimeView
{
    public enum AcquisitionView
    {
        Normal = 0,
        IRigByTest = 1,
        Single = 2,
        View_2Dx = 3,
        Wfm_and_XY = 4,
        Data_xYxY = 5,
    }
}
