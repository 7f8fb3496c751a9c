// Stand-in for the engine's COM type library (Perception.ILO.Engine): the enumeration CtrlChannelSignalCoupling with the members the program uses.
namespace Perception.ILO.Engine
{
    public enum CtrlChannelSignalCoupling
    {
        AC = 0,
        COUPLE_RANGE = 1,
        CtrlChannelSignalAC = 0,
        CtrlChannelSignalDC = 2,
        DC = 2,
        OnlyDCCoupling = 3,
        UNIVERSAL = 4,
        eDevSignalCoupling_AC = 0,
        eDevSignalCoupling_DC = 2,
        SignalCoupling_Frequency_SensorSignal = 10,
        SignalCoupling_Frequency_SingleEdgeSensorSignal = 11,
        SignalCoupling_Frequency_SongleSensorSignal = 12,
    }
}
