using System.Collections.Generic;
using System.Linq;
using Perception.Controls.Search;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard
{
    /// <summary>
    /// The transducer search of several channels that share one transducer (the combined row of
    /// a configuration page): it offers the first channel's transducers, and the one picked
    /// becomes the transducer of every channel.
    /// </summary>
    internal class PowerWizardChannelsSearchControlProvider : ISearchControlInfoProvider
    {
        readonly IReadOnlyList<IPWChannel> _channels;
        readonly PowerWizardChannelSearchControlProvider _firstChannelProvider;

        internal PowerWizardChannelsSearchControlProvider(IReadOnlyList<IPWChannel> channels, PWChannelType channelType)
        {
            _channels = channels ?? new List<IPWChannel>();
            _firstChannelProvider = new PowerWizardChannelSearchControlProvider(_channels.FirstOrDefault(c => c != null), channelType);
        }

        public List<ISearchControlResultObject> GetObjects(string query) => _firstChannelProvider.GetObjects(query);

        public ISearchControlResultObject SelectedObject
        {
            set
            {
                if (value?.UniqueName == null)
                {
                    return;
                }
                foreach (IPWChannel channel in _channels.Where(c => c != null))
                {
                    PowerWizardChannelSearchControlProvider.SetSensor(channel, value.UniqueName);
                }
            }
        }

        public ISearchControlResultObject SelectedListObject
        {
            set { SelectedObject = value; }
        }
    }
}
