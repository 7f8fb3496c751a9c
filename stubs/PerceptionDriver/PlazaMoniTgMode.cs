// Stand-in for the engine's driver type library enum PlazaMoniTgMode (PerceptionDriver COM type library): the values the drivers use.
namespace PerceptionDriver
{
    public enum PlazaMoniTgMode
    {
    }
}
