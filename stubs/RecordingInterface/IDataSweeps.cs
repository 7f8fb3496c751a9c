// Stand-in for the engine's COM type library RecordingInterface: IDataSweeps, the sweeps (triggered segments) of a data source.
namespace RecordingInterface
{
    public interface IDataSweeps
    {
        /// <summary>The number of sweeps.</summary>
        int Count { get; }

        /// <summary>The sweep of that number, counted from 1.</summary>
        IDataSweep this[int sweepId] { get; }
    }
}
