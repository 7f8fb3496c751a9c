// Stand-in for the engine's COM type library (Perception.ILO.Engine): the enumeration CtrlCANChannel_CommonSetting with the members the program uses.
namespace Perception.ILO.Engine
{
    [System.Flags]
    public enum CtrlCANChannel_CommonSetting
    {
        cde_cm_Name = 1,
        cde_cm_StorageEnabled = 2,
    }
}
