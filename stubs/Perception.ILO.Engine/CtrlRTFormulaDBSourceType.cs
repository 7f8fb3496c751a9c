// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine): kinds of formula inputs (a recorder channel is a physical input, a formula result an aliased source).

namespace Perception.ILO.Engine
{
    public enum CtrlRTFormulaDBSourceType
    {
        INVALID = 0,
        RTFDBSOURCE_INVALID = 0,
        PHYSIOLOGICAL = 1,
        RTFDBSOURCE_RECORDER = 1,
        ALIASED_SOURCE = 2,
        RTFDBSOURCE_FUNCTION = 2,
        CONST = 3,
        CRTFD_SOURCE_CONSTANT = 3
    }
}
