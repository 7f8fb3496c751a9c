/*
 * Bundles the context a custom key action runs with, and finds and creates custom key action
 * plugins. CustomKeyActionInfo holds an owner window, a display, a data source, a result data
 * source name and a time span. CustomKeyActionManager is a lazily created singleton. It loads
 * ICustomKeyAction plugins from a "CustomKeyActions" folder next to the executable and creates
 * each plugin type once to record its name and description. Later it creates fresh instances by
 * name. The plugin manager and the disposed flag are static, so Dispose tears down the shared
 * plugin manager, and the next Instance read calls Init again, which rebuilds it and rescans the
 * plugins.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Perception.Components;
using Perception.PluginManager;
using Perception.Interfaces;

namespace Perception.UserKeys
{
    public class CustomKeyActionInfo : BaseKeyActionInfo, ICustomKeyActionInfo
    {

        /// <summary>
        /// Stores every argument as given, with no checks; since the properties only have getters,
        /// the values stay fixed for the object's lifetime.
        /// </summary>
        public CustomKeyActionInfo(IWin32Window aOwner, Display aDisplay, RecordingInterface.IDataSrc iDataSource, string ResultDataSourceName, double dStartTime, double dEndTime)
        {
            m_Owner = aOwner;
            m_Display = aDisplay;
            m_iDataSource = iDataSource;
            m_strDatasourceName = ResultDataSourceName;
            m_dStartTime = dStartTime;
            m_dEndTime = dEndTime;
        }

        IWin32Window m_Owner;
        public IWin32Window Owner
        {
            get { return m_Owner; }
        }

        Display m_Display;
        public Display Display
        {
            get { return m_Display; }
        }

        RecordingInterface.IDataSrc m_iDataSource;
        public RecordingInterface.IDataSrc iDataSource
        {
            get { return m_iDataSource; }
        }

        string m_strDatasourceName;
        public string DatasourceName
        {
            get { return m_strDatasourceName; }
        }

        private double m_dStartTime;
        public double StartTime
        {
            get { return m_dStartTime; }
        }

        private double m_dEndTime;
        public double EndTime
        {
            get { return m_dEndTime; }
        }
    }


    public class CustomKeyActionManager : IDisposable
    {
        /// <summary>
        /// Static, so it is shared across Init calls and created only when null: on first use, or
        /// after DisposePluginManager has cleared it.
        /// </summary>
        static PluginManager<ICustomKeyAction> m_pManager;
        List<KeyActionInformation> m_CustomKeyActionsInformation;

        private CustomKeyActionManager()
        {
            Init();
        }

        /// <summary>
        /// Clears the disposed flag first so that a later Dispose runs again, then builds a new
        /// action list and rescans, even when the existing plugin manager is reused.
        /// </summary>
        internal void Init()
        {
            m_bAlreadyDisposed = false;

            if (m_pManager == null)
            {
                string CustomKeyActionPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath), "CustomKeyActions");
                m_pManager = new PluginManager<ICustomKeyAction>(CustomKeyActionPath);
                m_pManager.UseAppDomain = false;
                // Plugins load into the current app domain, and the public-key check is delegated
                // to KeyCheck.
                m_pManager.PublicKeyCheckNeeded = new Perception.PluginManager.Delegates.BoolDelegate(KeyCheck);
            }

            m_CustomKeyActionsInformation = new List<KeyActionInformation>();
            GetAvailableCustomKeyActions();
        }

        #region Singleton Support
        public static CustomKeyActionManager Instance
        {
            get
            {
                // When the shared disposed flag is set, the existing instance is reinitialised
                // before it is returned, which recreates the plugin manager and the action list.
                if (m_bAlreadyDisposed)
                {
                    if (Nested.instance == null)
                    {
                        Nested.instance.Init();
                        return Nested.instance;
                    }
                    Nested.instance.Init();
                }
                return Nested.instance;
            }
        }

        /// <summary>
        /// The explicit static constructor keeps the field initializer from running early, so the
        /// singleton is created only when Instance first touches Nested.instance.
        /// </summary>
        class Nested
        {
            static Nested()
            {
            }

            internal static readonly CustomKeyActionManager instance = new CustomKeyActionManager();
        }
        #endregion

        public List<KeyActionInformation> CustomKeyActions
        {
            get { return m_CustomKeyActionsInformation; }
        }

        private static bool KeyCheck(object data)
        {
            return false;
        }

        /// <summary>
        /// Each plugin type is instantiated only to read its name and description, and only the
        /// type string is kept for later creation. A type whose creation or property read throws is
        /// skipped silently and simply does not appear in the list.
        /// </summary>
        private void GetAvailableCustomKeyActions()
        {
            m_pManager.Start();

            m_CustomKeyActionsInformation.Clear();

            //first, we search all CustomKeyActions plugins
            foreach (string type in m_pManager.Types)
            {
                try
                {
                    ICustomKeyAction pKeyActions = m_pManager.Create(type);

                    KeyActionInformation pKeyactionInfo = new KeyActionInformation();
                    pKeyactionInfo.Name = pKeyActions.Name;
                    pKeyactionInfo.Description = pKeyActions.Description;
                    pKeyactionInfo.ImporterType = type;

                    m_CustomKeyActionsInformation.Add(pKeyactionInfo);
                    pKeyActions = null;
                }
                catch
                {
                }
            }

        }

        /// <summary>
        /// Linear, case-insensitive invariant-culture match on the recorded names, so "myaction"
        /// finds "MyAction"; if two plugins share a name the first listed wins. Each call creates a
        /// new instance, and null means no name matched.
        /// </summary>
        public ICustomKeyAction CreateCustomKeyActionByName(string aActionName)
        {
            for (int i = 0; i < m_CustomKeyActionsInformation.Count; i++)
            {
                if (m_CustomKeyActionsInformation[i].Name.Equals(aActionName, StringComparison.InvariantCultureIgnoreCase))
                {
                    return m_pManager.Create(m_CustomKeyActionsInformation[i].ImporterType);
                }
            }
            return null;
        }

        #region IDisposable Members
        /// <summary>
        /// Passes false, so finalization only sets the flag and leaves the plugin manager
        /// undisposed.
        /// </summary>
        ~CustomKeyActionManager()         // destructor
        {
            Dispose(false);
        }

        public void Dispose()             // IDisposable
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Any exception from disposing is swallowed; the field is nulled so the next Init creates
        /// a new plugin manager.
        /// </summary>
        private void DisposePluginManager()
        {
            try
            {
                if (m_pManager != null)
                {
                    m_pManager.Dispose();
                    m_pManager = null;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Static and shared with the Instance getter: set by Dispose, cleared by Init.
        /// </summary>
        private static bool m_bAlreadyDisposed = false;
        /// <summary>
        /// Repeated calls return at once until Init clears the flag again.
        /// </summary>
        protected virtual void Dispose(bool IsDisposing)
        {
            if (m_bAlreadyDisposed)
            {
                return;
            }

            if (IsDisposing == true)
                DisposePluginManager();

            m_bAlreadyDisposed = true;
        }
        #endregion

    }

}
