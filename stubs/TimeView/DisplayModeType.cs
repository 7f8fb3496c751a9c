// Stand-in for the engine's COM type library TimeView: DisplayModeType, the views of a time display (the 2Dx view is named either way).
namespace TimeView
{
    public enum DisplayModeType
    {
        Dmt_Time = 0,
        Time = Dmt_Time,
        Dmt_2DxView = 1,
    }
}
