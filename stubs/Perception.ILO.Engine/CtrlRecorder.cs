// Stands in for the engine type library's CtrlRecorder: a recorder (acquisition card) of a mainframe.
namespace Perception.ILO.Engine
{
    public interface CtrlRecorder : Interfaces.ICtrlChannelGroup
    {
        /// <summary>The recorder's channels.</summary>
        System.Collections.Generic.IList<CtrlChannel> Channels { get; }
    }
}
