// Stand-in for the engine's COM type library PerceptionCommon: the enumeration VisualState with the members the program uses.
namespace PerceptionCommon
{
    [System.Flags]
    public enum VisualState
    {
        AddedToFromSchedule = 0x1,
        ProtectedInUse = 0x2,
    }
}
