// Stand-in for the engine's COM type library TimeView: DPageProp, the properties of a time display page.
namespace TimeView
{
    public interface DPageProp
    {
        uint BackgroundColor { get; set; }

        uint ForegroundColor { get; set; }

        string FaceName { get; }

        float FontSize { get; }

        XAnnoModeType XAnnoMode { get; }

        double YAnnoWidth { get; set; }

        YAnnoCursorModeType YAnnoCursorMode { get; set; }

        /// <summary>The colour (OLE) of the lines between panes.</summary>
        uint PaneSeparatorColor { get; set; }

        /// <summary>Whether events (markers, triggers) are shown.</summary>
        bool EventShow { get; set; }
    }
}
