// Stand-in for the engine's driver type library enum PlazaConnectionType (PerceptionDriver COM type library): the values the drivers use.
namespace PerceptionDriver
{
    public enum PlazaConnectionType
    {
    }
}
