namespace Perception.Settings.eDrive.Controls
{
    /// <summary>The editor of the eDrive page eDriveMeanStdDevSettings: the power wizard's page of the mean and standard
    /// deviation defaults. Apply stores its values as the power wizard's defaults.</summary>
    internal class eDriveMeanStdDevSettingsControl : Perception.PowerWizard.MeanStdDevSettingsDefault
    {
        /// <summary>Shows the factory defaults; they are stored on Apply.</summary>
        internal void Default()
        {
            LoadFactoryDefault();
        }
    }
}
