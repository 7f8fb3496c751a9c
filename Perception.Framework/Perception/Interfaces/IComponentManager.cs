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
        /// <summary>A sheet component (display, table, meter, ...) left the workbench.</summary>
        event EventHandler<GenericEventArgs<Perception.Components.ISheetComponent>> ItemRemoved;

        /// <summary>The name with the lowest number after the prefix that no component has.</summary>
        string CreateUniqueName(string prefix);

        /// <summary>The prefix and postfix joined by a space, numbered from 2 while a component has that name.</summary>
        string CreateUniqueName(string prefix, string postfix);

        /// <summary>The component of that name, or null.</summary>
        object this[string name] { get; }
    }
}
