using System.Collections.Generic;
using Hbm.Api.Common.Entities.Channels;
using Hbm.Api.Common.Entities.Connectors;
using Hbm.Api.QuantumX.Channels;
using Perception.CommonApi.APIWrapper.Helpers;
using Perception.CommonApi.APIWrapper.Interfaces;
using Perception.CommonApi.APIWrapper.QuantumX;
using Perception.Win32.Helpers;

namespace Perception.CommonApi.APIWrapper
{
    /// <summary>
    /// Adapts one API connector; each channel is wrapped by its kind (QuantumX analog input, CAN
    /// input, other), once.
    /// </summary>
    internal class WConnector : IConnector
    {
        private ICommonApiFacade m_facade;
        private Hbm.Api.Common.Entities.Device m_device;
        private Connector m_connector;
        private List<IChannel> m_channels;

        public WConnector(ICommonApiFacade facade, Hbm.Api.Common.Entities.Device device, Connector connector)
        {
            m_facade = facade;
            m_device = device;
            m_connector = connector;
        }

        /// <summary>
        /// The field read is done under the API lock, as every vendor access is.
        /// </summary>
        internal Connector apiConnector { get { using (APILockingHelper.Lock) { return m_connector; } } }

        public List<IChannel> Channels
        {
            get
            {
                using (APILockingHelper.Lock)
                {
                    if (m_channels == null)
                    {
                        m_channels = new List<IChannel>();
                        foreach (Channel channel in m_connector.Channels)
                        {
                            // The first matching test wins, so the analog-in check takes
                            // precedence over the CAN check, and any other kind becomes a plain
                            // WChannel.
                            if (channel is QuantumXAnalogInChannel)
                                m_channels.Add(new WAnalogInChannel(m_facade, m_device, channel));
                            else if (channel is CanInChannel)
                                m_channels.Add(new WCanChannel(m_facade, m_device, channel));
                            else
                                m_channels.Add(new WChannel(m_facade, m_device, channel));
                        }
                        // Logged only when the list is built, not on each later read.
                        Logger.LogAPICall("GET: Connector.Channels.Count = ", m_channels.Count);
                    }
                    // The cached list is returned, so channels the vendor connector gains later
                    // are not seen.
                    return m_channels;
                }
            }
        }
    }
}
