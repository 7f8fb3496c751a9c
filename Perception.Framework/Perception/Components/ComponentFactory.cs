using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Perception.Components
{
    /// <summary>
    /// Finds the component class that serves a component interface (IDisplay, ISetpointMap, IPWMeter, ...) among the
    /// loaded assemblies, and creates it. A class in the interface's own
    /// assembly comes first; a class is created with its user name where it takes one.
    /// </summary>
    public static class ComponentFactory
    {
        private static readonly Dictionary<Type, Type> s_types = new Dictionary<Type, Type>();

        /// <summary>The component class for the interface, or null.</summary>
        public static Type GetComponentType(Type componentInterface)
        {
            lock (s_types)
            {
                Type type;
                if (s_types.TryGetValue(componentInterface, out type) && type != null)
                    return type;
                type = FindComponentType(componentInterface);
                s_types[componentInterface] = type;
                return type;
            }
        }

        private static Type FindComponentType(Type componentInterface)
        {
            // The component classes live in the loaded assemblies: the framework's and the sheet assemblies', loaded
            // with the sheets whose code asks for the components.
            var candidates = new List<Type>();
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly.IsDynamic)
                    continue;
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException ex)
                {
                    types = ex.Types;
                }
                foreach (Type type in types)
                {
                    try
                    {
                        if (type == null || type.IsAbstract || type.IsInterface || !typeof(Control).IsAssignableFrom(type))
                            continue;
                        if (!componentInterface.IsAssignableFrom(type))
                            continue;
                        if (type.GetConstructor(new[] { typeof(string) }) == null && type.GetConstructor(Type.EmptyTypes) == null)
                            continue;
                        candidates.Add(type);
                    }
                    catch (TypeLoadException)
                    {
                        // A class whose fields need a library this runtime lacks (e.g. WPF under Mono) is no component here.
                    }
                }
            }
            return candidates.FirstOrDefault(t => t.Assembly == componentInterface.Assembly) ?? candidates.FirstOrDefault();
        }

        /// <summary>A new component serving the interface, or null when no class serves it.</summary>
        public static Control Create(Type componentInterface, string userName)
        {
            Type type = GetComponentType(componentInterface);
            if (type == null)
                return null;
            if (type.GetConstructor(new[] { typeof(string) }) != null)
                return (Control)Activator.CreateInstance(type, userName);
            var component = (Control)Activator.CreateInstance(type);
            var sheetComponent = component as ISheetComponent;
            if (sheetComponent != null && string.IsNullOrEmpty(sheetComponent.UserName))
                sheetComponent.UserName = userName;
            return component;
        }
    }
}
