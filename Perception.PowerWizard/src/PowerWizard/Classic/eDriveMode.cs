namespace Perception.PowerWizard.Classic
{
    /// <summary>
    /// The layouts of the classic eDrive setup: which stages (mains/battery, inverter, machine,
    /// load) are measured and by how many recorders.
    /// </summary>
    public enum eDriveMode
    {
        SingleBoard_Mains,
        SingleBoard_eMachine,
        DriveLine_2Recorders,
        DriveLine_3Recorders,
        MotorGenerator_3Recorders,
        MotorGenerator_4Recorders,
        DriveLine_DualInverter_3Recorders,
        DriveLine_DualInverter_4Recorders,
        DriveLine_DualInverter_CommonPower_3Recorders,
    }
}
