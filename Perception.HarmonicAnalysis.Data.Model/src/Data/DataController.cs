using System;
using System.Collections.Generic;
using Perception.HarmonicAnalysis.Data.Interfaces;

namespace Perception.HarmonicAnalysis.Data.Model.Data
{
    /// <summary>
    /// Keeps one data link for each trace of a harmonics display layout.
    /// </summary>
    abstract class DataController : IDisposable
    {
        private readonly List<IHarmonicsTraceDataLink> _links = new List<IHarmonicsTraceDataLink>();

        protected DataController(IHADisplayLayout layout, IPoolEntryProvider provider)
        {
            Layout = layout;
            Provider = provider;
            Refresh();
        }

        public IHADisplayLayout Layout { get; }

        public IPoolEntryProvider Provider { get; }

        /// <summary>
        /// The links of the layout's traces, in trace order.
        /// </summary>
        public IReadOnlyList<IHarmonicsTraceDataLink> Links => _links;

        /// <summary>
        /// Links the layout's traces anew.
        /// </summary>
        public void Refresh()
        {
            DisposeLinks();
            if (Layout?.Traces == null)
                return;
            foreach (var trace in Layout.Traces)
                _links.Add(CreateLinkedItem(trace, Provider));
        }

        /// <summary>
        /// Creates the data link for one trace.
        /// </summary>
        internal abstract IHarmonicsTraceDataLink CreateLinkedItem(IHATrace item, IPoolEntryProvider provider);

        private void DisposeLinks()
        {
            foreach (var link in _links)
                link.Dispose();
            _links.Clear();
        }

        public void Dispose()
        {
            DisposeLinks();
        }
    }
}
