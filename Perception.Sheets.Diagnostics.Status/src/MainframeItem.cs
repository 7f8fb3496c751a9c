/*
 * Models one mainframe for the hardware status view. It stores the physical name, builds a
 * RecorderItem for each recorder and looks up the mainframe's fan and system pool entries in the
 * data manager. FillPoolEntryNames collects those entries with their alarm and warning levels and
 * then refreshes every recorder. UpdatePoolEntriesTimeout repeats that refresh while entries are
 * still missing in the first two minutes. SetDiagnosticsStatus grades the current values against
 * the levels and then folds in the recorders, with Critical outranking Warning and Warning
 * outranking OK.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;

using DataSrcManager;

using Perception.Sheets.Diagnostics.Status.Properties;

namespace Perception.Sheets.Diagnostics.Status
{
  internal class MainframeItem : IDisposable
  {
    private string m_MainframeName;
    public DiagnosticsStat DiagnosticStatus { get; private set; }
    private List<RecorderItem> m_Recorders = new List<RecorderItem>();

    // only for mainframe
    private List<PoolEntryInfo> m_PoolEntryInfos = new List<PoolEntryInfo>();

    /// <summary>
    /// Wraps the current list without copying it. FillPoolEntryNames replaces m_PoolEntryInfos
    /// instead of changing it, so a collection returned earlier keeps showing the entries from
    /// before a refresh.
    /// </summary>
    internal ReadOnlyCollection<PoolEntryInfo> PoolEntryInfos
    {
      get
      {
        return new ReadOnlyCollection<PoolEntryInfo>(m_PoolEntryInfos);
      }
    }

    public string PhysicalName
    {
      get
      {
        return m_MainframeName;
      }
    }

    /// <summary>
    /// Runs from creation. UpdatePoolEntriesTimeout reads its elapsed time to stop retrying the
    /// pool entry lookup after two minutes.
    /// </summary>
    private Stopwatch m_Timeout = Stopwatch.StartNew();

    public MainframeItem(Perception.ILO.Engine.CtrlMainFrame aMainframe)
    {
      m_MainframeName = aMainframe.PhysicalName;

      foreach (Perception.ILO.Engine.CtrlRecorder rec in aMainframe.Recorders)
      {
        m_Recorders.Add(new RecorderItem(rec));
      }

      // fill pool entries (only for mainframes)
      FillPoolEntryNames();

      m_Timeout.Start();
    }

    /// <summary>
    /// Rebuilds the mainframe's own entry list from two patterns, one below the Fans node and one
    /// below the System node. Returns true if that list or any recorder's entries differ from
    /// before.
    /// </summary>
    private bool FillPoolEntryNames()
    {
      List<PoolEntryInfo> newInfos = new List<PoolEntryInfo>();

      //for example: percdata.hw1.fans.fanspeedactual.value
      string s = "Hardware." + m_MainframeName + ".Fans";

      s = Helper.MakeValidname(s) + ".*";

      DataManager dataManager = new DataManagerClass();
      Array names;
      dataManager.PoolEntries.GetNames(s, PoolEntryType.PoolEntry_NonCyclic, out names);

      foreach (string name in names)
      {
        PoolEntryInfo info = new PoolEntryInfo();
        info.Name = name;

        if (name.Contains(@"Fans"))
        {
          info.ToolTip = Resources.IDS_FAN_TOOLTIP;

          info.AlarmLevelLow = 1;
          info.WarningLevelLow = 2;

          // For fans, a value below 1 is critical and a value below 2 is a warning. For example,
          // 1.5 gives Warning and 0 gives Critical.
          info.WarningLevelHigh = 100000;
          info.AlarmLevelHigh = 2000000;
        }
        else
        {
          info.ToolTip = Resources.IDS_NO_POOLENTRY_INFO;
        }

        newInfos.Add(info);
      }

      s = "Hardware." + m_MainframeName + ".System";

      s = Helper.MakeValidname(s) + ".*";
      dataManager.PoolEntries.GetNames(s, PoolEntryType.PoolEntry_NonCyclic, out names);

      foreach (string name in names)
      {
        PoolEntryInfo info = new PoolEntryInfo();
        info.Name = name;

        if (name.Contains(@"Temp"))
        {
          info.AlarmLevelLow = HardwareManager.TEMPERATURE_ALARMLEVEL_LOW;
          info.WarningLevelLow = HardwareManager.TEMPERATURE_WARNINGLEVEL_LOW;

          info.WarningLevelHigh = HardwareManager.TEMPERATURE_WARNINGLEVEL_HIGH;
          info.AlarmLevelHigh = HardwareManager.TEMPERATURE_ALARMLEVEL_HIGH;

          info.ToolTip = string.Format(Resources.IDS_TEMPERATURE_TOOLTIP, info.WarningLevelHigh, Environment.NewLine, info.AlarmLevelHigh);
        }
        else
        {
          // Other system entries get only the high limits here; their low limits keep whatever
          // PoolEntryInfo holds by default.
          info.WarningLevelHigh = HardwareManager.TEMPERATURE_WARNINGLEVEL_HIGH;
          info.AlarmLevelHigh = HardwareManager.TEMPERATURE_ALARMLEVEL_HIGH;

          info.ToolTip = Resources.IDS_NO_POOLENTRY_INFO;
        }

        newInfos.Add(info);
      }

      bool result = false;

      // The list is swapped only when its content differs, so the result reports a real change
      // that HardwareManager turns into a PoolEntriesChanged event.
      if (!PoolEntryInfoHelper.AreEqual(newInfos, m_PoolEntryInfos))
      {
        m_PoolEntryInfos = newInfos;
        result = true;
      }

      //fill the recorders
      foreach (var recorder in m_Recorders)
      {
        // Uses |= and not || so every recorder is refilled even after an earlier one has already
        // reported a change.
        result |= recorder.FillPoolEntryNames();
      }

      return result;
    }

    /// <summary>
    /// True if the mainframe or any of its recorders has at least one entry; HardwareManager shows
    /// only mainframes for which this holds.
    /// </summary>
    internal bool HasAnyPoolEntries()
    {
      //HW Status information is done by mainframes and recorders!
      // main container section
      if (m_PoolEntryInfos.Count > 0)
        return true;

      // sub container section
      foreach (var recorder in m_Recorders)
      {
        if (recorder.HasAnyPoolEntries())
          return true;
      }

      return false;
    }

    internal RecorderItem GetRecorderItem(string aRecorderName)
    {
      if (m_Recorders == null)
        return null;

      foreach (var rec in m_Recorders)
      {
        if (rec.IsSameName(aRecorderName))
          return rec;
      }

      return null;
    }

    /// <summary>
    /// Refills while under two minutes have passed and the tree is not fully populated. Returning
    /// true asks HardwareManager to start its timer again, and bChanged reports whether this refill
    /// changed anything.
    /// </summary>
    internal bool UpdatePoolEntriesTimeout(ref bool bChanged)
    {
      if (m_Timeout.Elapsed.TotalMinutes < 2 && !HasPoolEntries())
      {
        bChanged = FillPoolEntryNames();
        return true;
      }

      return false;
    }

    /// <summary>
    /// Stricter than HasAnyPoolEntries: every recorder must report its entries present and the
    /// mainframe's own list must be non-empty, so a single empty recorder makes it false.
    /// </summary>
    private bool HasPoolEntries()
    {
      foreach (RecorderItem recorder in m_Recorders)
      {
        if (!recorder.HasPoolEntries())
          return false;
      }

      return m_PoolEntryInfos.Count > 0;
    }

    public void RemoveRecorders()
    {
      if (m_Recorders == null)
        return;

      for (int i = 0; i < m_Recorders.Count; i++)
      {
        // mark data of recorders as invalid
        m_Recorders[i].Dispose();
      }

      m_Recorders.Clear();
    }

    /// <summary>
    /// For temperature entries, 77 lies above 75 and below 80 and gives Warning. A value of 80 or
    /// 85 gives Critical, exactly 75 stays OK, and a missing value (NaN) is Critical.
    /// </summary>
    internal void SetDiagnosticsStatus()
    {
      DiagnosticsStat status = DiagnosticsStat.OK;
      // process main container section
      for (int i = 0; i < m_PoolEntryInfos.Count; ++i)
      {
        double value = Helper.GetPoolEntryValue(m_PoolEntryInfos[i].Name);

        // If no pool entry value is available, the state is critical
        if (double.IsNaN(value))
        {
          status = DiagnosticsStat.Critical;
          break;
        }

        if (value < m_PoolEntryInfos[i].AlarmLevelLow)
        {
          status = DiagnosticsStat.Critical;
          break;
        }

        if (value < m_PoolEntryInfos[i].WarningLevelLow)
        {
          status = DiagnosticsStat.Warning;
          // A warning does not end the loop, so a later entry can still raise the status to
          // Critical.
          continue;
        }

        if (value > m_PoolEntryInfos[i].WarningLevelHigh)
        {
          if (value < m_PoolEntryInfos[i].AlarmLevelHigh)
          {
            status = DiagnosticsStat.Warning;
            continue;
          }

          status = DiagnosticsStat.Critical;
          break;
        }
      }

      // if the diagnostics status is critical we do not need to check the channels because mainframe are the underlying containers.

      if (status == DiagnosticsStat.Critical)
      {
        DiagnosticStatus = DiagnosticsStat.Critical;
        return;
      }

      // process sub container section
      DiagnosticsStat tmpStatus = DiagnosticsStat.OK;
      // After Dispose the list is null, and then only the mainframe's own entries decide the
      // status.
      if (m_Recorders != null)
      {
        for (int i = 0; i < m_Recorders.Count; i++)
        {
          m_Recorders[i].SetDiagnosticsStatus();
          tmpStatus = m_Recorders[i].DiagnosticStatus;
          if (tmpStatus == DiagnosticsStat.Critical)
          {
            DiagnosticStatus = DiagnosticsStat.Critical;
            return;
          }

          // A Warning recorder raises the status, but an OK recorder never lowers an earlier
          // Warning.
          if (tmpStatus == DiagnosticsStat.Warning)
            status = tmpStatus;
        }
      }

      DiagnosticStatus = status;
    }

    internal bool HasSameName(string cMainframeName)
    {
      // A null or empty name never matches, whatever this mainframe is called.
      if (string.IsNullOrEmpty(cMainframeName))
        return false;

      return cMainframeName == m_MainframeName;
    }

    #region IDisposable Members

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    bool m_bDisposed;
    protected virtual void Dispose(bool isDisposing)
    {
      if (m_bDisposed)
        return;

      if (isDisposing)
      {
        RemoveRecorders();
        m_Recorders = null;
      }

      m_bDisposed = true;
    }

    #endregion

    internal void UpdateRecorders(IRecordersUpdateCallback callback)
    {
      // The callback gets a copy of the recorder list, so later changes here do not affect it.
      callback.UpdateRecorders(PhysicalName, new ReadOnlyCollection<RecorderItem>(new List<RecorderItem>(m_Recorders)));
    }
  }
}
