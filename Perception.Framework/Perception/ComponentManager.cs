/*
 * Holds the workbench's components in one process-wide registry keyed by name, where names match
 * regardless of case, so "Display1" and "display1" are one entry. Components are filed under the
 * user name their display or sheet-component interface reports. Every access to the map takes a
 * lock on the dictionary. Removing an entry also clears the active display when it was that entry,
 * and tells ItemRemoved listeners about sheet components, both after the lock is released. Unique
 * names are found by probing the same map.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Perception.Common;
using Perception.Interfaces;

namespace Perception
{
    /// <summary>Keeps the named components (displays, ...) of the workbench.</summary>
    public class ComponentManager : IComponentManager, IDisposable
    {
        private static ComponentManager s_instance;
        private readonly Dictionary<string, object> _components = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public static ComponentManager Instance
        {
            // Created on first read; later reads return that same instance.
            get { return s_instance ?? (s_instance = new ComponentManager()); }
        }

        public event EventHandler<GenericEventArgs<Components.ISheetComponent>> ItemRemoved;
        public event EventHandler<GenericEventArgs<IDisplay>> ActiveDisplayChanged;

        private IDisplay _activeDisplay;

        /// <summary>The display the user worked in last; setting another one tells the listeners.</summary>
        public IDisplay ActiveDisplay
        {
            get { return _activeDisplay; }
            set
            {
                // Setting the same display again raises no event, so listeners only hear real
                // changes.
                if (ReferenceEquals(_activeDisplay, value))
                    return;
                _activeDisplay = value;
                ActiveDisplayChanged?.Invoke(this, new GenericEventArgs<IDisplay>(value));
            }
        }

        public int Count
        {
            get { lock (_components) return _components.Count; }
        }

        public object this[string name]
        {
            get
            {
                lock (_components)
                {
                    object component;
                    // An unknown name gives null instead of throwing, which Remove(object) and the
                    // postfix naming rely on.
                    return _components.TryGetValue(name, out component) ? component : null;
                }
            }
        }

        public ReadOnlyCollection<T> GetAllOfType<T>()
        {
            lock (_components)
                return new ReadOnlyCollection<T>(_components.Values.OfType<T>().ToList());
        }

        /// <summary>Adds a display or sheet component under its user name.</summary>
        public void Add(object component)
        {
            string name = UserNameOf(component);
            // Objects that are neither a display nor a sheet component, or that have no user name,
            // are not added.
            if (!string.IsNullOrEmpty(name))
                Add(name, component);
        }

        /// <summary>Removes the component if it is the one held under its user name.</summary>
        public void Remove(object component)
        {
            string name = UserNameOf(component);
            // The reference check keeps a stale object from removing a newer component filed under
            // the same name.
            if (!string.IsNullOrEmpty(name) && ReferenceEquals(this[name], component))
                Remove(name);
        }

        private static string UserNameOf(object component)
        {
            var display = component as IDisplay;
            if (display != null)
                return display.UserName;
            var sheetComponent = component as Components.ISheetComponent;
            return sheetComponent == null ? null : sheetComponent.UserName;
        }

        public void Add(string name, object component)
        {
            lock (_components)
                _components[name] = component;
        }

        public void Remove(string name)
        {
            object component;
            lock (_components)
            {
                if (!_components.TryGetValue(name, out component))
                    return;
                _components.Remove(name);
            }
            // Runs after the lock is released; clearing through the setter makes
            // ActiveDisplayChanged fire with null.
            if (ReferenceEquals(component, _activeDisplay))
                ActiveDisplay = null;
            var sheetComponent = component as Components.ISheetComponent;
            // Only sheet components raise ItemRemoved; a plain display does not.
            if (sheetComponent != null)
                ItemRemoved?.Invoke(this, new GenericEventArgs<Components.ISheetComponent>(sheetComponent));
        }

        /// <summary>The name with the lowest number after the prefix that no component has.</summary>
        public string CreateUniqueName(string prefix)
        {
            lock (_components)
            {
                // Counts from 1: with Display1 and Display2 taken, the prefix Display gives
                // Display3, and display1 also counts as taken.
                for (int i = 1; ; i++)
                {
                    string name = prefix + i;
                    if (!_components.ContainsKey(name))
                        return name;
                }
            }
        }

        public string CreateUniqueName(string prefix, string postfix)
        {
            // The format comes from SheetManager, which is given a test that treats a name as
            // taken when the indexer finds a component under it.
            return SheetManager.CreateUniqueName(prefix, postfix, name => this[name] != null);
        }

        public void Dispose()
        {
            // Empties the map without disposing the components or raising any event.
            lock (_components)
                _components.Clear();
        }
    }
}
