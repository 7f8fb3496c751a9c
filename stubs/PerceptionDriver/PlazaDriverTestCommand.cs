// Stand-in for the engine's driver type library enum PlazaDriverTestCommand (PerceptionDriver COM type library): the values the drivers use.
namespace PerceptionDriver
{
    public enum PlazaDriverTestCommand
    {
    }
}
