// Stand-in for the engine's COM type library TimeView: DTraces, the traces of a time display pane.
namespace TimeView
{
    public interface DTraces : System.Collections.IEnumerable
    {
        int Count { get; }

        DTrace ActiveTrace { get; }
    }
}
