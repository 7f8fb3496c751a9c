// Stand-in for the engine's COM type library TimeView: IDTrace, a trace of a time display as an interface.
namespace TimeView
{
    public interface IDTrace
    {
        IDTraceProp TraceProp { get; }

        DPane Pane { get; }

        void Activate();
    }
}
