// Stand-in for the engine's COM type library TimeView: ActionType, the commands a display view runs (IDView.InvokeCommand).
namespace TimeView
{
    public enum ActionType
    {
        ZoomIn = 0,
        ZoomOut = 1,
        Auto = 2,
    }
}
