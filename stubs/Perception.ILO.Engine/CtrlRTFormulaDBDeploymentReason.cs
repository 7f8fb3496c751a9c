// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine): why the mainframe reports a finished deployment.

namespace Perception.ILO.Engine
{
    public enum CtrlRTFormulaDBDeploymentReason
    {
        CtrlRTFormulaDBDeploymentReason_Formulas = 0,
        CtrlRTFormulaDBDeploymentReason_System = 1,
        dbrAddFormula = CtrlRTFormulaDBDeploymentReason_Formulas,
    }
}
