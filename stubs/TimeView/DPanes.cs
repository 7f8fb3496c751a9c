// Stand-in for the engine's COM type library TimeView: DPanes, the panes of a time display page.
namespace TimeView
{
    public interface DPanes : System.Collections.IEnumerable
    {
        int Count { get; }

        DPane ActivePane { get; }

        /// <summary>The index (from 1) of the active pane.</summary>
        int ActivePaneIndex { get; set; }

        DPane AddPane();

        /// <summary>The pane of that index (from 1).</summary>
        DPane this[int index] { get; }
    }
}
