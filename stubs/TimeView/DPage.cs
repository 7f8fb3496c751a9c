// Stand-in for the engine's COM type library TimeView: DPage, a page of a time display layout.
namespace TimeView
{
    public interface DPage
    {
        string Name { get; set; }

        DPanes Panes { get; }

        void Activate();
    }
}
