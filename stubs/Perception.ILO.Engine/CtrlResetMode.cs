// Stand-in for the engine's COM type library (Perception.ILO.Engine): the enumeration CtrlResetMode with the members the program uses.
namespace Perception.ILO.Engine
{
    public enum CtrlResetMode
    {
        CompareTrigger = 1,
        None = 0,
        RM_AutoCal = 2,
        RM_NoReset = 3,
        eDevMode_Reset_Index = 4,
        eDevMode_Reset_Pressed = 5,
        CtrlResetToZero = 7,
    }
}
