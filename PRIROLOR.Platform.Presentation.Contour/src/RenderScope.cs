using System;

namespace PRIROLOR.Platform.Presentation.Contour
{
    //
    // When the scope is disposed of, it calls Graph.Update for the layer given
    // at construction (the Graph layer by default).
    //
    public class RenderScope : IDisposable
    {
        private Graph graph;
        private GraphImageLayer layer;
        private bool disposed;

        public RenderScope(Graph graph, GraphImageLayer layer)
        {
            this.graph = graph;
            this.layer = layer;
        }

        public RenderScope(Graph graph) : this(graph, GraphImageLayer.Graph)
        {
        }


        /// <summary>
        /// Disposing twice triggers only one update; a null graph still marks the scope disposed.
        /// </summary>
        public void Dispose()
        {
            if (disposed)
            {
                return;
            }

            if (graph != null)
            {
                graph.Update(layer);
            }
            disposed = true;
        }
    }
}
