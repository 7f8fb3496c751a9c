// Stand-in for the engine's COM type library (Perception.ILO.Engine): the capability hooks registered for one kind of
// engine item, and the capabilities of an item's setting: what a test gave the item for it (else writeable), as the
// registered hooks narrow it.
using System.Collections.Generic;

namespace Perception.ILO.Engine
{
    public class CapabilitiesUpdaters<T>
    {
        private readonly List<ICapabilitiesUpdater<T>> _updaters = new List<ICapabilitiesUpdater<T>>();

        public void Register(ICapabilitiesUpdater<T> updater)
        {
            lock (_updaters)
                if (updater != null && !_updaters.Contains(updater))
                    _updaters.Add(updater);
        }

        public void Unregister(ICapabilitiesUpdater<T> updater)
        {
            lock (_updaters)
                _updaters.Remove(updater);
        }

        public Capabilities Get(IDictionary<T, Capabilities> own, T item, object sender)
        {
            Capabilities caps;
            if (own == null || !own.TryGetValue(item, out caps))
                caps = new Capabilities(CtrlSettingUsage.Writeable);
            List<ICapabilitiesUpdater<T>> updaters;
            lock (_updaters)
                updaters = new List<ICapabilitiesUpdater<T>>(_updaters);
            foreach (ICapabilitiesUpdater<T> updater in updaters)
                updater.Update(item, sender, ref caps);
            return caps;
        }
    }
}
