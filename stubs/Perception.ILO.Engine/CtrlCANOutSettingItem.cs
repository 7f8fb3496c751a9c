// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine): mask of CAN-out adapter settings.
using System;

namespace Perception.ILO.Engine
{
    [Flags]
    public enum CtrlCANOutSettingItem
    {
        CtrlCANOutSetting_None = 0,
        CtrlCANOutSetting_AutomaticIndexStart = 1
    }
}
