// Stand-in for the engine's COM type library PerceptionCommon, type ScmItemType: what a client attaches to the
// system channel manager as.
namespace PerceptionCommon
{
    public enum ScmItemType
    {
        ITEM_RECORDER = 0,
    }
}
