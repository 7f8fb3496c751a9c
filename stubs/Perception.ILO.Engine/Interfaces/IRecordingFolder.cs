// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine): IRecordingFolder,
// a folder recordings are stored in.
namespace Perception.ILO.Engine.Interfaces
{
    public interface IRecordingFolder
    {
        string Path { get; }
    }
}
