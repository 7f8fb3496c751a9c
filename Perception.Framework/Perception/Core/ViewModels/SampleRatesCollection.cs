using System.Collections.Generic;
using Perception.Core.Binding;

namespace Perception.Core.ViewModels
{
    /// <summary>The rates a source offers, as sample rates, following the source's changes.</summary>
    public class SampleRatesCollection : ConcurrentLinkedObservableCollection<double, SampleRate>
    {
        public SampleRatesCollection(IEnumerable<double> rates)
        {
            Attach(rates);
        }

        protected override SampleRate CreateLinkedItem(double item)
        {
            return new SampleRate(item);
        }
    }
}
