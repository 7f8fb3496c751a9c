// Stand-in for the display engine's COM type library TimeView: the traces of a pane, with the active one.
using System.Collections.Generic;

namespace TimeView
{
    public class DTraceList : List<DTrace>, IDTraces
    {
        public DTrace ActiveTrace { get; set; }

        /// <summary>The pane the traces are drawn in.</summary>
        public DPane Pane { get; set; }

        public int ActiveTraceIndex
        {
            get { return IndexOf(ActiveTrace) + 1; }
            set { ActiveTrace = value >= 1 && value <= Count ? this[value - 1] : null; }
        }

        public void AddDataSource(out DTrace trace, string dataSourceName)
        {
            trace = new DTrace(dataSourceName) { Pane = Pane };
            Add(trace);
        }
    }
}
