// Stand-in for the COM persistence interface the engine's objects offer (IPersistStreamInit, as named in the
// engine's type library Perception.ILO.Engine): an object writes its settings into a stream.
using System.Runtime.InteropServices.ComTypes;

namespace Perception.ILO.Engine
{
    public interface IPersistStreamInit
    {
        void Save(IStream stream, bool clearDirty);
    }
}
