// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine): status of one function parameter after deployment.

namespace Perception.ILO.Engine
{
    public enum CtrlRTFormulaDBParamStatus
    {
        RTFDBPARAM_OK = 0,
        RTFDBPARAM_ADJ_WARNING = 1
    }
}
