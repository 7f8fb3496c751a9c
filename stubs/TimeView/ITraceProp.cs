// Stand-in for the display engine's COM type library TimeView: ITraceProp, the properties of a trace.
namespace TimeView
{
    public interface ITraceProp : IDTraceProp
    {
        bool ShowZeroLine { get; set; }
    }
}
