// Stand-in for the engine's COM type library TimeView: IDTraces, the traces of a pane as an interface.
namespace TimeView
{
    public interface IDTraces : DTraces
    {
    }
}
