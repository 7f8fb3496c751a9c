// Stands in for the engine type library's ICtrlChannelGroup: a group of channels (a recorder).
namespace Perception.ILO.Engine.Interfaces
{
    public interface ICtrlChannelGroup
    {
        /// <summary>The place of the group's recorder in its mainframe.</summary>
        int RecorderIndex { get; }

        string RecorderName { get; }
    }
}
