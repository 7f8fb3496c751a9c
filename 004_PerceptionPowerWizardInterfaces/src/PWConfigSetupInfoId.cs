namespace Perception.PowerWizard.Interfaces
{
    public enum PWConfigSetupInfoId
    {
        Empty = 0,
        Collective,
        MechanicalA,
        MechanicalB,
        DC,
        SinglePhase,
        Efficiency,

        /// <summary>
        /// Phase entries start at 1000 so they never collide with the sequential ids above, which
        /// run from 0 to 6.
        /// </summary>
        Phase1 = 1000,
        Phase2 = 1001,
        Phase3 = 1002
    }
}
