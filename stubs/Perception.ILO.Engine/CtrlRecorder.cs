// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine): CtrlRecorder, a
// recorder of a group with its channels.
using System.Collections.Generic;

namespace Perception.ILO.Engine
{
    public class CtrlRecorder
    {
        public List<CtrlChannel> Channels { get; } = new List<CtrlChannel>();
    }
}
