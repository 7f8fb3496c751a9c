/*
 * Restricts recorder capabilities for the engine after registering itself as a capabilities
 * updater. For each recorder in its list, every capability the engine passes is replaced with the
 * result of RestrictionHelper.RestictCapability; other recorders pass through unchanged. One lock
 * guards the list, because registration calls and engine callbacks may come from different
 * threads.
 */
using System;
using System.Collections.Generic;
using ILOEngine = Perception.ILO.Engine;

namespace Perception.PowerWizard.GHS.AcquisitionSystem
{
    /// <summary>
    /// Keeps the recorders of one mainframe that the Power Wizard uses (RecordersObserver registers a
    /// recorder when it comes into use) and limits the capabilities of their settings.
    /// </summary>
    internal class RecorderCapabilityRestrictor : Perception.ILO.ICapabilitiesUpdater<ILOEngine.CtrlRecorderCapabilities>, IDisposable
    {
        private readonly object _lock = new object();
        /// <summary>
        /// Duplicates are kept out by RegisterRecorder; lookups scan the list linearly.
        /// </summary>
        private readonly List<ILOEngine.CtrlRecorder> _registeredRecorders = new List<ILOEngine.CtrlRecorder>();
        private RecordersObserver _owner;
        private bool _disposed;

        public RecorderCapabilityRestrictor(RecordersObserver owner)
        {
            _owner = owner;
            ILOEngine.CtrlRecorder.RegisterCapabilitiesUpdater(this);
        }

        internal int RegisteredRecorderCount
        {
            get
            {
                lock (_lock)
                {
                    return _registeredRecorders.Count;
                }
            }
        }

        internal void RegisterRecorder(ILOEngine.CtrlRecorder recorder)
        {
            lock (_lock)
            {
                // Null and already registered recorders are ignored, so registering twice needs
                // only one unregister.
                if (recorder != null && !_registeredRecorders.Contains(recorder))
                {
                    _registeredRecorders.Add(recorder);
                }
            }
        }

        internal void UnregisterRecorder(ILOEngine.CtrlRecorder recorder)
        {
            lock (_lock)
            {
                // Removing a recorder that is not registered does nothing.
                _registeredRecorders.Remove(recorder);
            }
        }

        void Perception.ILO.ICapabilitiesUpdater<ILOEngine.CtrlRecorderCapabilities>.Update(ILOEngine.CtrlRecorderCapabilities SettingItem, object sender, ref ILOEngine.Capabilities args)
        {
            // Senders that are not recorders pass through, as does everything while the global
            // unblock flag is set.
            if (!(sender is ILOEngine.CtrlRecorder recorder) || Helpers.RestrictionHelper.UnblockAllSettings)
            {
                return;
            }

            lock (_lock)
            {
                // Unlike the group restrictor, this applies to every capability kind, and the
                // helper runs while the lock is held.
                if (_registeredRecorders.Contains(recorder))
                {
                    args = Helpers.RestrictionHelper.RestictCapability(args);
                }
            }
        }

        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }

            // After this the engine no longer calls Update; a second Dispose returns early.
            ILOEngine.CtrlRecorder.UnregisterCapabilitiesUpdater(this);
            _owner = null;
            _disposed = true;
        }
    }
}
