// Stand-in for the engine's COM type library TimeView: XAnnoModeType, how the X annotation of a time display is shown.
namespace TimeView
{
    public enum XAnnoModeType
    {
        None,
        Absolute,
        Relative,
        Time,
        Auto
    }
}
