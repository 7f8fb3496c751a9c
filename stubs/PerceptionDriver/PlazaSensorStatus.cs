// Stand-in for the engine's driver type library enum PlazaSensorStatus (PerceptionDriver COM type library): the values the drivers use.
namespace PerceptionDriver
{
    public enum PlazaSensorStatus
    {
        PlazaSensorStatus_Unknown
    }
}
