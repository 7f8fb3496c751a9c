namespace Perception.Settings.eDrive.Controls
{
    /// <summary>The editor of the eDrive page eDriveOptionalAnalysisSettings: the power wizard's page of the optional
    /// analysis defaults, with its own Apply and Default.</summary>
    internal class eDriveOptionalAnalysisSettingsControl : Perception.PowerWizard.OptionalAnalysisPreferencesSettings
    {
    }
}
