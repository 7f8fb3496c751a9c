// Stand-in for the engine's COM type library TimeView: LiveDisplayMode, how a time display draws live data.
namespace TimeView
{
    public enum LiveDisplayMode
    {
        Ldm_OverWrite = 0,
        Ldm_DynamicScroll = 1,
        DynamicScroll = Ldm_DynamicScroll,
    }
}
