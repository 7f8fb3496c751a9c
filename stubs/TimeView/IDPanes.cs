// Stand-in for the engine's COM type library TimeView: IDPanes, the panes of a page as an interface.
namespace TimeView
{
    public interface IDPanes : DPanes
    {
    }
}
