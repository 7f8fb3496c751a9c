// Stand-in for the display engine's COM type library TimeView: ITraceProp, the properties of a trace.
namespace TimeView
{
    public interface ITraceProp
    {
        RecordingInterface.IDataSrc DataSrc { get; }
        bool ShowZeroLine { get; set; }
    }
}
