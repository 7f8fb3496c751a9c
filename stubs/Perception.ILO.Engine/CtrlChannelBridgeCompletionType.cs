// Stand-in for the engine's COM type library (Perception.ILO.Engine): the enumeration CtrlChannelBridgeCompletionType with the members the program uses.
namespace Perception.ILO.Engine
{
    public enum CtrlChannelBridgeCompletionType
    {
        CBC_Full = 0,
        CBC_Half = 1,
        CBC_Quarter = 2,
        CONTROLCHANNEL_BR_COMPLETION_FULL = 0,
        CONTROLCHANNEL_BR_COMPLETION_HALF = 1,
        CONTROLCHANNEL_BR_COMPLETION_HALF1 = 3,
        CONTROLCHANNEL_BR_COMPLETION_QUARTER = 2,
        CtrlChannelBridgeCompletion2FS = 4,
        CtrlChannelBridgeCompletionDualHalfBridge = 5,
        CtrlChannelBridgeCompletionFullBridge6Wire = 6,
        CtrlChannelBridgeCompletionSCA = 7,
        CtrlChannelFullBridge = 8,
        CtrlChannelHalfBridge = 9,
        CtrlChannelQuarterBridge = 10,
        FULL_BRIDGE = 8,
        FULL_BRIDGE_INTERNAL = 11,
        Full = 0,
        HALF_BRIDGE = 9,
        Half = 1,
        QUARTER_BRIDGE = 10,
        Quarter = 2,
        Quarter350 = 12,
        QuarterKyowa = 13,
        Unknown = 14,
    }
}
