using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Perception.PluginManager;

namespace Perception.FormulaDatabase.Functions
{
    /// <summary>
    /// The registry of formula functions: every IFunctionInfo of the plug-in assemblies in the "Functions"
    /// folder beside this assembly, looked up by name regardless of case. A function (or assembly) marked
    /// with FunctionLicenseAttribute is left out unless the security key allows its option; of two
    /// functions with one name the first found is kept.
    /// </summary>
    public sealed class FunctionInfos : IEnumerable<IFunctionInfo>
    {
        private static FunctionInfos g_Instance;
        private static readonly object g_Lock = new object();

        private readonly Dictionary<string, IFunctionInfo> m_Functions = new Dictionary<string, IFunctionInfo>(StringComparer.OrdinalIgnoreCase);

        private FunctionInfos()
        {
            // CodeBase is where the assembly was loaded from, also when it runs from a shadow copy.
            string folder = Path.Combine(Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath), "Functions");
            PluginManager<IFunctionInfo> pluginManager = new PluginManager<IFunctionInfo>(folder);
            pluginManager.SearchPattern = "*.dll";
            pluginManager.AssemblyCheckNeeded = data => IsLicensed(data as ICustomAttributeProvider);
            pluginManager.Start();
            foreach (IFunctionInfo info in pluginManager.CreateAll(type => IsLicensed(type)))
            {
                if (m_Functions.ContainsKey(info.Name))
                {
                    Trace.WriteLine(string.Format("Function '{0}' from {1} not loaded: a function with this name is already loaded", info.Name, info.GetType().Assembly.Location));
                    continue;
                }
                m_Functions.Add(info.Name, info);
            }
        }

        public static FunctionInfos Instance
        {
            get
            {
                lock (g_Lock)
                {
                    if (g_Instance == null)
                        g_Instance = new FunctionInfos();
                    return g_Instance;
                }
            }
        }

        /// <summary>The function of that name (any case), or null.</summary>
        public IFunctionInfo this[string name]
        {
            get
            {
                IFunctionInfo info;
                return !string.IsNullOrEmpty(name) && m_Functions.TryGetValue(name, out info) ? info : null;
            }
        }

        private static bool IsLicensed(ICustomAttributeProvider provider)
        {
            if (provider == null)
                return true;
            object[] attributes = provider.GetCustomAttributes(typeof(FunctionLicenseAttribute), false);
            if (attributes.Length == 0)
                return true;
            return SecurityKeyHelper.Instance.OptionAllowed((int)((FunctionLicenseAttribute)attributes[0]).RequiredOption);
        }

        public IEnumerator<IFunctionInfo> GetEnumerator()
        {
            return m_Functions.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
