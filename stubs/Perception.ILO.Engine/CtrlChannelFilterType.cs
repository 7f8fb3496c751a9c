// Stand-in for the engine's COM type library (Perception.ILO.Engine): the enumeration CtrlChannelFilterType with the members the program uses.
namespace Perception.ILO.Engine
{
    public enum CtrlChannelFilterType
    {
        CCFT_AntiAlias = 1,
        CCFT_Bessel = 2,
        CCFT_Butterworth = 3,
        CCFT_Chebyshev = 4,
        CCFT_Custom = 5,
        CCFT_Linear = 6,
    }
}
