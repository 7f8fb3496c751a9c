// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine): the trigger sources, as flags.
using System;

namespace Perception.ILO.Engine
{
    [Flags]
    public enum CtrlTriggerSourceMask
    {
        None = 0,
        CAN1inACK = 0x1,
        TriggerSourceExtern = 4,
    }
}
