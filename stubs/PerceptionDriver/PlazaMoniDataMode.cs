// Stand-in for the engine's driver type library enum PlazaMoniDataMode (PerceptionDriver COM type library): the values the drivers use.
namespace PerceptionDriver
{
    public enum PlazaMoniDataMode
    {
        PlazaMoniDataMode_Raw
    }
}
