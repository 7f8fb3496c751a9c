/*
 * Wraps one CtrlRecorder together with IntChannel objects for its channels, and rates the
 * recorder's health from pool-entry values. The constructor builds one IntChannel per channel.
 * FillPoolEntryNames gathers the recorder's own temperature and fan parameters and then makes each
 * channel gather its own. SetDiagnosticsStatus rates the recorder's entries first and then each
 * channel's, and keeps the worst of OK, Warning and Critical. One lock guards the recorder
 * reference, both lists and the status, and that lock stays held while calling into the channels.
 */
using System;
using System.Collections.Generic;
using Perception.ILO.Engine;
using DataSrcManager;

namespace Perception.Sheets.Diagnostics.Status
{
    internal class IntRecorder : IDisposable
    {
        /// <summary>
        /// Set by the constructor and cleared by Dispose; when it is null, FillPoolEntryNames
        /// returns with an empty list.
        /// </summary>
        private CtrlRecorder m_Recorder;

        bool m_bDisposed = false;
        /// <summary>
        /// Result of the last SetDiagnosticsStatus call, covering both this recorder's own entries
        /// and its channels.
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
        /// <summary>
        /// Owned by this recorder: RemoveChannels, and through it Dispose, dispose every IntChannel
        /// in this list.
        /// </summary>
        private List<IntChannel> m_Channels = new List<IntChannel>();
        /// <summary>
        /// Returns the live list instance, not a copy; the lock covers only reading the reference.
        /// </summary>
        internal List<IntChannel> Channels
        {
            get
            {
                lock (m_lock)
                {
                    return m_Channels;
                }
            }
        }

        private List<PoolEntryInfo> m_PoolEntryInfos = new List<PoolEntryInfo>();
        private Object m_lock = new Object();
        public CtrlRecorder Recorder
        {
            get
            {
                lock (m_lock)
                {
                    return m_Recorder;
                }
            }
        }

