// Stand-in for the engine's driver type library enum PlazaNetworkConfigResult (PerceptionDriver COM type library): the values the drivers use.
namespace PerceptionDriver
{
    public enum PlazaNetworkConfigResult
    {
        ePNC_NoError,
        ePNC_Error
    }
}
