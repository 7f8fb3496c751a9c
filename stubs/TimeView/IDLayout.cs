// Stand-in for the engine's COM type library TimeView: IDLayout, the layout of a time display.
namespace TimeView
{
    public interface IDLayout
    {
        ReviewModeType ReviewMode { get; }

        int SweepID { get; }

        DPages Pages { get; }

        DPage ActivePage { get; set; }

        DLayoutProp LayoutProp { get; }
    }
}
