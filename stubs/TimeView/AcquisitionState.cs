// Stand-in for the engine's COM type library TimeView: AcquisitionState, whether a time display shows live (real-time) data.
namespace TimeView
{
    public enum AcquisitionState
    {
        Stop = 0,
        RealTime = 1,
    }
}
