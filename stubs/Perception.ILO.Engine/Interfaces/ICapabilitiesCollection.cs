// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine): ICapabilitiesCollection,
// the capabilities of a setup by setting name; a change raises PropertyChanged with that name.
using System.ComponentModel;

namespace Perception.ILO.Engine.Interfaces
{
    public interface ICapabilitiesCollection : INotifyPropertyChanged
    {
        ICapability this[string name] { get; }
    }
}