        /// <summary>
        /// The recorder's channel collection is read from index 1 through Count inclusive, so it is
        /// one-based. Each channel gets one IntChannel in that order, and no pool entries are
        /// looked up yet.
        /// </summary>
        public IntRecorder(CtrlRecorder aRecorder)
        {
            // Lock this object
            lock (m_lock)
            {
                m_Recorder = aRecorder;
                for (int i = 1; i <= m_Recorder.Channels.Count; i++)
                {
                    IntChannel lIntChannel;
                    lIntChannel = new IntChannel(m_Recorder.Channels[i]);
                    m_Channels.Add(lIntChannel);
                }
            }
        }
        /// <summary>
        /// Returns true as soon as the recorder or any of its channels holds an entry.
        /// IntMainFrame.RemoveEmptyRecorders drops and disposes a recorder on false, so
        /// FillPoolEntryNames must have run first.
        /// </summary>
        internal bool HasPoolEntries()
        {
            lock (m_lock)
            {
                if (m_PoolEntryInfos.Count > 0)
                {
                    return true;
                }
                for (int i = 0; i < m_Channels.Count; i++)
                {
                    if (m_Channels[i].HasPoolEntries() == true)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
        internal void FillPoolEntryNames()
        {
            String lFilter;
            String lMainframePhysName;
            String lPhysName;
            DataSrcManager.DataManager lDataManager;
            System.Array lPoolEntryNames = null;
            PoolEntryInfo lPoolEntryInfo;
            // Lock this object
            lock (m_lock)
            {
                // Cleared before the null check, so a disposed recorder ends with no entries of
                // its own, and its channels are then not refilled either.
                m_PoolEntryInfos.Clear();
                if (m_Recorder == null)
                    return;
                //Replace all invalid characters
                lPhysName = Helper.MakeValidname(m_Recorder.PhysicalName);
                // Search for temperatures and fans
                lPhysName = lPhysName.Replace(@"Recorder", @"Module");
                lMainframePhysName = m_Recorder.MainFrame.PhysicalName;
                // Reset lFilter
                lFilter = "Hardware." + lMainframePhysName + "." + lPhysName;
                //Replace all invalid characters
                lFilter = Helper.MakeValidname(lFilter);
                // Appended after MakeValidname so only the name part passes through it. For a
                // recorder named Recorder1 under mainframe MF the pattern becomes
                // Hardware.MF.Module1.*, provided the cleaning leaves those names unchanged.
                lFilter = lFilter + ".*";
                lDataManager = new DataManager();
                // GetNames fills lPoolEntryNames through the ref argument with the matching
                // parameter names.
                lDataManager.PoolEntries.GetNames(lFilter, DataSrcManager.PoolEntryType.PARAMETER, ref lPoolEntryNames);
                foreach (String tempPoolEntryName in lPoolEntryNames)
                {
                    // Keeps temperature and fan entries; unlike IntChannel, names containing
                    // .Batteries. are not excluded here.
                    if (tempPoolEntryName.Contains(@".Temperature") || tempPoolEntryName.Contains(@".Fans"))
                    {
                        lPoolEntryInfo = new PoolEntryInfo();
                        lPoolEntryInfo.Name = tempPoolEntryName;
                        // Names containing Temp get the limits -120, 0, 75 and 80; fan entries
                        // keep the limits PoolEntryInfo starts with and a generic tooltip.
                        if (tempPoolEntryName.Contains(@"Temp"))
                        {
                            lPoolEntryInfo.AlarmLevelLow = -120;
                            lPoolEntryInfo.WarningLevelLow = 0;
                            lPoolEntryInfo.WarningLevelHigh = 75;
                            lPoolEntryInfo.AlarmLevelHigh = 80;
                            lPoolEntryInfo.ToolTip = String.Format(Status.Properties.Resources.IDS_TEMPERATURE_TOOLTIP, lPoolEntryInfo.WarningLevelHigh, Environment.NewLine, lPoolEntryInfo.AlarmLevelHigh);
                        }
                        else
                        {
                            lPoolEntryInfo.ToolTip = Status.Properties.Resources.IDS_NO_POOLENTRY_INFO;
                        }
                        m_PoolEntryInfos.Add(lPoolEntryInfo);
                    }
                }
                // Each channel refills its own list under its own lock while this recorder's lock
                // is still held.
                for (int i = 0; i < m_Channels.Count; i++)
                {
                    m_Channels[i].FillPoolEntryNames();
                }
            }
        }

        /// <summary>
        /// This method removes ALL channels from list
        /// </summary>
        public void RemoveChannels()
        {
            lock (m_lock)
            {
                // After Dispose the list is null, so a later call returns here.
                if (m_Channels == null)
                {
                    return;
                }
                for (int index = 0; index < m_Channels.Count; index++)
                {
                    IntChannel lChannel = m_Channels[index];
                    lChannel.Dispose();
                    lChannel = null;
                }
                // The list is cleared only after the loop, so every channel is disposed before the
                // list drops it.
                m_Channels.Clear();
            }
        }
        /// <summary>
        /// This method sets the internal DiagnosticsStatus variable and should be called each time your program needs to use 
        /// up to date values from recorder or pool
        /// </summary>
        internal void SetDiagnosticsStatus()
        {
            DiagnosticsStat lDiagnosticsStat;
            // Lock this object
            lock (m_lock)
            {
                // Uses the same grading as IntChannel.SetDiagnosticsStatus. A NaN value, a value
                // below AlarmLevelLow or a value at or above AlarmLevelHigh is Critical and stops
                // the scan. A value below WarningLevelLow or above WarningLevelHigh is Warning.
                // Any other value leaves the result as it was.
                lDiagnosticsStat = DiagnosticsStat.OK;
                for (int index = 0; index < m_PoolEntryInfos.Count; index++)
                {
                    double lPoolEntryValue = Helper.GetPoolEntryValue(m_PoolEntryInfos[index].Name);
                    if (Double.IsNaN(lPoolEntryValue))
                    {
                        lDiagnosticsStat = DiagnosticsStat.Critical;
                        break;
                    }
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

                // A Critical entry of the recorder returns before the channels are evaluated, so
                // their DiagnosticStatus values keep whatever the previous call left.
                if (lDiagnosticsStat == DiagnosticsStat.Critical)
                {
                    m_DiagnosticStatus = DiagnosticsStat.Critical;
                    return;
                }
                // Each channel is re-evaluated here, so one call refreshes the whole recorder.
                // Example: recorder entries OK, channel 1 Warning and channel 2 OK give Warning. A
                // Critical channel returns at once, and the channels after it are skipped.
                DiagnosticsStat lChannelStat = DiagnosticsStat.OK;
                IntChannel lChannel = null;
                if (m_Channels != null)
                {
                    for (int index = 0; index < m_Channels.Count; index++)
                    {
                        lChannel = m_Channels[index];
                        // A null slot ends the channel scan; the channels after it are not
                        // evaluated.
                        if (lChannel == null)
                        {
                            break;
                        }
                        lChannel.SetDiagnosticsStatus();
                        lChannelStat = lChannel.DiagnosticStatus;
                        if (lChannelStat == DiagnosticsStat.Critical)
                        {
                            m_DiagnosticStatus = DiagnosticsStat.Critical;
                            return;
                        }
                        else if (lChannelStat == DiagnosticsStat.Warning)
                        {
                            lDiagnosticsStat = lChannelStat;
                        }
                    }
                }
                // Reached only when neither the recorder nor any evaluated channel was Critical.
                m_DiagnosticStatus = lDiagnosticsStat;
            }
        }

        /// <summary>
        /// Dispose method of the object
        /// </summary>
        public void Dispose()
        {
            // The lock is reentrant for the same thread, so RemoveChannels can take it again
            // inside Dispose(bool).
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
                // Disposes and clears the channels first. The null assignment that follows makes
                // later RemoveChannels calls return early and makes SetDiagnosticsStatus skip the
                // channel loop.
                RemoveChannels();
                m_Channels = null;
                m_Recorder = null;
            }

            m_bDisposed = true;
        }

    }
}
