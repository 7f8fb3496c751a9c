using System;
using System.Collections.ObjectModel;
using Perception.Common;

namespace Perception.Interfaces
{
    /// <summary>Keeps the named components (displays, ...) of the workbench.</summary>
    public interface IComponentManager
    {
        int Count { get; }
        IDisplay ActiveDisplay { get; }
        ReadOnlyCollection<T> GetAllOfType<T>();
        /// <summary>Adds or removes a component under its user name.</summary>
        void Add(object component);
        void Remove(object component);
        event EventHandler<GenericEventArgs<IDisplay>> ActiveDisplayChanged;

        /// <summary>The component of that name, or null.</summary>
        object this[string name] { get; }
    }
}
