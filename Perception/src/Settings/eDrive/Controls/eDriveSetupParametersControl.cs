namespace Perception.Settings.eDrive.Controls
{
    /// <summary>The editor of the eDrive page eDriveSetupParameters: the power wizard's page of the setup parameter defaults.
    /// Apply stores its values as the power wizard's defaults.</summary>
    internal class eDriveSetupParametersControl : Perception.PowerWizard.SetupParametersDefault
    {
        /// <summary>Shows the factory defaults; they are stored on Apply.</summary>
        internal void Default()
        {
            LoadFactoryDefault();
        }
    }
}
