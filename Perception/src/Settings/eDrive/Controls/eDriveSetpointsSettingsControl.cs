namespace Perception.Settings.eDrive.Controls
{
    /// <summary>The editor of the eDrive page eDriveSetpointsSettings: the power wizard's page of the averaging and setpoint
    /// defaults. Apply stores its values as the power wizard's defaults.</summary>
    internal class eDriveSetpointsSettingsControl : Perception.PowerWizard.SetpointSettingsDefault
    {
        /// <summary>Shows the factory defaults; they are stored on Apply.</summary>
        internal void Default()
        {
            LoadFactoryDefault();
        }
    }
}
