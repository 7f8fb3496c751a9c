// Stand-in for the engine's COM type library TimeView: DPane, a pane of a time display page.
namespace TimeView
{
    public interface DPane
    {
        DPage Page { get; }

        DTraces Traces { get; }

        void Activate();
    }
}
