// Stand-in for the engine's driver type library enum PlazaTestCommand (PerceptionDriver COM type library): the values the drivers use.
namespace PerceptionDriver
{
    public enum PlazaTestCommand
    {
        ePTC_SimulatorMode,
        ePTC_ConnectTrace,
        ePTC_ConnectTraceUserGuid,
        ePTC_ConnectTraceIPAddress
    }
}
