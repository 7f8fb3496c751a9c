/*
 * Models one recorder of a mainframe as the channels of one device connector. CreateChannels
 * builds one channel object per device channel through the subclass's CreateChannel. The
 * acquisition calls from DrvQXMainframe pass down to the channels in list order. GetData gathers
 * the channels' new blocks into one array, and the sampling-rate query goes to the subclass's
 * high-rate or low-rate capability.
 */
using System.Collections.Generic;
using System.Linq;
using Perception.CommonApi.APIWrapper.Interfaces;
using Perception.Driver.CommonAPI;
using PerceptionDriver;

namespace Perception.Driver.Base
{
    /// <summary>
    /// One recorder of a mainframe: the channels of one connector of the device.
    /// </summary>
    public abstract class DrvRecorder
    {
        /// <summary>
        /// Exposed through Channels, so the list can be changed from outside. Only entries that are
        /// DrvChannel take part in the data and acquisition calls.
        /// </summary>
        protected List<ChannelBase> m_Channels = new List<ChannelBase>();
        private readonly DrvQXMainframe m_Mainframe;
        private readonly int m_RecorderIndex;

        protected DrvRecorder(DrvQXMainframe mf, int recorderIndex)
        {
            m_Mainframe = mf;
            m_RecorderIndex = recorderIndex;
        }

        public int RecorderIndex
        {
            get { return m_RecorderIndex; }
        }

        /// <summary>
        /// Same value as RecorderIndex.
        /// </summary>
        public int Index
        {
            get { return m_RecorderIndex; }
        }

        public DrvQXMainframe CommonMainframe
        {
            get { return m_Mainframe; }
        }

        public List<ChannelBase> Channels
        {
            get { return m_Channels; }
        }

        /// <summary>
        /// The device channel at channelIndex of this recorder's connector.
        /// </summary>
        public IChannel GetChannel(int channelIndex)
        {
            // The recorder index doubles as the connector index on the device. An index outside
            // either list throws.
            return m_Mainframe.Device.Connectors[m_RecorderIndex].Channels[channelIndex];
        }

        internal void CreateChannels()
        {
            // Clearing first makes a repeated call rebuild the list rather than add to it.
            // Example: a connector with 4 channels gives entries for indexes 0 to 3.
            m_Channels.Clear();
            int count = m_Mainframe.Device.Connectors[m_RecorderIndex].Channels.Count;
            for (int i = 0; i < count; i++)
            {
                m_Channels.Add(CreateChannel(i));
            }
        }

        protected abstract DrvChannel CreateChannel(int Index);

        protected abstract void GetLowSamplingRateCapabilities(ref PlazaSettingUsage Usage, ref double dLower, ref double dUpper, ref double[] dValueList, ref PlazaEntryEnabled[] dValueUsageList);

        protected abstract void GetHighSamplingRateCapabilities(ref PlazaSettingUsage Usage, ref double dLower, ref double dUpper, ref double[] dValueList, ref PlazaEntryEnabled[] dValueUsageList);

        public void GetSamplingRateCapabilities(bool bHighRate, ref PlazaSettingUsage Usage, ref double dLower, ref double dUpper, ref double[] dValueList, ref PlazaEntryEnabled[] dValueUsageList)
        {
            if (bHighRate)
            {
                GetHighSamplingRateCapabilities(ref Usage, ref dLower, ref dUpper, ref dValueList, ref dValueUsageList);
            }
            else
            {
                GetLowSamplingRateCapabilities(ref Usage, ref dLower, ref dUpper, ref dValueList, ref dValueUsageList);
            }
        }

        /// <summary>
        /// The data blocks every channel received since the last call.
        /// </summary>
        public DataBlock[] GetData()
        {
            List<DataBlock> blocks = new List<DataBlock>();
            foreach (DrvChannel channel in m_Channels.OfType<DrvChannel>())
            {
                DataBlock[] channelBlocks = channel.GetData();
                // A channel with nothing new may return null, which adds nothing instead of
                // failing.
                if (channelBlocks != null)
                {
                    blocks.AddRange(channelBlocks);
                }
            }
            // Blocks are ordered by channel, then in the order each channel returned them. With no
            // data the array is empty.
            return blocks.ToArray();
        }

        internal void PrepareAcquisition()
        {
            foreach (DrvChannel channel in m_Channels.OfType<DrvChannel>())
            {
                channel.PrepareAcquisition();
            }
        }

        internal void StartAcquisitionTime()
        {
            foreach (DrvChannel channel in m_Channels.OfType<DrvChannel>())
            {
                channel.StartAcquisitionTime();
            }
        }

        internal void StopAcquisition()
        {
            foreach (DrvChannel channel in m_Channels.OfType<DrvChannel>())
            {
                channel.StopAcquisition();
                // Each channel is stopped and then has its acquisition time reset before the next
                // channel is handled.
                channel.ResetAcquisitionTime();
            }
        }
    }
}
