/*
 * Narrows the capabilities the engine reports for timer/counter channels that were registered
 * here. The constructor registers the instance as a capabilities updater on the engine's
 * timer/counter channel collection, and Dispose removes that registration. Between the two,
 * RegisterChannel and UnregisterChannel keep the list of channels to restrict. When the engine
 * asks for an update, a registered sender's capability goes through
 * RestrictionHelper.RestictCapability unless UnblockAllSettings is set. One lock guards the list
 * for registration and updates alike.
 */
using System;
using System.Collections.Generic;
using ILOEngine = Perception.ILO.Engine;

namespace Perception.PowerWizard.GHS.AcquisitionSystem
{
    /// <summary>
    /// Limits the capabilities of registered timer/counter channels in the same way as the analog
    /// restrictor, through a global updater registration.
    /// </summary>
    internal class TimerCounterChannelCapabilityRestrictor : Perception.ILO.ICapabilitiesUpdater<ILOEngine.CtrlTCCapabilities>, IDisposable
    {
        private readonly object _lock = new object();
        private readonly List<ILOEngine.CtrlTimerCounterChannel> _registeredChannels = new List<ILOEngine.CtrlTimerCounterChannel>();
        private bool _disposed;

        public TimerCounterChannelCapabilityRestrictor()
        {
            ILOEngine.CtrlTimerCounterChannels.RegisterCapabilitiesUpdater(this);
        }

        internal void RegisterChannel(ILOEngine.CtrlTimerCounterChannel channel)
        {
            lock (_lock)
            {
                // A channel registered twice is kept once, so a single UnregisterChannel removes
                // it.
                if (!_registeredChannels.Contains(channel))
                {
                    _registeredChannels.Add(channel);
                }
            }
        }

        internal void UnregisterChannel(ILOEngine.CtrlTimerCounterChannel channel)
        {
            lock (_lock)
            {
                _registeredChannels.Remove(channel);
            }
        }

        void Perception.ILO.ICapabilitiesUpdater<ILOEngine.CtrlTCCapabilities>.Update(ILOEngine.CtrlTCCapabilities SettingItem, object sender, ref ILOEngine.Capabilities args)
        {
            // A sender that is not a timer/counter channel keeps its capability, and so does every
            // sender while settings are unblocked; args is left as given.
            if (!(sender is ILOEngine.CtrlTimerCounterChannel channel) || Helpers.RestrictionHelper.UnblockAllSettings)
            {
                return;
            }

            lock (_lock)
            {
                if (_registeredChannels.Contains(channel))
                {
                    // Only a writeable setting changes (to OptionalLocked); RestictCapability
                    // returns any other value unchanged.
                    args = Helpers.RestrictionHelper.RestictCapability(args);
                }
            }
        }

        public void Dispose()
        {
            // A second Dispose returns early, so the updater is not unregistered twice.
            if (_disposed)
            {
                return;
            }

            ILOEngine.CtrlTimerCounterChannels.UnregisterCapabilitiesUpdater(this);
            _disposed = true;
        }
    }
}
