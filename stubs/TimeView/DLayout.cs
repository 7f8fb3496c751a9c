// Stand-in for the engine's COM type library TimeView: DLayout, the layout of a time display.
namespace TimeView
{
    public interface DLayout : IDLayout
    {
    }
}
