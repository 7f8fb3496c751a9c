// Stand-in for the display engine's COM type library TimeView: DPane, one pane of a display with the
// traces drawn in it.
using System.Collections.Generic;

namespace TimeView
{
    public class DPane
    {
        private readonly List<DTrace> _traces = new List<DTrace>();

        public List<DTrace> Traces { get { return _traces; } }

        /// <summary>Share of the display's height, relative to the other panes.</summary>
        public int Size { get; set; } = 1;

        public DTrace AddTrace(string name)
        {
            var trace = new DTrace(name) { Pane = this };
            _traces.Add(trace);
            return trace;
        }
    }
}
