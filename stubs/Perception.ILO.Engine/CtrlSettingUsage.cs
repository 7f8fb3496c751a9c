// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine): whether a setting can be changed.
namespace Perception.ILO.Engine
{
    public enum CtrlSettingUsage
    {
        Writeable = 0,
        OptionalLocked = 1,
        Locked = 2,
        NotAvailable = 3,
    }
}
