// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine): whether a setting can be changed.
namespace Perception.ILO.Engine
{
    public enum CtrlSettingUsage
    {
        Writeable = 0,
        OptionalLocked = 1,
        Locked = 2,
        NotAvailable = 3,
        AccessDenied = Locked,
        Available = Writeable,
        CSU_ReadWrite = Writeable,
        CSU_WriteOnly = Writeable,
        CtrlSettingUsageRead = Locked,
        CtrlSettingUsageReadWrite = Writeable,
        CtrlUserDefined = OptionalLocked,
        Enabled = Writeable,
        NotEnabled = NotAvailable,
        ReadOnly = Locked,
    }
}
