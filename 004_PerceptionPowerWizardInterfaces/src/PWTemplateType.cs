namespace Perception.PowerWizard.Interfaces
{
    /// <summary>
    /// No explicit values, so each member's number is its position; inserting or reordering members
    /// shifts every later value, including Empty at 10.
    /// </summary>
    public enum PWTemplateType
    {
        Basic_Mains,
        Basic_eMachine,
        ThreePhase_DriveLine,
        ThreePhase_DriveLine_AnalogTorque,
        ThreePhase_DriveLine_SinglePhasePower_AnalogTorque,
        MotorGenerator_DriveLine,
        MotorGenerator_DriveLine_SinglePhasePower,
        SixPhase_DualPower_DualInverter,
        SixPhase_DualSinglePhasePower_DualInverter,
        SixPhase_SinglePower_DualInverter,
        Empty,
        eAxle_DC_Powered_Single,
        eAxle_DC_Powered_Dual_SinglePower,
        eAxle_DC_Powered_Dual_DualPower,
        eAxle_DC_Powered_DriveLine,
        eAxle_Inverter_Powered_Single,
        eAxle_Inverter_Powered_Dual,
        eGrid_Mains_Load,
        eGrid_Mains_Transformer_Load,
        eGrid_DC_Inverter_Mains,
        eGrid_ThreePhase_Mains_Load,
        eGrid_ThreePhase_Mains_Transformer_Load,
        eGrid_ThreePhase_Mains_Inverter_Load,
        eGrid_ThreePhase_Generator_Load,
        eGrid_ThreePhase_Generator_Transformer_Load
    }
}
