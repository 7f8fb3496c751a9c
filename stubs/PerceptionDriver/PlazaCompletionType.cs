// Stand-in for the engine's driver type library enum PlazaCompletionType (PerceptionDriver COM type library): the values the drivers use.
namespace PerceptionDriver
{
    public enum PlazaCompletionType
    {
        PlazaCompletionType_None
    }
}
