using Perception.Interfaces.Components;

namespace Perception.Components
{
    /// <summary>
    /// A trace provider without an active trace, for cursors that have no provider.
    /// </summary>
    public class NullActiveTraceProvider : IActiveTraceProvider
    {
        public ISpectralDisplayTrace ActiveTrace => null;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged
        {
            add { }
            remove { }
        }
    }
}
