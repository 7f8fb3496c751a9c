// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine): mask of field bus settings.
using System;

namespace Perception.ILO.Engine
{
    [Flags]
    public enum CtrlFieldBusSettingItem
    {
        CtrlFieldBusSettings_None = 0,
        CtrlFieldBusSettings_EtherCAT = 1
    }
}
