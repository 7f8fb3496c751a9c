// Stand-in for the engine's COM type library TimeView: DPage, a page of a time display layout.
namespace TimeView
{
    public interface DPage
    {
        string Name { get; set; }

        DPanes Panes { get; }

        void Activate();

        /// <summary>Takes the page out of its layout.</summary>
        void Delete();

        DPageProp PageProp { get; }
    }
}
