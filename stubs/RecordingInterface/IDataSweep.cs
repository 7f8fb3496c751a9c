// Stand-in for the engine's COM type library RecordingInterface: IDataSweep, one sweep of a data source.
namespace RecordingInterface
{
    public interface IDataSweep
    {
        double StartTime { get; }

        double EndTime { get; }
    }
}
