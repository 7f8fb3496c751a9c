// Stand-in for the engine's COM type library TimeView: DPaneProp, the properties of a time display pane.
namespace TimeView
{
    public interface DPaneProp
    {
        uint GridColor { get; }

        int GridWidth { get; }

        int GridHeight { get; }

        bool GridShow { get; set; }

        GridModeType GridMode { get; set; }
    }
}
