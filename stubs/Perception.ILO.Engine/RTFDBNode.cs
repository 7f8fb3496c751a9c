// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine): a node of a formula as
// the stand-in mainframe keeps it, so the result of a deployment can be read back.
using System.Collections.Generic;

namespace Perception.ILO.Engine
{
    public class RTFDBNode
    {
        public int FormulaId { get; internal set; }
        public int NodeId { get; internal set; }
        public RTFDBNodeKind Kind { get; internal set; }
        public CtrlRTFormulaDBOperation Operation { get; internal set; }
        public List<int> Operands { get; internal set; } = new List<int>();
        public double Value { get; internal set; }
        public int RecorderIndex { get; internal set; }
        public int ChannelIndex { get; internal set; }
        public int BitIndex { get; internal set; }
        public int AliasedNodeId { get; internal set; }
    }
}
