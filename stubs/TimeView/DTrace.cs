// Stand-in for the engine's COM type library TimeView: DTrace, a trace of a time display.
namespace TimeView
{
    public interface DTrace : IDTrace
    {
    }
}
