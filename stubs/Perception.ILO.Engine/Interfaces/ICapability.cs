// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine): ICapability, what the
// engine allows for one setting: whether it may be changed, its largest value and its choices.
using System.Collections;

namespace Perception.ILO.Engine.Interfaces
{
    public interface ICapability
    {
        bool IsEnabled { get; }
        object MaximumValue { get; }
        IEnumerable Values { get; }
    }
}
