namespace PRIROLOR.Platform.Presentation.Contour
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Template-based host of a main horizontal graph with its axes, legend and readout; the graph
    /// counterpart of <see cref="CompositePlot"/>.
    /// </summary>
    public class CompositeGraph : CompositeControl
    {
        /// <summary>
        /// When set, graphs halve their data until each sample has at least one pixel.
        /// </summary>
        public static bool DynamicCompression { get; set; }

        static CompositeGraph()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(CompositeGraph), new FrameworkPropertyMetadata(typeof(CompositeGraph)));
        }

        private CompositeGraph(CompositeGraph source)
            : base(source)
        {
        }

        public CompositeGraph()
            : this(null)
        {
        }

        public HorizontalGraph MainGraph
        {
            get { return FindPart<HorizontalGraph>("mainGraph"); }
        }

        /// <summary>
        /// The colours of the main graph, or null when there is none.
        /// </summary>
        public CompositeGraphColors GetColors()
        {
            var graph = MainGraph;
            if (graph == null || graph.Colors == null)
                return null;
            return new CompositeGraphColors(graph.Colors);
        }

        public void SetColors(CompositeGraphColors colors)
        {
            var graph = MainGraph;
            if (graph == null || colors == null)
                return;
            graph.Colors = colors.GraphColors;
        }

        public override CompositeControl CreateReportControl()
        {
            return new CompositeGraph(this);
        }

        private T FindPart<T>(string name) where T : class
        {
            return this.Template == null ? null : this.Template.FindName(name, this) as T;
        }

        protected override Grid GetReadoutSplitterGridCore() => FindPart<Grid>("mainGrid");

        protected override Readout GetReadoutCore() => FindPart<Readout>("readout");

        protected override MaximizedReadout GetMaximizedReadoutCore() => null;

        protected override Legends GetLegendsCore() => FindPart<Legends>("legends");

        protected override GridSplitter GetReadoutSplitterCore() => FindPart<GridSplitter>("gridSplitter");

        protected override UIElement GetFocusElementCore() => MainGraph;

        protected override FrameworkElement GetPixelElementCore() => MainGraph;

        protected override bool GetBuildCompleted() => MainGraph != null;

        protected override ICursorContainer GetCursorContainer() => MainGraph;

        protected override IAxisMapping GetAxisMapping() => MainGraph as IAxisMapping;
    }
}
