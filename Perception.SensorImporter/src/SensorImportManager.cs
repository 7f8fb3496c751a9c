using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml;


using Perception.PluginManager;
using Perception.PluginManager.Delegates;
using Perception.Common;

using Perception.Win32;
using static Perception.Win32.percLib32;

namespace Perception.SensorImporter
{
    /// <summary>
    /// Singleton that owns the loaded sensor importers and the field convertor. After Dispose the
    /// same object is reused, and the next Instance read calls Init to rebuild them.
    /// </summary>
    public class SensorImportManager : IDisposable
    {
        #region SingleTon

        /// <summary>
        /// The static constructor runs on the first access to Nested.instance, so the manager is
        /// built only when Instance is first read. The runtime runs it once, so there is a single
        /// instance.
        /// </summary>
        private class Nested //SingleTon
        {
            internal static readonly SensorImportManager instance;

            static Nested()
            {
                instance = new SensorImportManager();
            }
        }

        public static SensorImportManager Instance
        { get
            {
                // The dispose flag is static, so a disposed manager is re-initialised in place
                // rather than replaced.
                if(SensorImportManager.m_bAlreadyDisposed)
                {
                    if (SensorImportManager.Nested.instance != null)
                    {
                        SensorImportManager.Nested.instance.Init();

                        return SensorImportManager.Nested.instance;
                    }
                    else
                    {
                        SensorImportManager.Nested.instance.Init();
                    }
                }

                return SensorImportManager.Nested.instance;
            }
        }
        #endregion

        internal event EventHandler ConversionPairsChanged;

        #region MEMBERS

        private static PluginManager<ISensorImport> m_pManager;
        private List<ISensorImport> m_SensorImporters;

        private FieldConvertor m_FieldConvertor;

        /// <summary>
        /// This flag is shared by all instances. Init clears it, Dispose sets it, and Instance
        /// reads it to decide whether to call Init again.
        /// </summary>
        private static bool m_bAlreadyDisposed = false;
        #endregion

        #region Constructor
        private SensorImportManager()
        {
            Init();
        }

        internal void Init()
        {
            m_bAlreadyDisposed = false;

            // The plugin manager is static. It is built once and kept across Init calls unless
            // DisposePluginManager has set it to null, in which case Init builds a new one.
            if (m_pManager == null)
            {
                string strPluginFolder = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "SensorImporters");
                m_pManager = new PluginManager<ISensorImport>(strPluginFolder);
                m_pManager.UseAppDomain = false;
                // KeyCheck answers false for any data passed to it.
                m_pManager.PublicKeyCheckNeeded = new BoolDelegate(KeyCheck);
            }
            m_SensorImporters = new List<ISensorImport>();
            GetAvailableSensorImportReaders();

            m_FieldConvertor = new FieldConvertor();
            // The convertor must exist before hooking. Each Init replaces it, so the manager
            // relays ConversionPairsChanged from the new convertor.
            HookToFieldConvertor();
        }



        private void HookToFieldConvertor()
        {
            if (m_FieldConvertor == null)
                return;

            // Unsubscribing first keeps the handler attached at most once if this runs again for
            // the same convertor. Removing a handler that was never added does nothing.
            UnHookFromFieldConvertor();

            m_FieldConvertor.ConversionPairsChanged += OnConversionPairsChanged;
        }

        private void UnHookFromFieldConvertor()
        {
            if (m_FieldConvertor == null)
                return;

            try
            {
                m_FieldConvertor.ConversionPairsChanged -= OnConversionPairsChanged;
            }
            catch (Exception exc)
            {
                PERC_ASSERT_FAILURE_EXCEPTION(exc);
            }
        }


        /// <summary>
        /// The original sender is passed on, so listeners see the FieldConvertor, not the manager,
        /// as sender.
        /// </summary>
        private void OnConversionPairsChanged(object sender, EventArgs e)
        {
            if (ConversionPairsChanged != null)
                ConversionPairsChanged(sender, e);
        }

