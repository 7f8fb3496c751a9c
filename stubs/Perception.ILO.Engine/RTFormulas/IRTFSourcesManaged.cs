// Stand-in for the acquisition engine's COM type library: the source table of a mainframe's real-time
// formula database; it also hands out the node ids.
using System.Collections.Generic;

namespace Perception.Interfaces.RTFormulas
{
    public interface IRTFSourcesManaged
    {
        IRTFSourceEntryManaged this[string name] { get; }
        int GenerateID();
        bool EntryExists(string name);
        void GetNames(string pattern, RTFSourceType type, out List<string> names);
    }
}
