namespace Perception.Interfaces
{
    /// <summary>The eDrive setup sheet; its power wizard setup enables the eDrive preferences.</summary>
    public interface IeDriveSetupSheet : ISheet
    {
        object PowerWizardSetup { get; }
    }
}
