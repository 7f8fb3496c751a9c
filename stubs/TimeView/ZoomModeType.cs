// Stand-in for the engine's COM type library TimeView: ZoomModeType, what a zoom of a display acts on.
namespace TimeView
{
    public enum ZoomModeType
    {
        ActiveTraceZoomed = 0,
        GlobalAllTracesZoomed = 1,
    }
}
