// Stand-in for the engine's COM type library RecordingInterface: IDataSweeps, the sweeps of a data
// source.
namespace RecordingInterface
{
    public interface IDataSweeps
    {
    }
}
