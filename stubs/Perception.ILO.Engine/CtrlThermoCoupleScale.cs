// Stand-in for the engine's COM type library (Perception.ILO.Engine): the enumeration CtrlThermoCoupleScale with the members the program uses.
namespace Perception.ILO.Engine
{
    public enum CtrlThermoCoupleScale
    {
        CONTROLTHERMOCOUPLE_SCALE_C = 0,
        CONTROLTHERMOCOUPLE_SCALE_F = 1,
        CONTROLTHERMOCOUPLE_SCALE_K = 2,
        CTC_Keln = 3,
        CTC_degC = 0,
        CTC_degF = 1,
        Celsius = 4,
        Fahrenheit = 5,
        Kelvin = 6,
    }
}
