/*
 * Hooks the current AppDomain so every assembly, whether already loaded or loaded later, has its
 * InitializeOnLoad attributes read, and the static constructor of each named type is forced to
 * run. A reference the runtime cannot find is resolved by searching the executing assembly's
 * folder and all its subfolders for a matching .dll. Construction both subscribes and scans the
 * already loaded set. SetSqlitePath appends the assembly folder and its native runtime subfolder
 * to the process PATH.
 */
using Perception.Core.Attributes;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace Perception.Helpers
{
    class AssemblyHelper
    {
        internal AssemblyHelper()
        {
            AppDomain domain = AppDomain.CurrentDomain;

            // Handlers are attached before the scan below, so an assembly loaded in between may be
            // initialised twice; that is harmless because a static constructor runs at most once.
            domain.AssemblyResolve += OnResolveEAssembly;           // Used to resolve need for missing references
            domain.AssemblyLoad += AssemblyInitializer;

            // Catches assemblies loaded before this constructor ran, which the AssemblyLoad event
            // will never report.
            Assembly[] Assemblies = System.AppDomain.CurrentDomain.GetAssemblies();
            foreach (Assembly asm in Assemblies)
            {
                AssemblyInitializer(asm);
            }
        }

        private static void SetSqlitePath()
        {
            var path = System.Environment.GetEnvironmentVariable("PATH", EnvironmentVariableTarget.Process);

            string ExecutingLocation = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);

            // Only the process-level variable changes, so native DLLs searched via PATH are then
            // also found beside the executable or under runtimes\win-x64\native.
            path = path + ";" + ExecutingLocation + ";" + Path.Combine(ExecutingLocation, @"runtimes\win-x64\native");

            System.Environment.SetEnvironmentVariable("PATH", path);
        }

        private void AssemblyInitializer(object sender, AssemblyLoadEventArgs args)
        {
            AssemblyInitializer(args.LoadedAssembly);
        }

        private void AssemblyInitializer(Assembly assembly)
        {
            // Reflection-only assemblies cannot execute code, so no constructors are triggered for
            // them.
            if (assembly.ReflectionOnly) { return; }

            try
            {
                object[] Attr = assembly.GetCustomAttributes(typeof(InitializeOnLoadAttribute), false);

                foreach (InitializeOnLoadAttribute initOnLoad in Attr)
                {
                    System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(initOnLoad.Type.TypeHandle);
                }
            }
            catch (Exception e)
            {
                // Failures are traced and swallowed so one bad attribute does not disturb loading
                // of the assembly or the rest of the scan.
                Trace.WriteLine(e.StackTrace);
            }
        }

        /// <summary>
        /// Assembly Resolver
        /// </summary>
        /// <remarks>
        /// If not found in the local folder,  search sub-folders
        /// </remarks>
        private Assembly OnResolveEAssembly(object sender, ResolveEventArgs args)
        {
            Assembly assemblyRequest = null;
            Assembly assemblyRequestor = null;

            assemblyRequestor = Assembly.GetExecutingAssembly();

            string AssemblyToResolveFolder = Path.GetDirectoryName(assemblyRequestor.Location);     // Get the folder where executing assembly resided.

            int nLastCommaIdx = args.Name.IndexOf(",");

            if (nLastCommaIdx > 0)
            {
                string assemblyFileName = "";

                string subAssembly = args.Name.Substring(0, nLastCommaIdx) + ".dll";

                // Searches the whole tree below the executing assembly's folder. If several files
                // match, the first returned by GetFiles is loaded, and that order is not
                // specified. When nothing matches, null lets the runtime raise its usual load
                // failure.
                var files = System.IO.Directory.GetFiles(AssemblyToResolveFolder, subAssembly, System.IO.SearchOption.AllDirectories);     //Search recursively the folder from the bottom

                if (files.Length > 0)
                {
                    assemblyFileName = files[0];
                    assemblyRequest = Assembly.LoadFrom(assemblyFileName);
                }
            }
            else
            {
                assemblyRequest = null;
            }

            return assemblyRequest;
        }
    }
}
