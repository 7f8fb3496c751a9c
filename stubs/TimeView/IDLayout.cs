// Stand-in for the engine's COM type library TimeView: IDLayout, the layout of a time display.
namespace TimeView
{
    public interface IDLayout
    {
        ReviewModeType ReviewMode { get; set; }

        int SweepID { get; }

        DPages Pages { get; }

        DPage ActivePage { get; set; }

        DLayoutProp LayoutProp { get; }

        LiveDisplayMode LiveDisplayMode { get; set; }

        LiveTriggerModeType LiveTriggerMode { get; set; }

        CDCursors Cursors { get; }

        /// <summary>Whether the layout waits for its data when it is drawn.</summary>
        bool FetchDataSynchronous { get; set; }

        ActiveTraceIndicationMode ActiveTraceIndication { get; set; }

        /// <summary>Builds the layout's pages anew (after pages, panes or traces were set up).</summary>
        void InitLayout();
    }
}
