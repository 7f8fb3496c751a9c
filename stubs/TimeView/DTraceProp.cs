// Stand-in for the engine's COM type library TimeView: DTraceProp, the properties of a trace as the layout hands them out.
namespace TimeView
{
    public interface DTraceProp : ITraceProp
    {
        string Name { get; }
    }
}
