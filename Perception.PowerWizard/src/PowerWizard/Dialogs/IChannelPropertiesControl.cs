using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Dialogs
{
    /// <summary>
    /// A page editing the properties of one channel of the setup.
    /// </summary>
    public interface IChannelPropertiesControl
    {
        IPWChannel Channel { get; }

        /// <summary>
        /// Shows the channel's current values again.
        /// </summary>
        void UpdateChannelProperties();
    }
}
