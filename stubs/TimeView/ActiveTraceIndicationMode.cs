// Stand-in for the engine's COM type library TimeView: ActiveTraceIndicationMode, how a time display marks its active trace.
namespace TimeView
{
    public enum ActiveTraceIndicationMode
    {
        None = 0,
        Highlight = 1,
    }
}
