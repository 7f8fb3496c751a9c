// Stand-in for the engine's driver type library enum PlazaTriggerDirection (PerceptionDriver COM type library): the values the drivers use.
namespace PerceptionDriver
{
    public enum PlazaTriggerDirection
    {
        PlazaTriggerDirection_Absolute
    }
}
