namespace Perception.Interfaces
{
    /// <summary>The eDrive setup sheet; its power wizard setup enables the eDrive preferences.</summary>
    public interface IeDriveSetupSheet : ISheet
    {
        object PowerWizardSetup { get; }

        /// <summary>The user rights the sheet works under; its setup panel follows them.</summary>
        RestrictionsType Restrictions { get; }

        void FireOnRebuildDynamicMenuRequested();
        void FireOnToolItemsUpdated();

        /// <summary>Lets the user choose the setup template and rebuilds the setup panel for it.</summary>
        void PerformApplicationModeSelection();
    }
}
