// Stand-in for the engine's COM type library TimeView: TraceScaleType, where a trace takes its Y scale from.
namespace TimeView
{
    public enum TraceScaleType
    {
        Own = 0,
        ScaleFromTrace = 1,
    }
}
