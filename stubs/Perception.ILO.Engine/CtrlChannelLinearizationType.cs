// Stand-in for the engine's COM type library (Perception.ILO.Engine): the enumeration CtrlChannelLinearizationType with the members the program uses.
namespace Perception.ILO.Engine
{
    public enum CtrlChannelLinearizationType
    {
        CLT_Off = 1,
        NoLinearization = 2,
        Sensitivity = 3,
    }
}
