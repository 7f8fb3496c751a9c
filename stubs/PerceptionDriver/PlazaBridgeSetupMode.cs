// Stand-in for the engine's driver type library enum PlazaBridgeSetupMode (PerceptionDriver COM type library): the values the drivers use.
namespace PerceptionDriver
{
    public enum PlazaBridgeSetupMode
    {
        PlazaBridgeSetupMode_BFactor
    }
}
