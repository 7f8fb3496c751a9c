// Stand-in for the engine's COM type library TimeView: GridModeType, how a pane's grid is laid out.
namespace TimeView
{
    public enum GridModeType
    {
        Normal = 0,
        CycleSync = 1,
    }
}
