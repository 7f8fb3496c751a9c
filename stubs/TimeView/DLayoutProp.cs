// Stand-in for the engine's COM type library TimeView: DLayoutProp, the properties of a time display layout.
namespace TimeView
{
    public interface DLayoutProp
    {
        DPageProp PageProp { get; }

        DPaneProp PaneProp { get; }
    }
}
