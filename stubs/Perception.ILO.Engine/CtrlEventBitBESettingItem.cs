// Stand-in for the engine's COM type library (Perception.ILO.Engine): the enumeration CtrlEventBitBESettingItem with the members the program uses.
namespace Perception.ILO.Engine
{
    [System.Flags]
    public enum CtrlEventBitBESettingItem
    {
        beSettingEnableStorage = 1,
        beSettingName = 2,
        beSettingPrimaryColor = 4,
    }
}
