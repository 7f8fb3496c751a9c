// Stand-in for the engine's COM type library TimeView: YAnnoCursorModeType, how the Y annotation shows cursor values.
namespace TimeView
{
    public enum YAnnoCursorModeType
    {
        None = 0,
        Rounded = 1,
    }
}
