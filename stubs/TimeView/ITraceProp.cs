// Stand-in for the display engine's COM type library TimeView: ITraceProp, the properties of a trace.
namespace TimeView
{
    public interface ITraceProp : IDTraceProp
    {
        bool ShowZeroLine { get; set; }

        /// <summary>Whether the trace keeps its Y range when new data comes.</summary>
        bool FixedScale { get; set; }

        TraceScaleType ScaleType { get; set; }

        /// <summary>The trace whose Y scale this one takes (ScaleFromTrace).</summary>
        DTrace ScaleTrace { get; set; }
    }
}
