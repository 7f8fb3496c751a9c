// Stand-in for the engine's COM type library PerceptionCommon: the interface ISensorDatabases with the members the program uses.
using System.Collections;

namespace PerceptionCommon
{
    public interface ISensorDatabases : IEnumerable
    {
        new IEnumerator GetEnumerator();
    }
}
