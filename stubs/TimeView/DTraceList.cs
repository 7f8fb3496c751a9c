// Stand-in for the display engine's COM type library TimeView: the traces of a pane, with the active one.
using System.Collections.Generic;

namespace TimeView
{
    public class DTraceList : List<DTrace>, IDTraces
    {
        public DTrace ActiveTrace { get; set; }
    }
}
