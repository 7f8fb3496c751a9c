using System;
using System.Collections.Generic;
using Perception.ILO.Engine;
using DataSrcManager;

namespace Perception.Sheets.Diagnostics.Status
{
    /// <summary>
    /// This object is initialized on the basis of a CtrlMainFrame object, provided by ILO connector.
    /// It contains:
    ///  - A CtrlMainFrame object to get the information from and
    ///  - A list of recorders belonging to the mainframe
    /// </summary>
    internal class IntMainFrame : IDisposable
    {
        /// <summary>
        /// Null only after Dispose, or when the constructor was given null; FillPoolEntryNames then
        /// leaves the pool entry list empty.
        /// </summary>
        private CtrlMainFrame m_Mainframe;
        public DiagnosticsStat DiagnosticStatus
        {
            get
            {
                lock (m_lock)
                {
                    return m_DiagnosticStatus;
                }
            }

        }
        /// <summary>
        /// Returns the live list rather than a copy, so callers that iterate it outside the lock
        /// can race with FillPoolEntryNames, which clears and refills it.
        /// </summary>
        internal List<PoolEntryInfo> PoolEntryInfos
        {
            get
            {
                lock (m_lock)
                {
                    return m_PoolEntryInfos;
                }
            }
        }

        bool m_bDisposed = false;
        /// <summary>
        /// This method returns the CtrlMainFrame instance
        /// </summary>
	    public CtrlMainFrame Mainframe
	    {
		    get
            {
                lock (m_lock)
                {
                    return m_Mainframe;
                }
            }
	    }
        private DiagnosticsStat m_DiagnosticStatus;
        /// <summary>
        /// This method returns a list of IntRecorder instances
        /// Each recorder is a child from the main CtrlMainFrame instance
        /// </summary>
        internal List<IntRecorder> Recorders
        {
            get
            {
                lock (m_lock)
                {
                    return m_Recorders;
                }
            }
            set
            {
                lock (m_lock)
                {
                    m_Recorders = value;
                }
            }
        }
        private List<IntRecorder> m_Recorders = new List<IntRecorder>();
        private List<PoolEntryInfo> m_PoolEntryInfos = new List<PoolEntryInfo>();
        private Object m_lock = new Object();
        /// <summary>
        /// Constructor for IntMainFrame object
        /// We need a Mainframe from the ILO connector
        /// </summary>
        public IntMainFrame(CtrlMainFrame aMainframe)
        {
            lock (m_lock)
            {
                m_Mainframe = aMainframe;
            }
        }
        /// <summary>
        /// Rebuilds the mainframe pool entry list from the Fans and System groups under
        /// "Hardware.&lt;PhysicalName&gt;", then asks every recorder to rebuild its own list. Call
        /// this before SetDiagnosticsStatus, which only rates the entries found here.
        /// </summary>
        internal void FillPoolEntryNames()
        {
            String lFilter;
            DataSrcManager.DataManager lDataManager;
            System.Array lPoolEntryNames = null;
            PoolEntryInfo lPoolEntryInfo;
            // Lock this object
            lock (m_lock)
            {
                // Cleared first so repeated calls do not pile up duplicate entries.
                m_PoolEntryInfos.Clear();
                if (m_Mainframe == null)
                    return;
                //Registry.Fans
                lFilter = "Hardware." + m_Mainframe.PhysicalName + ".Fans"; ;
                //Replace all invalid characters
                lFilter = Helper.MakeValidname(lFilter);
                // The wildcard is appended after MakeValidname so the "*" is not handled as an
                // invalid character.
                lFilter = lFilter + ".*";
                lDataManager = new DataManager();
                lDataManager.PoolEntries.GetNames(lFilter, DataSrcManager.PoolEntryType.PARAMETER, ref lPoolEntryNames);

                // The foreach casts each element of the returned array to String; the array is
                // filled by GetNames through the ref parameter.
                foreach (String tempPoolEntryName in lPoolEntryNames)
                {
                    lPoolEntryInfo = new PoolEntryInfo();
                    lPoolEntryInfo.Name = tempPoolEntryName;

                    if (tempPoolEntryName.Contains(@"Fans"))
                    {
                        lPoolEntryInfo.ToolTip = Status.Properties.Resources.IDS_FAN_TOOLTIP;
                        // Fan limits: a reading below 1 is Critical, 1 up to below 2 is Warning, 2
                        // through 100000 is OK, above 100000 up to below 2000000 is Warning, and
                        // 2000000 or more is Critical. For example, 0 rpm rates Critical.
                        lPoolEntryInfo.AlarmLevelLow = 1;
                        lPoolEntryInfo.WarningLevelLow = 2;
                        lPoolEntryInfo.WarningLevelHigh = 100000;
                        lPoolEntryInfo.AlarmLevelHigh = 2000000;
                    }
                    else
                    {
                        // Entries with no limits keep the PoolEntryInfo defaults, and
                        // SetDiagnosticsStatus still rates them against those defaults.
                        lPoolEntryInfo.ToolTip = Status.Properties.Resources.IDS_NO_POOLENTRY_INFO;
                    }

                    m_PoolEntryInfos.Add(lPoolEntryInfo);
                }
                
                //Registry.System
                lFilter = "Hardware." + m_Mainframe.PhysicalName + ".System";
                //Replace all invalid characters
                lFilter = Helper.MakeValidname(lFilter);
                lFilter = lFilter + ".*";
                lDataManager = new DataManager();
                // The same array variable is passed again, so the System names replace the Fans
                // names.
                lDataManager.PoolEntries.GetNames(lFilter, DataSrcManager.PoolEntryType.PARAMETER, ref lPoolEntryNames);

                foreach (String tempPoolEntryName in lPoolEntryNames)
                {
                    lPoolEntryInfo = new PoolEntryInfo();
                    lPoolEntryInfo.Name = tempPoolEntryName;

                    if (tempPoolEntryName.Contains(@"Temp"))
                    {
                        // Temperature limits: below -120 is Critical, -120 up to below 0 is
                        // Warning, 0 through 75 is OK, above 75 up to below 80 is Warning, and 80
                        // or more is Critical. For example, 78 rates Warning.
                        lPoolEntryInfo.AlarmLevelLow = -120;
                        lPoolEntryInfo.WarningLevelLow = 0;
                        lPoolEntryInfo.WarningLevelHigh = 75;
                        lPoolEntryInfo.AlarmLevelHigh = 80;
                        lPoolEntryInfo.ToolTip = String.Format(Status.Properties.Resources.IDS_TEMPERATURE_TOOLTIP, lPoolEntryInfo.WarningLevelHigh, Environment.NewLine, lPoolEntryInfo.AlarmLevelHigh);
                    }
                    else
                    {
                        // Other System entries get only the upper limits, so a reading above 75
                        // still raises Warning or Critical.
                        lPoolEntryInfo.WarningLevelHigh = 75;
                        lPoolEntryInfo.AlarmLevelHigh = 80;
                        lPoolEntryInfo.ToolTip = Status.Properties.Resources.IDS_NO_POOLENTRY_INFO;
                    }

                    m_PoolEntryInfos.Add(lPoolEntryInfo);
                }

                // Recorders are refilled while this lock is held, so the locks are always taken
                // mainframe first, then recorder.
                for (int i = 0; i < m_Recorders.Count; i++)
                {
                    m_Recorders[i].FillPoolEntryNames();
                }
            }
        }
        /// <summary>
        /// Method to check if a given IntRecorder object is already in the list
        /// </summary>
        /// <param name="aRecorder"></param>
        /// <returns></returns>
        internal bool IntRecorderInList(IntRecorder aRecorder)
        {
            lock (m_lock)
            {
                for (int i = 0; i < m_Recorders.Count; i++)
                {
                    // Compares by reference, so two separate wrappers around the same recorder
                    // both count as different items.
                    if (m_Recorders[i] == aRecorder)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
        /// <summary>
        /// This method returns the IntRecorder object for a given CtrlRecorder object
        /// If the CtrlRecorder object doesn't have a IntRecorder object --> null
        /// </summary>
        /// <param name="aRecorder"></param>
        /// <returns></returns>
        internal IntRecorder GetIntRecorder(CtrlRecorder aRecorder)
        {
            lock (m_lock)
            {
                if (m_Recorders == null)
                    return null;

                for (int i = 0; i < m_Recorders.Count; i++)
                {
                    if(m_Recorders[i].Recorder == aRecorder)
                    {
                        return m_Recorders[i];
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// This method returns the IntRecorder object, which has the same physical name as the paramater of this method
        /// If the CtrlRecorder object can't be found in the list --> null
        /// </summary>
        /// <param name="cPhysicalName"></param>
        /// <returns></returns>
        internal IntRecorder GetIntRecorder(String cPhysicalName)
        {
            lock (m_lock)
            {
                for (int i = 0; i < m_Recorders.Count; i++)
                {
                    if (m_Recorders[i].Recorder != null)
                    {
                        if (m_Recorders[i].Recorder.PhysicalName == cPhysicalName)
                        {
                            return m_Recorders[i];
                        }
                    }
                }

                return null;
            }
        }
        /// <summary>
        /// First this method checks if an IntRecorder object is already in the list
        /// If the object is NOT in the list, the object will be added to the list
        /// </summary>
        /// <param name="aRecorder"></param>
        internal void AddRecorder(IntRecorder aRecorder)
        {
            lock (m_lock)
            {
                // Safe to call while holding m_lock, because C# locks are reentrant on the same
                // thread.
                if (!IntRecorderInList(aRecorder))
                {
                    m_Recorders.Add(aRecorder);
                }
            }
        }

        /// <summary>
        /// This method searches for the IntRecorder of the provided recorder and removes it
        /// </summary>
        /// <param name="aRecorder"></param>
        internal void RemoveRecorder(CtrlRecorder aRecorder)
        {
            lock (m_lock)
            {
                // The recorder is matched by reference to its CtrlRecorder, not by physical name.
                IntRecorder lIntRecorder = GetIntRecorder(aRecorder);
                if (lIntRecorder != null)
                {
                    m_Recorders.Remove(lIntRecorder);
                    // The removed recorder is disposed here, so callers must not use it
                    // afterwards.
                    lIntRecorder.Dispose();
                    lIntRecorder = null;
                }
            }
        }

        /// <summary>
        /// This method removes ALL recorders from list
        /// </summary>
        public void RemoveRecorders()
        {
            lock (m_lock)
            {
                if (m_Recorders == null)
                {
                    return;
                }
               
                for (int index = 0; index < m_Recorders.Count; index++)
                {
                    IntRecorder lIntRecorder = m_Recorders[index];
                    lIntRecorder.Dispose();
                    lIntRecorder = null;
                }
                m_Recorders.Clear();
            }
        }

        /// <summary>
        /// Walks the list backwards so removing an item does not shift the items still to be
        /// checked. Only meaningful after FillPoolEntryNames, because HasPoolEntries looks at the
        /// lists it fills.
        /// </summary>
        internal void RemoveEmptyRecorders()
        {
            // Lock this object
            lock (m_lock)
            {
                for (int index = m_Recorders.Count - 1; index >= 0; index--)
                {
                    IntRecorder lIntRecorder = m_Recorders[index];
                    if (!lIntRecorder.HasPoolEntries())
                    {
                        m_Recorders.Remove(lIntRecorder);
                        lIntRecorder.Dispose();
                        lIntRecorder = null;
                    }
                }
            }
        }

        /// <summary>
        /// Rates the mainframe as the worst of its own entries and all of its recorders. An empty
        /// entry list and no recorders give OK.
        /// </summary>
        internal void SetDiagnosticsStatus()
        {
            lock (m_lock)
            {
                DiagnosticsStat lDiagnosticsStat;
                lDiagnosticsStat = DiagnosticsStat.OK;
                for (int index = 0; index < m_PoolEntryInfos.Count; index ++)
                {
                    double lPoolEntryValue = Helper.GetPoolEntryValue(m_PoolEntryInfos[index].Name);
                    // A reading that cannot be obtained (NaN) counts as Critical. Without this
                    // check NaN would fail every comparison below and land in the
                    // Warning-or-Critical branch.
                    if (Double.IsNaN(lPoolEntryValue))
                    {
                        lDiagnosticsStat = DiagnosticsStat.Critical;
                        break;
                    }
                    // Critical stops the scan at once; Warning lets it continue in case a later
                    // entry is Critical.
                    if (lPoolEntryValue < m_PoolEntryInfos[index].AlarmLevelLow)
                    {
                        lDiagnosticsStat = DiagnosticsStat.Critical;
                        break;
                    }
                    else if (lPoolEntryValue < m_PoolEntryInfos[index].WarningLevelLow)
                    {
                        lDiagnosticsStat = DiagnosticsStat.Warning;
                    }
                    else if (lPoolEntryValue <= m_PoolEntryInfos[index].WarningLevelHigh)
                    {
                    } 
                    else
                    {
                        if (lPoolEntryValue < m_PoolEntryInfos[index].AlarmLevelHigh)
                        {
                            lDiagnosticsStat = DiagnosticsStat.Warning;
                        }
                        else
                        {
                            lDiagnosticsStat = DiagnosticsStat.Critical;
                            break; //break out of loop
                        }
                    }
                }

                // A Critical mainframe entry returns before the recorders are evaluated, so the
                // recorders' own statuses stay as they were.
                if (lDiagnosticsStat == DiagnosticsStat.Critical)
                {
                    m_DiagnosticStatus = DiagnosticsStat.Critical;
                    return;
                }
                DiagnosticsStat lRecorderStat = DiagnosticsStat.OK;
                if (m_Recorders != null)
                {
                    for (int index = 0; index < m_Recorders.Count; index++)
                    {
                        // Each recorder refreshes its status first, which in turn refreshes its
                        // channels.
                        m_Recorders[index].SetDiagnosticsStatus();
                        lRecorderStat = m_Recorders[index].DiagnosticStatus;
                        // The first Critical recorder ends the loop, so the recorders after it
                        // keep stale statuses.
                        if (lRecorderStat == DiagnosticsStat.Critical)
                        {
                            m_DiagnosticStatus = DiagnosticsStat.Critical;
                            return;
                        }
                        else if (lRecorderStat == DiagnosticsStat.Warning)
                        {
                            lDiagnosticsStat = lRecorderStat;
                        }
                    }
                }
                m_DiagnosticStatus = lDiagnosticsStat;
            }
        }
        /// <summary>
        /// Dispose method of the object
        /// </summary>
        public void Dispose()
        {
            lock (m_lock)
            {
                // Dispose(true) disposes every recorder, and through them their channels.
                this.Dispose(true);
                GC.SuppressFinalize(this);
            }
        }
        /// <summary>
        /// This method is called by the dispose method in the object
        /// </summary>
        /// <param name="isDisposing"></param>
        protected virtual void Dispose(Boolean isDisposing)
        {
            // Makes repeated Dispose calls harmless.
            if (m_bDisposed)
                return;

            if (isDisposing)
            {
                RemoveRecorders();
                // After this, calls such as AddRecorder or GetIntRecorder(String) would throw on
                // the null list.
                m_Recorders = null;
                m_Mainframe = null;
            }

            m_bDisposed = true;
        }

    }
}
