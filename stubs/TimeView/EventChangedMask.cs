// Stand-in for the engine's COM type library TimeView: EventChangedMask.
namespace TimeView
{
    [System.Flags]
    public enum EventChangedMask
    {
        None = 0
    }
}
