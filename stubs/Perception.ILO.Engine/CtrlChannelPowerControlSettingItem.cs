// Stand-in for the engine's COM type library (Perception.ILO.Engine): the enumeration CtrlChannelPowerControlSettingItem with the members the program uses.
namespace Perception.ILO.Engine
{
    [System.Flags]
    public enum CtrlChannelPowerControlSettingItem
    {
        None = 0,
    }
}
