// Stand-in for the engine's user levels (COM type library Perception.ILO.Engine).
namespace Perception.ILO.Engine
{
    public enum CtrlAcquisitionSystemUserMode
    {
        CtrlAcquisitionSystemUserModeOperator = 0,
        CtrlAcquisitionSystemUserModeKiosk = 1,
    }
}
