using System;
using System.Collections.Generic;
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
            get { return s_instance ?? (s_instance = new ComponentManager()); }
        }

        public event EventHandler<GenericEventArgs<object>> ItemRemoved;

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
                    return _components.TryGetValue(name, out component) ? component : null;
                }
            }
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
            ItemRemoved?.Invoke(this, new GenericEventArgs<object>(component));
        }

        /// <summary>The name with the lowest number after the prefix that no component has.</summary>
        public string CreateUniqueName(string prefix)
        {
            lock (_components)
            {
                for (int i = 1; ; i++)
                {
                    string name = prefix + i;
                    if (!_components.ContainsKey(name))
                        return name;
                }
            }
        }

        public void Dispose()
        {
            lock (_components)
                _components.Clear();
        }
    }
}
