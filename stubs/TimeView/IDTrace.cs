// Stand-in for the display engine's COM type library TimeView: IDTrace, a trace's interface with its
// properties (the data source it draws).
namespace TimeView
{
    public interface IDTrace
    {
        ITraceProp TraceProp { get; }
    }
}
