// Stand-in for the engine's COM type library PerceptionCommon: the interface ISensors with the members the program uses.
using System.Collections;

namespace PerceptionCommon
{
    public interface ISensors : IEnumerable
    {
        ISensor this[object NameOrIndex] { get; }
        new IEnumerator GetEnumerator();
    }
}
