// Stand-in for the engine's driver type library enum PlazaLinearizationType (PerceptionDriver COM type library): the values the drivers use.
namespace PerceptionDriver
{
    public enum PlazaLinearizationType
    {
        PlazaLinearizationType_None
    }
}
