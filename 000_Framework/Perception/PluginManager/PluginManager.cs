using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using Perception.PluginManager.Delegates;

namespace Perception.PluginManager
{
    /// <summary>
    /// Loads plug-in assemblies (those in a folder matching SearchPattern, and single files) and creates
    /// the plug-in types they hold: every public class implementing T with a parameterless constructor.
    /// An assembly is refused when AssemblyCheckNeeded answers false, or when PublicKeyCheckNeeded asks for
    /// a public key check and the assembly is not signed.
    /// </summary>
    public class PluginManager<T> : IDisposable where T : class
    {
        private readonly string m_Folder;
        private readonly List<Assembly> m_Assemblies = new List<Assembly>();

        public PluginManager(string folder)
        {
            m_Folder = folder;
            SearchPattern = "*.dll";
        }

        /// <summary>Plug-ins load into a separate AppDomain when true; this manager loads them into the current one.</summary>
        public bool UseAppDomain { get; set; }
        public string SearchPattern { get; set; }
        public BoolDelegate PublicKeyCheckNeeded { get; set; }
        public BoolDelegate AssemblyCheckNeeded { get; set; }

        /// <summary>Loads the assemblies of the folder that match SearchPattern.</summary>
        public void Start()
        {
            if (string.IsNullOrEmpty(m_Folder) || !Directory.Exists(m_Folder))
                return;
            foreach (string file in Directory.GetFiles(m_Folder, SearchPattern))
                LoadAssembly(file);
        }

        /// <summary>Loads one assembly file; false when it cannot be loaded or is refused.</summary>
        public bool LoadAssembly(string fileName)
        {
            Assembly assembly;
            try
            {
                assembly = Assembly.LoadFrom(fileName);
            }
            catch (Exception)
            {
                return false;
            }
            if (PublicKeyCheckNeeded != null && PublicKeyCheckNeeded(assembly))
            {
                byte[] key = assembly.GetName().GetPublicKey();
                if (key == null || key.Length == 0)
                    return false;
            }
            if (AssemblyCheckNeeded != null && !AssemblyCheckNeeded(assembly))
                return false;
            lock (m_Assemblies)
            {
                if (!m_Assemblies.Contains(assembly))
                    m_Assemblies.Add(assembly);
            }
            return true;
        }

        /// <summary>Creates one instance of every plug-in type of the loaded assemblies that the filter accepts.</summary>
        public ReadOnlyCollection<T> CreateAll(Func<Type, bool> filter)
        {
            List<T> created = new List<T>();
            Assembly[] assemblies;
            lock (m_Assemblies)
                assemblies = m_Assemblies.ToArray();
            foreach (Assembly assembly in assemblies)
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException ex)
                {
                    types = ex.Types.Where(t => t != null).ToArray();
                }
                foreach (Type type in types)
                {
                    if (!type.IsClass || type.IsAbstract || !type.IsPublic || !typeof(T).IsAssignableFrom(type))
                        continue;
                    if (type.GetConstructor(Type.EmptyTypes) == null)
                        continue;
                    if (filter != null && !filter(type))
                        continue;
                    created.Add((T)Activator.CreateInstance(type));
                }
            }
            return new ReadOnlyCollection<T>(created);
        }
    
        /// <summary>The full names of the plug-in types of the loaded assemblies: public classes implementing T with a parameterless constructor.</summary>
        public IEnumerable<string> Types
        {
            get { return PluginTypes().Select(t => t.FullName).ToList(); }
        }

        /// <summary>Creates the plug-in type of that full name; null when no loaded assembly holds it.</summary>
        public T Create(string typeName)
        {
            Type type = PluginTypes().FirstOrDefault(t => t.FullName == typeName);
            return type == null ? null : (T)Activator.CreateInstance(type);
        }

        private List<Type> PluginTypes()
        {
            var found = new List<Type>();
            Assembly[] assemblies;
            lock (m_Assemblies)
                assemblies = m_Assemblies.ToArray();
            foreach (Assembly assembly in assemblies)
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException ex)
                {
                    types = ex.Types.Where(t => t != null).ToArray();
                }
                found.AddRange(types.Where(type => type.IsClass && !type.IsAbstract && type.IsPublic && typeof(T).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null));
            }
            return found;
        }

        /// <summary>Forgets the loaded assemblies.</summary>
        public void Dispose()
        {
            lock (m_Assemblies)
                m_Assemblies.Clear();
        }
    }
}
