using System.Collections.Generic;
using System.Linq;
using Perception.Controls.Search;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard
{
    /// <summary>
    /// Transducer handling shared by the configuration pages.
    /// </summary>
    internal static class ElectricalConfigSetupProperties
    {
        /// <summary>
        /// Lets all <paramref name="channels"/> use one transducer, the first channel's, and shows
        /// it in <paramref name="combinedSearchControl"/>; false when there is no channel.
        /// </summary>
        internal static bool CombineTransducers(PWChannelType channelType, IReadOnlyList<IPWChannel> channels, SearchControl combinedSearchControl)
        {
            IPWChannel first = channels?.FirstOrDefault(c => c != null);
            if (first == null)
            {
                return false;
            }

            string sensor = first.Sensor;
            foreach (IPWChannel channel in channels.Where(c => c != null && c.Sensor != sensor))
            {
                PowerWizardChannelSearchControlProvider.SetSensor(channel, sensor);
            }

            if (combinedSearchControl != null)
            {
                combinedSearchControl.SearchControlInfoProvider = new PowerWizardChannelSearchControlProvider(first, channelType);
                combinedSearchControl.SetText(sensor);
            }
            return true;
        }
    }
}
