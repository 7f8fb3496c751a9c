// Stand-in for the engine's driver type library enum PlazaSensorType (PerceptionDriver COM type library): the values the drivers use.
namespace PerceptionDriver
{
    public enum PlazaSensorType
    {
        PlazaSensorType_None
    }
}
