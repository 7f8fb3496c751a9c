/*
 * Restricts group capabilities for the engine after registering itself as a capabilities updater
 * in the constructor. The engine passes a capability to Update by reference, and Update may
 * replace it. For the sampling-speed list of a registered group, rates outside that group's
 * minimum–maximum pair are marked not enabled. The pairs are stored per group under one lock,
 * because registration calls and engine callbacks may come from different threads. Dispose
 * unregisters from the engine and forgets all groups.
 */
using System;
using System.Collections.Generic;
using ILOEngine = Perception.ILO.Engine;

namespace Perception.PowerWizard.GHS.AcquisitionSystem
{
    /// <summary>
    /// Limits the sample rates the two Power Wizard groups offer: of a registered group's available
    /// sampling speeds, the rates outside its registered range are reported as not enabled.
    /// </summary>
    internal class GroupCapabilityRestrictor : Perception.ILO.ICapabilitiesUpdater<ILOEngine.CtrlGroupCapabilities>, IDisposable
    {
        private readonly object _lock = new object();
        /// <summary>
        /// Keyed by group; Item1 is the lowest and Item2 the highest allowed rate, both inclusive.
        /// </summary>
        private readonly Dictionary<ILOEngine.CtrlGroup, Tuple<double, double>> _registeredGroups = new Dictionary<ILOEngine.CtrlGroup, Tuple<double, double>>();
        private bool _disposed;

        public GroupCapabilityRestrictor()
        {
            ILOEngine.CtrlGroup.RegisterCapabilitiesUpdater(this);
        }

        /// <summary>
        /// Registering an already known group simply replaces its range, exactly as UpdateGroup
        /// does.
        /// </summary>
        internal void RegisterGroup(ILOEngine.CtrlGroup group, double minSampleRate, double maxSampleRate)
        {
            UpdateGroup(group, minSampleRate, maxSampleRate);
        }

        internal void UpdateGroup(ILOEngine.CtrlGroup group, double minSampleRate, double maxSampleRate)
        {
            if (group == null)
            {
                return;
            }

            lock (_lock)
            {
                _registeredGroups[group] = Tuple.Create(minSampleRate, maxSampleRate);
            }
        }

        internal void UnregisterGroup(ILOEngine.CtrlGroup group)
        {
            if (group == null)
            {
                return;
            }

            lock (_lock)
            {
                _registeredGroups.Remove(group);
            }
        }

        void Perception.ILO.ICapabilitiesUpdater<ILOEngine.CtrlGroupCapabilities>.Update(ILOEngine.CtrlGroupCapabilities SettingItem, object sender, ref ILOEngine.Capabilities args)
        {
            // Other capabilities, senders that are not groups, and lists without items pass
            // through untouched, as does everything while the global unblock flag is set.
            if (SettingItem != ILOEngine.CtrlGroupCapabilities.ccAvailableSamplingSpeeds || !(sender is ILOEngine.CtrlGroup group)
                || args?.ValueListItems == null || Helpers.RestrictionHelper.UnblockAllSettings)
            {
                return;
            }

            Tuple<double, double> range;
            // Only the lookup is done under the lock; the range tuple is immutable, so it is safe
            // to use outside the lock.
            lock (_lock)
            {
                if (!_registeredGroups.TryGetValue(group, out range))
                {
                    return;
                }
            }

            Array items = args.ValueListItems;
            // The enabled flags are cloned so that the engine's original array is left unchanged.
            // The result reaches the engine as a new Capabilities assigned through ref.
            Array enabled = (Array)args.ValueListItemsEnabled.Clone();
            for (int i = items.GetLowerBound(0); i <= items.GetUpperBound(0); i++)
            {
                // For example, with range 1000 to 100000, a rate of 500 or 200000 is disabled
                // while 1000 stays as it was; non-double items and in-range rates keep their
                // existing flags.
                if (items.GetValue(i) is double rate && (rate < range.Item1 || rate > range.Item2))
                {
                    enabled.SetValue(ILOEngine.CtrlEntryEnabled.eentNotEnabled, i);
                }
            }

            args = new ILOEngine.Capabilities(args.SettingUsage, items, enabled);
        }

        public void Dispose()
        {
            // A second Dispose returns without unregistering again.
            if (_disposed)
            {
                return;
            }

            ILOEngine.CtrlGroup.UnregisterCapabilitiesUpdater(this);
            lock (_lock)
            {
                _registeredGroups.Clear();
            }
            _disposed = true;
        }
    }
}
