// Stand-in for the engine's COM type library TimeView: LiveTriggerModeType, when a time display takes a new sweep of live data.
namespace TimeView
{
    public enum LiveTriggerModeType
    {
        Ltm_Free = 0,
        Ltm_SingleShot = 1,
        SingleShot = Ltm_SingleShot,
    }
}
