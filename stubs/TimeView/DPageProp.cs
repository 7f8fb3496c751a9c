// Stand-in for the engine's COM type library TimeView: DPageProp, the properties of a time display page.
namespace TimeView
{
    public interface DPageProp
    {
        uint BackgroundColor { get; }

        uint ForegroundColor { get; }

        string FaceName { get; }

        double FontSize { get; }

        XAnnoModeType XAnnoMode { get; }

        double YAnnoWidth { get; }
    }
}
