// Stand-in for the engine's driver type library enum PlazaSensorDataSource (PerceptionDriver COM type library): the values the drivers use.
namespace PerceptionDriver
{
    public enum PlazaSensorDataSource
    {
        PlazaSensorDataSource_None
    }
}
