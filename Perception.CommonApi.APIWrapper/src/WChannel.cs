using System.Collections.Generic;
using Hbm.Api.Common.Entities.Channels;
using Hbm.Api.Common.Entities.Signals;
using Hbm.Api.Common.Enums;
using Perception.CommonApi.APIWrapper.Helpers;
using Perception.CommonApi.APIWrapper.Interfaces;
using Perception.Win32.Helpers;

namespace Perception.CommonApi.APIWrapper
{
    /// <summary>
    /// Adapts one API channel to IChannel; its signals are wrapped once, in the channel's order.
    /// </summary>
    internal class WChannel : IChannel
    {
        protected ICommonApiFacade _facade;
        protected Hbm.Api.Common.Entities.Device _device;
        protected Channel _channel;
        /// <summary>
        /// Null until Signals is first read; after that it is kept for the channel's lifetime.
        /// </summary>
        private List<ISignal> m_signals;

        public WChannel(ICommonApiFacade facade, Hbm.Api.Common.Entities.Device device, Channel channel)
        {
            _facade = facade;
            _device = device;
            _channel = channel;
        }

        /// <summary>
        /// Even this plain field read takes the API lock, like every other access to vendor objects
        /// here.
        /// </summary>
        internal Channel apiChannel { get { using (APILockingHelper.Lock) { return _channel; } } }

        public string Name
        {
            get
            {
                using (APILockingHelper.Lock)
                {
                    string retVal = _channel.Name;
                    Logger.LogAPICall("GET: Channel.Name = ", retVal);
                    return retVal;
                }
            }
        }

        public virtual bool Enabled
        {
            get
            {
                using (APILockingHelper.Lock)
                {
                    bool retVal = _channel.Enabled;
                    Logger.LogAPICall("GET: Channel.Enabled = ", retVal);
                    return retVal;
                }
            }
        }

        public bool IsActivated
        {
            get
            {
                using (APILockingHelper.Lock)
                {
                    bool retVal = _channel.IsActivated;
                    Logger.LogAPICall("GET: Channel.IsActivated = ", retVal);
                    return retVal;
                }
            }
        }

        /// <summary>
        /// True when the channel's first signal is sampled at a fixed rate.
        /// </summary>
        public bool IsSynchronous
        {
            get
            {
                using (APILockingHelper.Lock)
                {
                    // Count is checked first, so a channel without signals reports false instead
                    // of throwing on index 0; later signals are not consulted.
                    bool retVal = _channel.Signals.Count > 0 && _channel.Signals[0].SynchronousMode == SynchronousMode.Synchronous;
                    Logger.LogAPICall("GET: Signal.SynchronousMode = ", retVal);
                    return retVal;
                }
            }
        }

        public List<ISignal> Signals
        {
            get
            {
                using (APILockingHelper.Lock)
                {
                    if (m_signals == null)
                    {
                        m_signals = new List<ISignal>();
                        // Every signal is wrapped as a plain WSignal, whatever its kind; signals
                        // the vendor channel gains later are not picked up.
                        foreach (Signal signal in _channel.Signals)
                        {
                            m_signals.Add(new WSignal(_facade, _device, signal));
                        }
                        Logger.LogAPICall("GET: Channel.Signals.Count = ", m_signals.Count);
                    }
                    // Every caller gets the same list instance, so a change made by one caller is
                    // seen by all.
                    return m_signals;
                }
            }
        }
    }
}
