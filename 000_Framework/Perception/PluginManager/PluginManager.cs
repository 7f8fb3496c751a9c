using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Reflection;

namespace Perception.PluginManager
{
    /// <summary>
    /// Finds plug-ins of type T: the public classes implementing T in the assemblies (*.dll) of a folder.
    /// Plug-ins that need a key check are refused when the check says so.
    /// </summary>
    public class PluginManager<T> : IDisposable where T : class
    {
        private readonly string _folder;
        private readonly List<Type> _types = new List<Type>();

        public PluginManager(string folder)
        {
            _folder = folder;
        }

        /// <summary>Whether plug-ins load into an AppDomain of their own; they load into the program's here.</summary>
        public bool UseAppDomain { get; set; }

        /// <summary>Asked with the plug-in's type; true means the plug-in is refused.</summary>
        public Delegates.BoolDelegate PublicKeyCheckNeeded { get; set; }

        public IList<Type> PluginTypes { get { return _types; } }

        /// <summary>Loads the folder's assemblies and collects the plug-in classes.</summary>
        public void Start()
        {
            _types.Clear();
            if (!Directory.Exists(_folder))
                return;
            foreach (string file in Directory.GetFiles(_folder, "*.dll"))
            {
                Type[] types;
                try
                {
                    types = Assembly.LoadFrom(file).GetTypes();
                }
                catch (BadImageFormatException)
                {
                    continue;
                }
                catch (FileLoadException)
                {
                    continue;
                }
                catch (ReflectionTypeLoadException ex)
                {
                    types = ex.Types;
                }
                foreach (Type type in types)
                {
                    if (type == null || !type.IsPublic || type.IsAbstract || !typeof(T).IsAssignableFrom(type) || type.GetConstructor(Type.EmptyTypes) == null)
                        continue;
                    if (PublicKeyCheckNeeded != null && PublicKeyCheckNeeded(type) && !HasPublicKey(type.Assembly))
                        continue;
                    _types.Add(type);
                }
            }
        }

        private static bool HasPublicKey(Assembly assembly)
        {
            byte[] key = assembly.GetName().GetPublicKey();
            return key != null && key.Length > 0;
        }

        /// <summary>The full names of the plug-in classes found.</summary>
        public IEnumerable<string> Types
        {
            get
            {
                foreach (Type type in _types)
                    yield return type.FullName;
            }
        }

        /// <summary>A new instance of the plug-in class of that full name; null when none was found.</summary>
        public T Create(string typeName)
        {
            Type type = _types.Find(t => t.FullName == typeName);
            return type == null ? null : (T)Activator.CreateInstance(type);
        }

        public void Dispose()
        {
            _types.Clear();
        }

        /// <summary>One instance of every plug-in class found.</summary>
        public ReadOnlyCollection<T> CreateAll()
        {
            var plugins = new List<T>();
            foreach (Type type in _types)
                plugins.Add((T)Activator.CreateInstance(type));
            return new ReadOnlyCollection<T>(plugins);
        }
    }
}
