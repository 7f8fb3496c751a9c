// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine): the properties of a TEDS template, by position.
using System.Collections;

namespace Perception.ILO.Engine
{
    public interface ITedsProperties : IEnumerable
    {
        int Count { get; }
        ITedsProperty this[object index] { get; }
    }
}