        #endregion

        #region ACCESSORS


        public List<ISensorImport> SensorImporters
        {
            get { return m_SensorImporters; }
        }

        public FieldConvertor FieldConvertor
        {
            get { return m_FieldConvertor; }
        }


        #endregion

        #region PRIVATE METHODS

        private static bool KeyCheck(object data)
        {
            return false;
        }

        private void ClearSensorImportersList()
        {
            if (m_SensorImporters == null)
                return;

            // This walks backwards so that RemoveAt(i) never shifts an entry that has not been
            // visited yet. Disposable importers are disposed before removal.
            for (int i = m_SensorImporters.Count - 1; i >= 0; i--)
            {
                if (m_SensorImporters[i] is IDisposable)
                {
                    IDisposable cObj = (m_SensorImporters[i] as IDisposable);
                    cObj.Dispose();
                }

                ISensorImport cSensImport = m_SensorImporters[i];
                cSensImport = null;

                m_SensorImporters.RemoveAt(i);
            }

            m_SensorImporters.Clear();
        }

        /// <summary>
        /// Get all available sensor importers as Filter, e.g. "Excel Files (*.xls;*.xlsx;*.xlsm;*.xlsb)|*.xls;*.xlsx;*.xlsm;*.xlsb|CSV Files (*.csv)|*.csv"
        /// </summary>
        /// <returns></returns>
        public string GetFileOpenDialogFilter()
        {
            string cFilter = string.Empty;
            for (int i = 0; i < SensorImporters.Count; i++)
            {
                // Filters are joined with "|". Given "A (*.a)|*.a" and then "CSV Files
                // (*.csv)|*.csv", the result is "A (*.a)|*.a|CSV Files (*.csv)|*.csv". With no
                // importers the result is empty.
                if (string.IsNullOrEmpty(cFilter))
                {
                    cFilter = SensorImporters[i].FileFilters;
                }
                else
                {
                    // A filter whose text already occurs in the combined string is skipped, so
                    // importers sharing a filter add it once.
                    if(cFilter.Contains(SensorImporters[i].FileFilters) == false)
                        cFilter += "|" + SensorImporters[i].FileFilters;
                }
            }

            return cFilter;
        }

        /// <summary>
        /// Get the best possible Sensor importer to import a given file
        /// </summary>
        /// <param name="cFilename"></param>
        /// <returns></returns>
        public ISensorImport GetSensorImporter(string cFilename)
        {
            int iLikeness;
            // Because the start value is -1, a likeness of 0 still selects an importer. Null is
            // returned only when the list is empty or every likeness is negative.
            int iMaxLikeness = -1;

            int iImporterIndex = -1;

            for (int i = 0; i < SensorImporters.Count; i++)
            {
                iLikeness = SensorImporters[i].CanLoadRecording(cFilename);
                // Strict greater-than gives ties to the earlier importer. Plugins are listed
                // before the CSV reader, so a plugin that also returns 25 for a .csv file is
                // chosen over it.
                if (iLikeness > iMaxLikeness)
                {
                    iImporterIndex = i;
                    iMaxLikeness = iLikeness;
                }
            }

            if (iImporterIndex > -1)
            {
                return SensorImporters[iImporterIndex];
            }

            return null;
        }


        //--------------------------------------------------------------------------------------------
        // Load all available sensor importers
        //--------------------------------------------------------------------------------------------
        private void GetAvailableSensorImportReaders()
        {
            // The list is emptied first, so repeated loads never duplicate importers.
            ClearSensorImportersList();

            // Loading all Sensor Importers
            m_pManager.Start();

            foreach (string cType in m_pManager.Types)
            {
                // A plugin type that fails to create is reported and skipped, so the remaining
                // types still load.
                try
                {
                    ISensorImport cSensImport = m_pManager.Create(cType);

                    if (cSensImport != null)
                    {
                        m_SensorImporters.Add(cSensImport);
                    }
                }
                catch (Exception e)
                { PERC_ASSERT_FAILURE_EXCEPTION(e); }
            }

            // add the CSV importer
            CSVSensorImporter cCSV = new CSVSensorImporter();
            // The built-in CSV reader is always present and always last, even when no plugin
            // loads.
            m_SensorImporters.Add(cCSV);
        }

