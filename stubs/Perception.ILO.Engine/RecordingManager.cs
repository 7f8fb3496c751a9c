// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine): RecordingManager,
// the engine's recording manager.
using Perception.ILO.Engine.Interfaces;

namespace Perception.ILO.Engine
{
    public interface RecordingManager : IRecordingManager
    {
    }
}
