// Stand-in for the display engine's COM type library TimeView: IDTrace, a trace's interface with its
// properties (the data source it draws) and the pane it is drawn in.
namespace TimeView
{
    public interface IDTrace
    {
        ITraceProp TraceProp { get; }

        DPane Pane { get; }

        void Activate();
    }
}
