// Stand-in for the engine's driver type library enum PlazaBalanceStatus (PerceptionDriver COM type library): the values the drivers use.
namespace PerceptionDriver
{
    public enum PlazaBalanceStatus
    {
        PlazaBalanceStatus_Error_Unknown
    }
}
