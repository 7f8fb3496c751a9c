// Stand-in for the engine's COM type library TimeView: DPages, the pages of a time display layout.
namespace TimeView
{
    public interface DPages : System.Collections.IEnumerable
    {
        int Count { get; }

        /// <summary>The index (from 1) of the active page.</summary>
        int ActivePageIndex { get; set; }

        /// <summary>The page of that index (from 1).</summary>
        DPage this[int index] { get; }

        DPage this[string name] { get; }

        /// <summary>The index (from 1) of the page, 0 when it is not in the layout.</summary>
        int Index(DPage page);

        DPage AddPage();
    }
}
