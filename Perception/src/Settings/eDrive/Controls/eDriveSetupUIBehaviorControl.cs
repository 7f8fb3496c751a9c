namespace Perception.Settings.eDrive.Controls
{
    /// <summary>The editor of the eDrive page eDriveSetupUIBehavior: the power wizard's page of the meter and display defaults.
    /// Apply stores its values as the power wizard's defaults.</summary>
    internal class eDriveSetupUIBehaviorControl : Perception.PowerWizard.SetupUIBehaviorDefault
    {
        /// <summary>Shows the factory defaults; they are stored on Apply.</summary>
        internal void Default()
        {
            LoadFactoryDefault();
        }
    }
}
