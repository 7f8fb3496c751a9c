// Stand-in for the engine's COM type library TimeView: IDTraceProp, the properties of a time display trace.
namespace TimeView
{
    public interface IDTraceProp
    {
        string DataSourceName { get; }

        RecordingInterface.IDataSrc DataSrc { get; }

        uint PrimaryColor { get; }
    }
}
