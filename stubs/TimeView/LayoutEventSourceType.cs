// Stand-in for the engine's COM type library TimeView: LayoutEventSourceType.
namespace TimeView
{
    public enum LayoutEventSourceType
    {
        LEST_LAYOUT,
        LEST_PAGES,
        LEST_PAGE,
        LEST_PAGE_GLOBAL,
        LEST_PANE,
        LEST_PANE_GLOBAL,
        LEST_TRACES,
        LEST_TRACE
    }
}
