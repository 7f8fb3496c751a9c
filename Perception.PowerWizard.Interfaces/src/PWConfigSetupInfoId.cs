/*
 * Config setup identifiers: Empty is 0, six named kinds take 1 through 6, Power is 7, and
 * per-phase ids start at 1000. Every other name aliases one of these values, so comparisons see
 * the value and not the name; for example, NpTorque equals Efficiency (6).
 */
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
        /// Phase ids are consecutive, so phase n is Phase1 + n - 1; for example, phase 3 gives 1000
        /// + 2 = 1002.
        /// </summary>
        Phase1 = 1000,
        Phase2 = 1001,
        Phase3 = 1002,
        Configspecific_MainMeter = Collective,
        Uc_1_ac_orms__Ic_1_ac_orms__P1_w__S1_va = Collective, // totals
        PhiFund = Collective,
        Configspecific_SubMainMeter = Phase1, // one id per phase from here
        Uc_2_ac_orms__Ic_2_ac_orms__P2_w__S2_va = Phase1,
        Uc_3_ac_orms__Ic_3_ac_orms__P3_w__S3_va = Phase2,
        Uc_4_ac_orms__Ic_4_ac_orms__P4_w__S4_va = Phase3,
        ElectricalPowerMonophase = SinglePhase,
        Default_PowerFactorIndicator = SinglePhase,
        CycleFrequency_Formula_i = DC,
        SingleMechanicalMainMeter = MechanicalA,
        TorqueAndSpeed = MechanicalA,
        Speed_Torque_1 = MechanicalA,
        SpeedAndPower = MechanicalB,
        Speed_Torque_2 = MechanicalB,
        NpTorque = Efficiency,
        Power = 7,
    }
}
