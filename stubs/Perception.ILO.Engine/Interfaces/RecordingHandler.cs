// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine): the handler of the
// recording manager's opened/closed events.
namespace Perception.ILO.Engine.Interfaces
{
    public delegate void RecordingHandler(string fileName, string referenceName);
}
