// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine): optional mainframe features.

namespace Perception.ILO.Engine
{
    public enum CtrlMainFrameFeature
    {
        CtrlMainFrameFeature_GENDAQ_API = 0,
        CtrlMainFrameFeature_XCPonEthernet = 1
    }
}
