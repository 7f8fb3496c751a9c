using System.Collections.Generic;
using Perception.ILO.Engine;

namespace Perception.EngineCommon
{
    /// <summary>What a mainframe connection did: the mainframes connected and the ones that failed, with why.</summary>
    public class ConnectionInfo
    {
        public List<CtrlMainFrame> Connected { get; } = new List<CtrlMainFrame>();

        public Dictionary<string, string> Failed { get; } = new Dictionary<string, string>();
    }
}
