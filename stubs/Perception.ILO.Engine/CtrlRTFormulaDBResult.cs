// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine): result codes of the real-time formula database calls. Success has three names in the callers.

namespace Perception.ILO.Engine
{
    public enum CtrlRTFormulaDBResult
    {
        CtrlRTFormulaDBResult_Ok = 0,
        CRTFD_OK = 0,
        SUCCESS = 0,
        RTFDBSUCCESS = 0,
        eCtrlRTFormulaDB_Success = 0,
        ERROR = 1,
        CRTFD_INCONSISTENT_DATA = 2,
        CtrlRTFormulaDBResult_NotDeployed = 3,
        CtrlRTFormulaDBResult_UnknownFormula = 4,
        CtrlRTFormulaDBResult_UnknownNode = 5,
        CtrlRTFormulaDBResult_InvalidOperand = 44,
        dbrSuccess = CtrlRTFormulaDBResult_Ok,
    }
}
