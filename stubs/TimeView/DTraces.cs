// Stand-in for the engine's COM type library TimeView: DTraces, the traces of a time display pane.
namespace TimeView
{
    public interface DTraces : System.Collections.IEnumerable
    {
        int Count { get; }

        DTrace ActiveTrace { get; }

        /// <summary>The index (from 1) of the active trace.</summary>
        int ActiveTraceIndex { get; set; }

        /// <summary>Adds a trace drawing the data source of that name.</summary>
        void AddDataSource(out DTrace trace, string dataSourceName);
    }
}
