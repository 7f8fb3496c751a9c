// Stand-in for the engine's COM type library (Perception.ILO.Engine): the enumeration CtrlFilterSettingItem with the members the program uses.
namespace Perception.ILO.Engine
{
    [System.Flags]
    public enum CtrlFilterSettingItem
    {
        FSI_Frequency = 1,
    }
}
