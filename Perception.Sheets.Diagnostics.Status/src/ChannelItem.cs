/*
 * Tracks the health of one hardware channel by looking up its measured pool entries and comparing
 * their current values against warning and alarm levels. The constructor captures the channel,
 * recorder and mainframe names. FillPoolEntryNames uses them to rebuild the entry list and reports
 * whether it changed. SetDiagnosticsStatus then reads each entry's value and sets
 * DiagnosticStatus. Callers should refill the entries before evaluating, since an empty list
 * always yields OK.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Perception.ILO.Engine;
using Perception.Sheets.Diagnostics.Status.Properties;

namespace Perception.Sheets.Diagnostics.Status
{
    class ChannelItem : IDisposable
    {
        #region Private members

        bool m_bDisposed;

        string m_ChannelName;

        string m_RecorderName;

        string m_MainframeName;

        /// <summary>
        /// Replaced as a whole by FillPoolEntryNames, read by SetDiagnosticsStatus, copied out by
        /// GetPoolEntries and cleared on Dispose.
        /// </summary>
        List<PoolEntryInfo> m_PoolEntryInfos = new List<PoolEntryInfo>();

        public DiagnosticsStat DiagnosticStatus { get; private set; }

        #endregion

        #region public functions

        /// <summary>
        /// The names are read once here, so later renames of the channel are not seen. The status
        /// starts as OK until SetDiagnosticsStatus runs.
        /// </summary>
        public ChannelItem(CtrlChannel aChannel)
        {
            m_ChannelName = aChannel.PhysicalName;
            m_RecorderName = aChannel.Recorder.PhysicalName;
            m_MainframeName = aChannel.Recorder.MainFrame.PhysicalName;
            DiagnosticStatus = DiagnosticsStat.OK;
        }

        /// <summary>
        /// Builds a fresh list and swaps it in only when PoolEntryInfoHelper.AreEqual finds a
        /// difference. The return value tells the caller whether the entry set changed.
        /// </summary>
        internal bool FillPoolEntryNames()
        {
            List<PoolEntryInfo> aPoolEntryInfos = new List<PoolEntryInfo>();
            
            string aRecName = Helper.MakeValidname(m_RecorderName);
            string aChanName = Helper.MakeValidname(m_ChannelName);
            // The pattern is built from the mainframe, recorder and channel names and ends in
            // ".*", so it selects every measured entry under that channel's path.
            string alike = "Hardware." + m_MainframeName + "." + aRecName + "." + aChanName;
            alike = Helper.MakeValidname(alike) + ".*";

            DataSrcManager.DataManager aDataMan = new DataSrcManager.DataManagerClass();
            Array aNames;
            aDataMan.PoolEntries.GetNames(alike, DataSrcManager.PoolEntryType.PoolEntryMeasured, out aNames);

            foreach (string aName in aNames)
            {
                PoolEntryInfo aInfo = new PoolEntryInfo();
                aInfo.Name = aName;
                
                // Only temperature entries get explicit thresholds and a tooltip showing the high
                // warning and alarm levels.
                if (aName.Contains(".Temperature"))
                {
                    aInfo.AlarmLevelLow = HardwareManager.TEMPERATURE_ALARMLEVEL_LOW;
                    aInfo.WarningLevelLow = HardwareManager.TEMPERATURE_WARNINGLEVEL_LOW;
                    aInfo.WarningLevelHigh = HardwareManager.TEMPERATURE_WARNINGLEVEL_HIGH; // warnung
                    aInfo.AlarmLevelHigh = HardwareManager.TEMPERATURE_ALARMLEVEL_HIGH;   // Alarm
                    aInfo.ToolTip = string.Format(Resources.IDS_TEMPERATURE_TOOLTIP, aInfo.WarningLevelHigh, Environment.NewLine, aInfo.AlarmLevelHigh);
                    aPoolEntryInfos.Add(aInfo);
                    continue;
                }

                // Fan entries are kept with only a placeholder tooltip. Every other matching name
                // is dropped.
                if (aName.Contains(".Fans"))
                {
                    aInfo.ToolTip = Resources.IDS_NO_POOLENTRY_INFO;

                    aPoolEntryInfos.Add(aInfo);
                }
            }

            if (!PoolEntryInfoHelper.AreEqual(aPoolEntryInfos, m_PoolEntryInfos))
            {
                m_PoolEntryInfos = aPoolEntryInfos;
                return true;
            }

            return false;
        }

       

        internal bool HasPoolEntries()
        {
            return m_PoolEntryInfos.Count > 0;
        }

        internal bool HasAnyPoolEntries()
        {
            return HasPoolEntries();
        }

        /// <summary>
        /// Checks entries in order. A NaN value, a value below AlarmLevelLow, or a value at or
        /// above AlarmLevelHigh gives Critical and stops the loop. Values below WarningLevelLow, or
        /// above WarningLevelHigh but below AlarmLevelHigh, give Warning. A later normal entry does
        /// not reset that Warning. For example, a value equal to AlarmLevelHigh is Critical, while
        /// one just below it is Warning.
        /// </summary>
        internal void SetDiagnosticsStatus()
        {
            DiagnosticsStat aDiagStatus = DiagnosticsStat.OK;
            
            // check for PoolEntry alarms, e.g temperature
            for (int i = 0; i < m_PoolEntryInfos.Count; i++)
            {
                double aVal = Helper.GetPoolEntryValue(m_PoolEntryInfos[i].Name);
                // An unreadable value is treated as the worst case.
                if (double.IsNaN(aVal))
                {
                    aDiagStatus = DiagnosticsStat.Critical;
                    break;
                }

                if (aVal < m_PoolEntryInfos[i].AlarmLevelLow)
                {
                    aDiagStatus = DiagnosticsStat.Critical;
                    break;
                }

                if (aVal < m_PoolEntryInfos[i].WarningLevelLow)
                {
                    aDiagStatus = DiagnosticsStat.Warning;
                    continue;
                }

                if (aVal > m_PoolEntryInfos[i].WarningLevelHigh)
                {
                    if (aVal < m_PoolEntryInfos[i].AlarmLevelHigh)
                    {
                        aDiagStatus = DiagnosticsStat.Warning;
                        continue;
                    }
                    
                    aDiagStatus = DiagnosticsStat.Critical; // ACHTUNG!!
                    break;
                }
            }

            if (aDiagStatus == DiagnosticsStat.Critical)
            {
                DiagnosticStatus = DiagnosticsStat.Critical;
                return;
            }

            DiagnosticStatus = aDiagStatus;
        }

        #endregion

        #region private functions

        #region IDisposable members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The m_bDisposed flag makes repeated calls do nothing. The list is cleared only on the
        /// explicit Dispose path.
        /// </summary>
        protected virtual void Dispose(bool isDisposing)
        {
            if (m_bDisposed)
                return;
            
            if (isDisposing)
            {
                m_PoolEntryInfos.Clear();
            }

            m_bDisposed = true;
        }

        #endregion

        /// <summary>
        /// Returns a new list, so callers cannot add or remove entries in the internal list.
        /// </summary>
        internal IEnumerable<PoolEntryInfo> GetPoolEntries()
        {
            return new List<PoolEntryInfo>(m_PoolEntryInfos);
        }

        #endregion
    }
}
