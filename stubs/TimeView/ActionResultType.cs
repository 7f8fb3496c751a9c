// Stand-in for the engine's COM type library TimeView: ActionResultType, the outcome of a display view command.
namespace TimeView
{
    public enum ActionResultType
    {
        Done = 0,
        NotDone = 1,
    }
}
