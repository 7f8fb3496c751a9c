// Stand-in for the display engine's COM type library TimeView: DPane, one pane of a display with the
// traces drawn in it.
namespace TimeView
{
    public class DPane
    {
        private readonly DTraceList _traces;

        public DPane()
        {
            _traces = new DTraceList { Pane = this };
        }

        public DTraceList Traces { get { return _traces; } }

        /// <summary>The pane's grid properties.</summary>
        public DPaneProp PaneProp { get; } = new PaneProperties();

        private class PaneProperties : DPaneProp
        {
            public uint GridColor { get; set; }
            public int GridWidth { get; set; }
            public int GridHeight { get; set; }
            public bool GridShow { get; set; }
            public GridModeType GridMode { get; set; }
        }

        /// <summary>The page the pane is on.</summary>
        public DPage Page { get; set; }

        /// <summary>True after Activate: the pane the display works on.</summary>
        public bool Active { get; private set; }

        public void Activate()
        {
            Active = true;
        }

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
