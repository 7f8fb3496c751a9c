// Stand-in for the engine's COM type library (Perception.ILO.Engine): the enumeration CtrlChannelSignalConditionerMode with the members the program uses.
namespace Perception.ILO.Engine
{
    public enum CtrlChannelSignalConditionerMode
    {
        AC = 1,
        BRIDGE_SUPPLY = 2,
        CONTROLCHANNEL_SC_MODE_AC_BR = 3,
        CONTROLCHANNEL_SC_MODE_T = 4,
        Carrier = 5,
        DIFFERENTIAL_VOLTAGE_RTO = 6,
        IEPE = 7,
        MeasurementBridge = 8,
        MeasurementCharge = 9,
        Probe_DC = 10,
        SET_SWITCH = 11,
        VOLTAGE = 12,
        VoltageSource = 13,
        CSCM_Normal = 14,
        chsigSGBridge120 = 15,
        chsigTemperature_RT40Cb = 16,
    }
}
