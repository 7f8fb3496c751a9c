// Stand-in for the engine's COM type library (Perception.ILO.Engine): the enumeration CtrlChannelSettingItem with the members the program uses.
namespace Perception.ILO.Engine
{
    [System.Flags]
    public enum CtrlChannelSettingItem
    {
        CSI_Enabled = 1,
        CSI_Mode = 2,
        CSI_Name = 4,
        CSI_PrimaryColor = 8,
        chselExcitationMode = 16,
        chselName = 32,
        chselSignalConditionerMode = 64,
        ctrlChannelSettingName = 128,
        ctrlChannelSettingSignalConditionerMode = 256,
    }
}
