/*
 * Wraps one CtrlChannel and rates its health from pool-entry values. FillPoolEntryNames collects
 * the parameter names under the channel's hardware path that mention temperatures or fans and
 * attaches alarm and warning limits to them. SetDiagnosticsStatus later reads each value and
 * reduces the set to OK, Warning or Critical. IntRecorder calls both methods for its channels, so
 * the list must be filled before the status or HasPoolEntries mean anything. One private lock
 * object guards the channel reference, the entry list and the stored status.
 */
using System;
using System.Collections.Generic;
using Perception.ILO.Engine;
using DataSrcManager;

namespace Perception.Sheets.Diagnostics.Status
{
    internal class IntChannel : IDisposable
    {
        /// <summary>
        /// Set once by Dispose(bool), so any later dispose call does nothing.
        /// </summary>
        bool m_bDisposed = false;
        private CtrlChannel m_Channel;
        /// <summary>
        /// Result of the last SetDiagnosticsStatus call; until the first call it holds the default
        /// value of DiagnosticsStat.
        /// </summary>
        private DiagnosticsStat m_DiagnosticStatus;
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
        /// The lock covers only reading the reference: callers get the same list instance that
        /// FillPoolEntryNames clears and refills, not a copy.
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
        private List<PoolEntryInfo> m_PoolEntryInfos = new List<PoolEntryInfo>();
        /// <summary>
        /// Taken by every property and every method here except Dispose(bool), which runs while
        /// Dispose() holds it. IntRecorder holds its own lock while calling into this class, so the
        /// lock order is recorder first, then channel.
        /// </summary>
        private Object m_lock = new Object();
        public CtrlChannel Channel
        {
            get
            {
                lock (m_lock)
                {
                    return m_Channel;
                }
            }
        }
        /// <summary>
        /// Only stores the channel; no pool entries are looked up until FillPoolEntryNames runs.
        /// </summary>
        public IntChannel(CtrlChannel aChannel)
        {
            // Lock this object
            lock (m_lock)
            {
                m_Channel = aChannel;
            }
        }
        internal void FillPoolEntryNames()
        {

            String lFilter;
            String lMainframePhysName, lRecorderPhysName, lPhysName;
            DataSrcManager.DataManager lDataManager;
            System.Array lPoolEntryNames = null;
            PoolEntryInfo lPoolEntryInfo;
            // Lock this object
            lock (m_lock)
            {
                // The list is cleared before the null checks, so the early returns leave the
                // channel with no entries. HasPoolEntries then returns false and
                // SetDiagnosticsStatus reports OK.
                m_PoolEntryInfos.Clear();

                if (m_Channel == null)
                    return;
                if (m_Channel.Recorder == null)
                    return;
                //Replace all invalid characters
                lRecorderPhysName = Helper.MakeValidname(m_Channel.Recorder.PhysicalName);
                lRecorderPhysName = Helper.MakeValidname(lRecorderPhysName);

                //Replace all invalid characters
                lPhysName = Helper.MakeValidname(m_Channel.PhysicalName);
                lPhysName = Helper.MakeValidname(lPhysName);

                lMainframePhysName = m_Channel.Recorder.MainFrame.PhysicalName;

                // Reset lFilter
                lFilter = "Hardware." + lMainframePhysName + "." + lRecorderPhysName + "." + lPhysName;
                //Replace all invalid characters
                lFilter = Helper.MakeValidname(lFilter);

                // The wildcard is added after MakeValidname, so only the name part passes through
                // the cleaning; the pattern then selects every parameter below this channel's
                // path.
                lFilter = lFilter + ".*";

                lDataManager = new DataManager();
                // GetNames fills lPoolEntryNames through the ref argument with the parameter names
                // that match the filter.
                lDataManager.PoolEntries.GetNames(lFilter, DataSrcManager.PoolEntryType.PARAMETER, ref lPoolEntryNames);

                foreach (String tempPoolEntryName in lPoolEntryNames)
                {
                    // Only temperature and fan entries are kept, and names with a .Batteries.
                    // segment are dropped even when they match.
                    if (tempPoolEntryName.Contains(@".Temperature") || tempPoolEntryName.Contains(@".Fans"))
                    {
                        if (tempPoolEntryName.Contains(@".Batteries.") == false)
                        {
                            lPoolEntryInfo = new PoolEntryInfo();
                            lPoolEntryInfo.Name = tempPoolEntryName;

                            // Names containing Temp get fixed limits; the other kept names keep
                            // the limits PoolEntryInfo starts with and get a generic tooltip.
                            if (tempPoolEntryName.Contains(@"Temp"))
                            {
                                lPoolEntryInfo.AlarmLevelLow = -120;
                                lPoolEntryInfo.WarningLevelLow = 0;
                                lPoolEntryInfo.WarningLevelHigh = 75;
                                lPoolEntryInfo.AlarmLevelHigh = 80;
                                // The tooltip format receives the warning limit, a line break and
                                // the alarm limit as its three arguments.
                                lPoolEntryInfo.ToolTip = String.Format(Status.Properties.Resources.IDS_TEMPERATURE_TOOLTIP, lPoolEntryInfo.WarningLevelHigh, Environment.NewLine, lPoolEntryInfo.AlarmLevelHigh);
                            }
                            else
                            {
                                lPoolEntryInfo.ToolTip = Status.Properties.Resources.IDS_NO_POOLENTRY_INFO;
                            }

                            m_PoolEntryInfos.Add(lPoolEntryInfo);
                        }
                    }
                }
            }
        }
        internal Boolean HasPoolEntries()
        {
            lock (m_lock)
            {
                if (m_PoolEntryInfos.Count > 0)
                {
                    return true;
                }
                return false;
            }
        }

        internal void SetDiagnosticsStatus()
        {
            DiagnosticsStat lDiagnosticsStat;
            // Lock this object
            lock (m_lock)
            {
                // The result starts at OK and only moves up: an in-range value leaves it
                // unchanged, so a Warning from one entry is not undone by later entries that are
                // in range.
                lDiagnosticsStat = DiagnosticsStat.OK;
                for (int index = 0; index < m_PoolEntryInfos.Count; index++)
                {
                    double lPoolEntryValue = Helper.GetPoolEntryValue(m_PoolEntryInfos[index].Name);
                    // A value that is not a number counts as Critical and ends the scan.
                    if (Double.IsNaN(lPoolEntryValue))
                    {
                        lDiagnosticsStat = DiagnosticsStat.Critical;
                        break;
                    }
                    // With the limits -120, 0, 75 and 80 set for Temp entries: -130 is Critical;
                    // -5 is Warning; 75 is in range because the upper warning test uses <=; 78 is
                    // Warning; 80 is Critical because the alarm test uses <.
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

                // The result is built in a local and stored while the lock is still held, so
                // DiagnosticStatus never shows a scan that is half done.
                if (lDiagnosticsStat == DiagnosticsStat.Critical)
                {
                    m_DiagnosticStatus = DiagnosticsStat.Critical;
                    return;
                }
                m_DiagnosticStatus = lDiagnosticsStat;
            }
        }

        /// <summary>
        /// Dispose method of the object
        /// </summary>
        public void Dispose()
        {
            // Holding the lock keeps Dispose from running in the middle of FillPoolEntryNames or
            // SetDiagnosticsStatus on another thread.
            lock (m_lock)
            {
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
            if (m_bDisposed)
                return;

            if (isDisposing)
            {
                // Only the channel reference is released. After this, FillPoolEntryNames clears
                // the list and returns, while the existing entries and status stay until that
                // happens.
                m_Channel = null;

            }

            m_bDisposed = true;
        }

    }
}
