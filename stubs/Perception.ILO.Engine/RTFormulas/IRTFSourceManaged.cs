// Stand-in for the acquisition engine's COM type library: one source a real-time formula can read
// (a recorder channel, or the result of another formula).
namespace Perception.Interfaces.RTFormulas
{
    public interface IRTFSourceManaged
    {
        string Name { get; }
        RTFSourceType Type { get; }
        /// <summary>1-based recorder of a channel.</summary>
        int RecorderIndex { get; }
        /// <summary>A channel: 1-based channel in the low 16 bits, 1-based bit in the high 16 bits. A formula: its node id.</summary>
        int ChannelIndex { get; }
        uint PrimaryColor { get; }
        event PrimaryColorChangedDelegate PrimaryColorChanged;
    }
}