        //--------------------------------------------------------------------------------------------
        // functions related to Save to XML/Load fron XML
        //--------------------------------------------------------------------------------------------

        /// <summary>
        /// Save the current manager settings in XML
        /// </summary>
        /// <param name="xmlDoc"></param>
        /// <param name="xmlRoot"></param>
        public bool SaveToXml(XmlDocument xmlDoc, XmlNode xmlRoot)
        {
            // Settings are stored under a "FieldConvertor" child node, the same name LoadFromXml
            // looks for.
            XmlNode cNodeRoot = Perception.XmlTools.XmlHelper.CreateNode(xmlDoc, xmlRoot, "FieldConvertor");
            m_FieldConvertor.SaveToXml(xmlDoc, cNodeRoot);

            return true;
        }

        /// <summary>
        /// Load the manager settings from XML node
        /// </summary>
        /// <param name="xmlRoot"></param>
        /// <returns></returns>
        public bool LoadFromXml(XmlNode xmlRoot)
        {
            try
            {
                XmlNode cNode = Perception.XmlTools.XmlHelper.GetNode(xmlRoot, "FieldConvertor");
                // A missing node leaves the current conversion settings unchanged and still counts
                // as success.
                if (cNode != null)
                    m_FieldConvertor.LoadFromXml(cNode);
            }
            catch (Exception exc)
            {
                PERC_ASSERT_FAILURE_EXCEPTION(exc);
                return false;
            }

            return true;
        }
        #endregion

        /************************************************************************/
        /* IDISPOSAL                                                            */
        /************************************************************************/
        #region IDISPOSAL

        //Use C# destructor syntax for finalization code.
        //This destructor will run only if the Dispose method does not get called.
        //It gives your base class the opportunity to finalize.
        //Do not provide destructors in types derived from this class.
        ~SensorImportManager()
        {
            // Do not re-create Dispose clean-up code here.
            // Calling Dispose(false) is optimal in terms of
            // readability and maintainability.
            Dispose(false);
        }

        // Implement IDisposable.
        // Do not make this method virtual.
        // A derived class should not be able to override this method.
        public void Dispose()
        {
            Dispose(true);
            // Take yourself off the Finalization queue
            // to prevent finalization code for this object
            // from executing a second time.
            GC.SuppressFinalize(this);
        }


        private void DisposePluginManager()
        {
            try
            {
                // The handler is removed before the convertor is disposed and set to null.
                UnHookFromFieldConvertor();

                if (m_pManager != null)
                {
                    m_pManager.Dispose();
                    m_pManager = null;
                }

                if (m_FieldConvertor != null)
                {
                    m_FieldConvertor.Dispose();
                    m_FieldConvertor = null;
                }
            }
            catch (Exception exc)
            {
                PERC_ASSERT_FAILURE_EXCEPTION(exc);
            }
        }


        // Dispose(bool disposing) executes in two distinct scenarios.
        // If disposing equals true, the method has been called directly
        // or indirectly by a user's code. Managed and unmanaged resources
        // can be disposed.
        // If disposing equals false, the method has been called by the
        // runtime from inside the finalizer and you should not reference
        // other objects. Only unmanaged resources can be disposed.
        protected virtual void Dispose(bool IsDisposing)
        {
            // Check to see if Dispose has already been called.
            if (m_bAlreadyDisposed)
                return;

            // If disposing equals true, dispose all managed
            // and unmanaged resources.
            if (IsDisposing)
            {
                // Clean up the Importers
                ClearSensorImportersList();

                // Importers are disposed before the plugin manager that created them.
                DisposePluginManager();
            }

            m_bAlreadyDisposed = true;
        }

        #endregion
    }
}
