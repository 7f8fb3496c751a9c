namespace PRIROLOR.Platform.Presentation.Contour
{
    /// <summary>
    /// A named colour scheme of a composite graph.
    /// </summary>
    public class CompositeGraphColors
    {
        public CompositeGraphColors(string name, GraphColors graphColors)
        {
            this.Name = name;
            this.GraphColors = graphColors;
        }

        /// <summary>
        /// The scheme of source with other graph colours.
        /// </summary>
        public CompositeGraphColors(CompositeGraphColors source, GraphColors graphColors)
            : this(source != null ? source.Name : string.Empty, graphColors)
        {
        }

        /// <summary>
        /// An unnamed scheme of these graph colours.
        /// </summary>
        public CompositeGraphColors(GraphColors graphColors)
            : this(string.Empty, graphColors)
        {
        }

        public string Name { get; private set; }

        public GraphColors GraphColors { get; private set; }
    }
}
