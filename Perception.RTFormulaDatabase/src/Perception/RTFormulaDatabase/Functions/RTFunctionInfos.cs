/*
 * Builds the process-wide catalogue of real-time formula functions and keeps it keyed by
 * lower-cased function name. A plugin manager instantiates IRTFunctionInfo types from loaded
 * assemblies, and every load pass wraps each new instance in an RTFunctionInfo that records its
 * assembly, whether that assembly is on the standard whitelist, and whether its license option is
 * granted. Licensed and unlicensed functions go into separate dictionaries. Name clashes are
 * settled in favour of standard functions, and the losing type is remembered so later passes skip
 * it. Only licensed functions are visible through the indexer and enumeration.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Collections.ObjectModel;

using Perception.Core;
using Perception.Win32;
using Perception.Common;
using Perception.FormulaDatabase.Functions;

using Perception.PluginManager;
using Perception.PluginManager.Delegates;

namespace Perception.RTFormulaDatabase.Functions
{
    public sealed class RTFunctionInfos : IEnumerable<IRTFunctionInfo>
    {
        /// <summary>
        /// Assigned only after Load completes inside the lock, so other threads never see a
        /// half-filled catalogue.
        /// </summary>
        private static RTFunctionInfos g_Singleton = null;
        private static readonly object g_lock = new object();

        private string m_strFolder = null;
        private Dictionary<string, RTFunctionInfo> m_FunctionInfos = null;
        /// <summary>
        /// Functions whose license option is not granted; they are kept so their types count as
        /// already inspected and so name clashes among them can be reported, but lookups never
        /// return them.
        /// </summary>
        private Dictionary<string, RTFunctionInfo> m_UnlicensedFunctionInfos = null;
        private PluginManager<IRTFunctionInfo> m_PluginManager = null;

        /// <summary>
        /// Types dropped after a name conflict, fed into GetInspectedFunctionTypes so later load
        /// passes neither recreate them nor warn about them again.
        /// </summary>
        private List<Type> m_RefusedTypes = new List<Type>();

        private static void GetAssemblyInformation(Type type, out string assemblyName, out string assemblyFile)
        {
            Assembly assembly = type.Assembly;
            AssemblyName name = assembly.GetName();
            assemblyName = name.Name;
            assemblyFile = assembly.Location;
        }

        /// <summary>
        /// Case-insensitive lookup that only sees licensed functions; a null or empty name, or a
        /// name held only by an unlicensed function, yields null.
        /// </summary>
        public IRTFunctionInfo this[string FunctionName]
        {
            get
            {
                if ((m_FunctionInfos == null) || String.IsNullOrEmpty(FunctionName))
                {
                    return null;
                }

                string key = GetKey(FunctionName);
                if (m_FunctionInfos.ContainsKey(key))
                {
                    return m_FunctionInfos[key].Info;
                }

                return null;
            }
        }

        /// <summary>
        /// Wraps one function instance with the facts that decide where it is stored and which one
        /// wins a name clash.
        /// </summary>
        class RTFunctionInfo
        {
            /// <summary>
            /// Lower-cased assembly names whose functions count as standard; IsStandardAssembly
            /// lower-cases the candidate name before comparing, so case differences do not matter.
            /// </summary>
            static List<string> AssemblyWhiteList;

            static RTFunctionInfo()
            {
                AssemblyWhiteList = new List<string>();
                AssemblyWhiteList.Add("Perception.RTFormulaDatabase".ToLowerInvariant());
            }

            string m_AssemblyName;
            string m_AssemblyFile;

            private bool IsStandardAssembly(Type type)
            {
                Assembly assembly = Assembly.GetAssembly(type);
                if (assembly != null)
                {
                    AssemblyName assemblyName = assembly.GetName();
                    return AssemblyWhiteList.Contains(assemblyName.Name.ToLowerInvariant());
                }
                return false;
            }

            public RTFunctionInfo(IRTFunctionInfo fInfo)
            {
                System.Type type = fInfo.GetType();
                RTFunctionInfos.GetAssemblyInformation(type, out m_AssemblyName, out m_AssemblyFile);

                IsStandardFunction = IsStandardAssembly(type);
                Info = fInfo;

                IsLicensed = IsFunctionLicensed(type);
            }

            /// <summary>
            /// A type with no FunctionLicenseAttribute is treated as licensed; otherwise only the
            /// first attribute's RequiredOption is checked against the security key.
            /// </summary>
            private bool IsFunctionLicensed(Type type)
            {
                object[] customAttributes = type.GetCustomAttributes(typeof(FunctionLicenseAttribute), false);

                if (customAttributes == null)
                {
                    return true;
                }

                if (customAttributes.Length == 0)
                {
                    return true;
                }

                FunctionLicenseAttribute attribute = customAttributes[0] as FunctionLicenseAttribute;
                if (attribute == null)
                {
                    return true;
                }

                return SecurityKeyHelper.Instance.OptionAllowed((int)attribute.RequiredOption);
            }

            public bool IsStandardFunction
            {
                get;
                private set;
            }

            public IRTFunctionInfo Info
            {
                get;
                private set;
            }

            public bool IsLicensed
            {
                get;
                private set;
            }

            public string AssemblyName
            {
                get { return m_AssemblyName; }
            }

            public string AssemblyFile
            {
                get { return m_AssemblyFile; }
            }
        }


       

        /// <summary>
        /// Double-checked locking: the unlocked null test skips the lock once the catalogue exists,
        /// and the second test inside the lock stops two threads from both building it.
        /// </summary>
        public static RTFunctionInfos Instance
        {
            get
            {
                if (g_Singleton == null)
                {
                    lock (g_lock)
                    {
                        if (g_Singleton == null)
                        {
                            RTFunctionInfos instance = new RTFunctionInfos();
                            instance.Load();
                            g_Singleton = instance;
                        }
                    }
                }

                return g_Singleton;
            }
        }

        private RTFunctionInfos()
        {
            // Plugins are searched in a Functions folder next to this assembly.
            m_strFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            m_strFolder = Path.Combine(m_strFolder, "Functions");

            m_FunctionInfos = new Dictionary<string, RTFunctionInfo>();
            m_UnlicensedFunctionInfos = new Dictionary<string, RTFunctionInfo>();

            InitPluginManager();
        }

        private void InitPluginManager()
        {
            if (m_PluginManager != null)
                return;

            m_PluginManager = new PluginManager<IRTFunctionInfo>(m_strFolder);
            m_PluginManager.UseAppDomain = false;
            // KeyCheck and AssemblyCheck are handed to the plugin manager as callbacks; KeyCheck
            // answers false for every input.
            m_PluginManager.PublicKeyCheckNeeded = new BoolDelegate(KeyCheck);
            m_PluginManager.AssemblyCheckNeeded = new BoolDelegate(AssemblyCheck);
        }

        /// <summary>
        /// Same license rule as RTFunctionInfo.IsFunctionLicensed, but read from attributes on the
        /// whole assembly; data that is not an Assembly, or an assembly without the attribute,
        /// passes.
        /// </summary>
        private bool AssemblyCheck(object Data)
        {
            
            Assembly assembly = Data as Assembly;
            if (assembly == null)
            {
                return true;
            }

            object[] customAttributes = assembly.GetCustomAttributes(typeof(FunctionLicenseAttribute), false);
            if (customAttributes == null)
            {
                return true;
            }

            if (customAttributes.Length == 0)
            {
                return true;
            }

            FunctionLicenseAttribute attribute = customAttributes[0] as FunctionLicenseAttribute;
            if (attribute == null)
            {
                return true;
            }

            return SecurityKeyHelper.Instance.OptionAllowed((int)attribute.RequiredOption);
        }

        bool KeyCheck(object Data)
        {
            return false;
        }

        /// <summary>
        /// Each call loads one assembly and then runs a full CreateFunctionInfos pass, which only
        /// instantiates types not yet seen.
        /// </summary>
        public void Add(string Filename)
        {
            if (m_PluginManager == null)
                return;

            m_PluginManager.LoadAssembly(Filename);
            CreateFunctionInfos();
        }

        /// <summary>
        /// Looks up by name, so it reports the standard flag of whichever function currently owns
        /// that name, which can be a different instance than f.
        /// </summary>
        public bool IsStandardPerceptionFunction(IRTFunctionInfo f)
        {
            if (f != null)
            {
                string key = GetKey(f);
                if (m_FunctionInfos.ContainsKey(key))
                {
                    return m_FunctionInfos[key].IsStandardFunction;
                }
            }
            return false;
        }

        /// <summary>
        /// Order matters: the initial pattern pass runs first, then this assembly is added before
        /// RWT_RTFunctions.dll, so a clash between two non-standard functions keeps the one loaded
        /// earlier.
        /// </summary>
        private void Load()
        {
            if (m_PluginManager == null)
                return;

            Load("*.invalidextension");

            Add(Assembly.GetExecutingAssembly().Location);
            string rtDllPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            rtDllPath = Path.Combine(rtDllPath, "RWT_RTFunctions.dll");
            if(File.Exists(rtDllPath))
                Add(rtDllPath);
            
        }

        private void Load(string Extension)
        {
            if (m_PluginManager == null)
                return;

            m_PluginManager.SearchPattern = Extension;
            m_PluginManager.Start();
            CreateFunctionInfos();
        }

        /// <summary>
        /// Lower-casing makes names that differ only in case, such as "Mean" and "mean", share one
        /// key and therefore clash.
        /// </summary>
        private static string GetKey(string functionName)
        {
            return functionName.ToLower();
        }

        private static string GetKey(IRTFunctionInfo fInfo)
        {
            return GetKey(fInfo.Name);
        }

        private int Count()
        {
            if (m_FunctionInfos == null)
                return 0;
            return m_FunctionInfos.Count;
        }

        /// <summary>
        /// Each new instance goes to the unlicensed or licensed dictionary according to its license
        /// check, and AddToCollection settles any name clash inside that dictionary.
        /// </summary>
        private void CreateFunctionInfos()
        {
            if (m_FunctionInfos == null)
            {
                m_FunctionInfos = new Dictionary<string, RTFunctionInfo>();
            }

            ReadOnlyCollection<IRTFunctionInfo> lstFunctionInfos = CreateMissingFunctionInfos();
            foreach (IRTFunctionInfo fInfo in lstFunctionInfos)
            {
                string key = GetKey(fInfo);
                RTFunctionInfo newInfo = new RTFunctionInfo(fInfo);

                if (!newInfo.IsLicensed)
                {
                    AddToCollection(m_UnlicensedFunctionInfos, key, newInfo);
                }
                else
                {
                   AddToCollection(m_FunctionInfos, key, newInfo);
                }
            }
        }

        /// <summary>
        /// Example: a non-standard "mean" is stored, then a standard "Mean" arrives; it takes the
        /// key and the old one is refused. If the standard one was first, or both have the same
        /// standard flag, the newcomer is refused and the first one stays.
        /// </summary>
        private  void AddToCollection(Dictionary<string, RTFunctionInfo> collection, string key, RTFunctionInfo newInfo)
        {
            if (!collection.ContainsKey(key))
            {
                collection.Add(key, newInfo);
                return;
            }
            else
            {
                // If the function new in conflict with an already loaded function, decide wich one we should use.
                // Standard functions always replaces functions from other assemblies which are loaded AFTER the standard functions.
                if (newInfo.IsStandardFunction && !collection[key].IsStandardFunction)
                {
                    // Standard function is on the way. The currently loaded function must be replaced by the new function
                    // and its assembly must be unloaded.
                    RTFunctionInfo oldInfo = collection[key];
                    collection.Remove(key);
                    collection.Add(key, newInfo);

                    // Unload old function...
                    OnFunctionRemoved(oldInfo);
                }
                else
                {
                    // The currently loaded function is a standard function already or the new function is NOT a standard function.
                    // Consequently we must drop the new function.
                    OnFunctionNotLoaded(newInfo);
                }

            }
        }

        /// <summary>
        /// The filter excludes types already held in either dictionary or refused, so repeated
        /// passes create instances only for newly loaded types.
        /// </summary>
        private ReadOnlyCollection<IRTFunctionInfo> CreateMissingFunctionInfos()
        {
            if (m_PluginManager == null)
                return new ReadOnlyCollection<IRTFunctionInfo>(new List<IRTFunctionInfo>());

            List<Type> lstCurrentTypes = GetInspectedFunctionTypes();
            return m_PluginManager.CreateAll((type) => !lstCurrentTypes.Contains(type));
        }

        private List<Type> GetInspectedFunctionTypes()
        {
            List<Type> lstCurrentTypes = new List<Type>();
            foreach (RTFunctionInfo fInfo in m_FunctionInfos.Values)
            {
                lstCurrentTypes.Add(fInfo.Info.GetType());
            }

            foreach (RTFunctionInfo info in m_UnlicensedFunctionInfos.Values)
            {
                lstCurrentTypes.Add(info.Info.GetType());
            }

            lstCurrentTypes.AddRange(m_RefusedTypes);
            return lstCurrentTypes;
        }

        /// <summary>
        /// Marks the type as refused and shows a warning message box; the title comes from
        /// resources while the detail text is built here with the supplied extra information
        /// appended.
        /// </summary>
        private void FunctionRefused(RTFunctionInfo info, string additionalInfo)
        {
            m_RefusedTypes.Add(info.Info.GetType());

            string strMessage = string.Format(Perception.RTFormulaDatabase.Properties.Resources.IDS_FUNCTIONS_DUPLICATED_NAME,
                                              info.Info.Name,
                                              info.Info.Category,
                                              Environment.NewLine);

            string strDetail = string.Format("Function '{0}' from category '{1}' is not loaded due to a duplicate name conflict.{2}{2}Please contact Support for assistance.",
                                              info.Info.Name,
                                              info.Info.Category,
                                              Environment.NewLine);
                                                    
            strDetail += string.Format("{0}Additional Information: {1}",Environment.NewLine, additionalInfo);

            NotificationManager.NotifyUser(NotificationType.MESSAGE_BOX, NotifyType.WARNING, Perception.RTFormulaDatabase.Properties.Resources.IDS_CAT_FUNCTIONS, strDetail, strMessage);  
        }

        private void OnFunctionRemoved(RTFunctionInfo info)
        {
            string detail = string.Format("removed function '{0}', defined in {1}, in favor of standard function", info.Info.Name , info.AssemblyFile);
            FunctionRefused(info, detail);  
        }

        /// <summary>
        /// The existing entry is looked up in the same dictionary the newcomer was headed for,
        /// chosen by its license flag, so the message names the assembly that kept the name.
        /// </summary>
        private void OnFunctionNotLoaded(RTFunctionInfo info)
        {
            string key = GetKey(info.Info);
            string assemblyError;
            if(!info.IsLicensed)
            {
                assemblyError = m_UnlicensedFunctionInfos[key].AssemblyFile;
            }
            else
            {
                assemblyError = m_FunctionInfos[key].AssemblyFile;
            }

            string detail = string.Format("function '{0}', defined in {1}, function with this name already loaded from {2}", info.Info.Name, info.AssemblyFile, assemblyError);
            FunctionRefused(info, detail);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Yields only the licensed functions, in the dictionary's enumeration order.
        /// </summary>
        public IEnumerator<IRTFunctionInfo> GetEnumerator()
        {
            foreach (KeyValuePair<string, RTFunctionInfo> info in m_FunctionInfos)
            {
                yield return info.Value.Info;
            }
        }
    }
}
