using System;
using System.Collections.Generic;
using Perception.HarmonicAnalysis.Data.Interfaces;

namespace Perception.HarmonicAnalysis.Data.Model
{
    /// <summary>The traces of a harmonic-analysis display, in the order they were added.</summary>
    public class HADisplayLayout : IHADisplayLayout
    {
        private readonly List<IHATrace> _traces = new List<IHATrace>();

        /// <summary>Raised when a trace is added.</summary>
        public event EventHandler TracesChanged;

        public IEnumerable<IHATrace> Traces
        {
            get { return _traces.AsReadOnly(); }
        }

        /// <summary>A trace of the pool entry, not yet shown (see AddChannel).</summary>
        public IHATrace CreateChannel(string sourceName)
        {
            return new HATrace(sourceName);
        }

        public void AddChannel(IHATrace trace)
        {
            if (trace != null)
            {
                _traces.Add(trace);
                TracesChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
