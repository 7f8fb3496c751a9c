/*
 * Lazily created singleton that discovers recording-loader plugins in the FileLoaders folder
 * beside the executable. Each loader found is registered with the recording manager's file
 * loaders. Creation queues discovery on a thread-pool thread, so Instance returns before any
 * loader exists, and AddPreferences finds nothing until that work finishes. Discovery errors go to
 * the native assert handler.
 */
using Perception.Common;
using Perception.ILO.Engine;
using Perception.PluginManager;
using RecordingInterface;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Threading;
using Win32 = Perception.Win32;

namespace Perception.Managers
{
    internal class RecordingLoaderManager
    {

        private PluginManager<IRecordingLoader> m_LoaderManager;
        private static RecordingLoaderManager m_Instance;
        private static ReadOnlyCollection<IRecordingLoader> m_Loaders;

        private const string s_LoadersFolder = "FileLoaders";

        public static RecordingLoaderManager Instance
        {
            get
            {
                // The first access creates the instance and so starts discovery.
                Init();
                return m_Instance;
            }
        }

        private RecordingLoaderManager()
        {
            // Discovery runs in the background so construction does not block while plugins are
            // scanned and loaded.
            ThreadPool.QueueUserWorkItem(new WaitCallback(InitManager), this);
        }

        private static void InitManager(object stateObject)
        {
            RecordingLoaderManager RlmManager = stateObject as RecordingLoaderManager;
            // A state object of another type is ignored.
            if (RlmManager == null) { return; }

            RlmManager.InitManager();
        }

        private void InitManager()
        {
            try
            {
                string strManagerFolder = Path.Combine(Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath), s_LoadersFolder);

                m_LoaderManager = new PluginManager<IRecordingLoader>(strManagerFolder);
                m_LoaderManager.UseAppDomain = false;
                // KeyCheck answers true when SecurityKeyHelper does not allow the full-version
                // option.
                m_LoaderManager.PublicKeyCheckNeeded = new Perception.PluginManager.Delegates.BoolDelegate(KeyCheck);

                m_LoaderManager.Start();

                // The static list is assigned on the worker thread; until then it stays null.
                m_Loaders = m_LoaderManager.CreateAll();

                // A null or empty result leaves the recording manager without plugin loaders.
                if (m_Loaders == null) { return; }
                if (m_Loaders.Count == 0) { return; }

                var ma = GlobalManager.Instance.RecordingManager.FileLoaders;
                foreach (IRecordingLoader loader in m_Loaders)
                {
                    ma.RegisterLoader(loader);
                }
            }
            catch (Exception ex)
            {
                // Any failure ends discovery; loaders registered before the failure stay
                // registered.
                Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
            }
        }

        private bool KeyCheck(object Data)
        {
            return !SecurityKeyHelper.Instance.OptionAllowed(Perception.IndicationSystem.PerceptionOption.opFullVersion);
        }

        ///<summary>
        ///<para>ensures that the object is initialised</para>
        ///</summary>
        internal static void Init()
        {
            if (m_Instance == null) { m_Instance = new RecordingLoaderManager(); }
        }

        ///<summary>
        ///<para>add preferences for all loaders to the preferences control</para>
        ///</summary>
        internal static void AddPreferences(List<ISettings> lstSettings)
        {
            // Returns with nothing added if discovery has not finished or found no loaders.
            if (m_Loaders == null) { return; }
            if (m_Loaders.Count <= 0) { return; }

            foreach (IRecordingLoader UpLoader in m_Loaders)
            {
                // Only loaders that also implement ISettings contribute a preferences entry.
                ISettings LoaderSetting = UpLoader as ISettings;
                if (LoaderSetting != null) { lstSettings.Add(LoaderSetting); }
            }
        }
    }
}
