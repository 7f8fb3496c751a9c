// Stand-in for the engine's COM type library TimeView: DPaneProp, the properties of a time display pane.
namespace TimeView
{
    public interface DPaneProp
    {
        uint GridColor { get; set; }

        int GridWidth { get; }

        int GridHeight { get; set; }

        bool GridShow { get; set; }

        GridModeType GridMode { get; set; }
    }
}
