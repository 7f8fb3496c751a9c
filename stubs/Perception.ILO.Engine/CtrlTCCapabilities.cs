// Stand-in for the engine's COM type library (Perception.ILO.Engine): the enumeration CtrlTCCapabilities with the members the program uses.
namespace Perception.ILO.Engine
{
    public enum CtrlTCCapabilities
    {
        CONTROLTC_CAP_EXCITATION_VOLTAGE = 1,
        CONTROLTC_CAP_THERMO_TYPE = 2,
        CONTROLTC_CAP_TIMERCOUNTER_FREQUENCY = 3,
        CONTROLTC_CAP_TIMERCOUNTER_TIMEOUT = 4,
        ApplyNormalParametersCapabilities = 5,
        MeasuringTimeCapabilities = 6,
        SensorSettingsCapabilities = 7,
        SpanCapabilities = 8,
        TC_CapInputSignalInversion = 9,
        TC_CapSensorName = 10,
        TC_CapSpanValueEnable = 11,
    }
}
