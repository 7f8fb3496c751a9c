using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Reflection;

namespace Perception.PluginManager
{
    /// <summary>
    /// Finds plug-ins of type T: the public classes implementing T in the assemblies of a folder (those
    /// matching SearchPattern, *.dll unless set) and in assembly files loaded one by one.
    /// Plug-ins that need a key check are refused when the check says so; an assembly is refused when
    /// AssemblyCheckNeeded answers false.
    /// </summary>
    public class PluginManager<T> : IDisposable where T : class
    {
        private readonly string _folder;
        private readonly List<Type> _types = new List<Type>();

        public PluginManager(string folder)
        {
            _folder = folder;
            SearchPattern = "*.dll";
        }

        /// <summary>Whether plug-ins load into an AppDomain of their own; they load into the program's here.</summary>
        public bool UseAppDomain { get; set; }

        /// <summary>The file pattern of the folder's plug-in assemblies.</summary>
        public string SearchPattern { get; set; }

        /// <summary>Asked with the plug-in's type; true means the plug-in needs a public key (a signed assembly).</summary>
        public Delegates.BoolDelegate PublicKeyCheckNeeded { get; set; }

        /// <summary>Asked with a plug-in assembly; false means the assembly is refused.</summary>
        public Delegates.BoolDelegate AssemblyCheckNeeded { get; set; }

        public IList<Type> PluginTypes { get { return _types; } }

        /// <summary>Loads the folder's assemblies and collects the plug-in classes.</summary>
        public void Start()
        {
            _types.Clear();
            if (!Directory.Exists(_folder))
                return;
            foreach (string file in Directory.GetFiles(_folder, SearchPattern))
                LoadAssembly(file);
        }

        /// <summary>Loads one assembly file and collects its plug-in classes; false when it cannot be loaded or is refused.</summary>
        public bool LoadAssembly(string file)
        {
            Assembly assembly;
            Type[] types;
            try
            {
                assembly = Assembly.LoadFrom(file);
                types = assembly.GetTypes();
            }
            catch (BadImageFormatException)
            {
                return false;
            }
            catch (FileLoadException)
            {
                return false;
            }
            catch (FileNotFoundException)
            {
                return false;
            }
            catch (ReflectionTypeLoadException ex)
            {
                assembly = null;
                types = ex.Types;
            }
            if (assembly != null && AssemblyCheckNeeded != null && !AssemblyCheckNeeded(assembly))
                return false;
            foreach (Type type in types)
            {
                if (type == null || !type.IsPublic || type.IsAbstract || !typeof(T).IsAssignableFrom(type) || type.GetConstructor(Type.EmptyTypes) == null)
                    continue;
                if (PublicKeyCheckNeeded != null && PublicKeyCheckNeeded(type) && !HasPublicKey(type.Assembly))
                    continue;
                if (!_types.Contains(type))
                    _types.Add(type);
            }
            return true;
        }

        private static bool HasPublicKey(Assembly assembly)
        {
            byte[] key = assembly.GetName().GetPublicKey();
            return key != null && key.Length > 0;
        }

        /// <summary>One instance of every plug-in class found.</summary>
        public ReadOnlyCollection<T> CreateAll()
        {
            return CreateAll(null);
        }

        /// <summary>One instance of every plug-in class found that the filter accepts.</summary>
        public ReadOnlyCollection<T> CreateAll(Func<Type, bool> filter)
        {
            var plugins = new List<T>();
            foreach (Type type in _types)
            {
                if (filter == null || filter(type))
                    plugins.Add((T)Activator.CreateInstance(type));
            }
            return new ReadOnlyCollection<T>(plugins);
        }
    
        /// <summary>The full names of the plug-in classes found.</summary>
        public IEnumerable<string> Types
        {
            get { return _types.ConvertAll(t => t.FullName); }
        }

        /// <summary>An instance of the plug-in class of that full name; null when none was found.</summary>
        public T Create(string typeName)
        {
            Type type = _types.Find(t => t.FullName == typeName);
            return type == null ? null : (T)Activator.CreateInstance(type);
        }

        /// <summary>Forgets the plug-in classes found.</summary>
        public void Dispose()
        {
            _types.Clear();
        }
    }
}
