// Stand-in for the engine's COM type library RecordingInterface: IDataSrc, the interface a data
// source shows to the engine's data manager.
namespace RecordingInterface
{
    public interface IDataSrc
    {
        void Data(double StartTime, double EndTime, out object Data);
        DataSourceDataType DataType { get; }
        void GetUTCTime(out int Year, out int YearDay, out double Time, out bool Valid);
        object GetValueAtTime(double Time);
        string Name { get; }
        IProperties Properties { get; }
        DataSourceStatus Status { get; }
        IDataSweeps Sweeps { get; }
        DataSourceTimeInfo TimeInfo { get; }
        object Value { get; }
        string XUnit { get; }
        string YUnit { get; }
    }
}
