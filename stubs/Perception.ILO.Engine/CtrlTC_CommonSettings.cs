// Stand-in for the engine's COM type library (Perception.ILO.Engine): the enumeration CtrlTC_CommonSettings with the members the program uses.
namespace Perception.ILO.Engine
{
    [System.Flags]
    public enum CtrlTC_CommonSettings
    {
        Enabled = 1,
        Name = 2,
        PrimaryColor = 4,
        TC_CommonSetting_ChannelName = 8,
        TC_CommonSetting_Enabled = 16,
        TC_CommonSetting_PrimaryColor = 32,
    }
}
