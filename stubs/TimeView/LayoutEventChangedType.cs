// Stand-in for the engine's COM type library TimeView: LayoutEventChangedType.
namespace TimeView
{
    public enum LayoutEventChangedType
    {
        LECT_ADD,
        LECT_REMOVE,
        LECT_SET,
        LECT_PROPERTY,
        LECT_SYNC,
        Created,
        Creating,
        Changed,
        ActiveChanged,
        Destroyed,
        DestroyingChanged
    }
}
