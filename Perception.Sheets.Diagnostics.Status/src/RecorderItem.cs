/*
 * Models one recorder inside a mainframe. It keeps the recorder and mainframe names, wraps each
 * channel in a ChannelItem and finds the recorder's temperature and fan pool entries.
 * FillPoolEntryNames builds the lookup pattern from both names, keeps only temperature and fan
 * entries and then refreshes each channel. SetDiagnosticsStatus grades the recorder's own entries
 * and then its channels, with Critical outranking Warning. MainframeItem makes both calls and
 * afterwards reads DiagnosticStatus and the two pool entry checks.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using DataSrcManager;

using Perception.Sheets.Diagnostics.Status.Properties;

namespace Perception.Sheets.Diagnostics.Status
{
  internal class RecorderItem : IDisposable
  {
    private string m_RecorderName;
    private string m_MainframeName;
    public DiagnosticsStat DiagnosticStatus { get; private set; }
    private List<ChannelItem> m_Channels = new List<ChannelItem>();


    /// <summary>
    /// Returns a copy, so callers get a snapshot that later refills cannot change.
    /// </summary>
    internal ReadOnlyCollection<PoolEntryInfo> PoolEntryInfos
    {
      get
      {
        return new ReadOnlyCollection<PoolEntryInfo>(new List<PoolEntryInfo>(m_PoolEntryInfos));
      }
    }

    private List<PoolEntryInfo> m_PoolEntryInfos = new List<PoolEntryInfo>();

    public string PhysicalName
    {
      get
      {
        return m_RecorderName;
      }
    }

    public RecorderItem(Perception.ILO.Engine.CtrlRecorder aRecorder)
    {
      m_RecorderName = aRecorder.PhysicalName;
      // The mainframe name is kept because the pool entry pattern is rooted at the mainframe.
      m_MainframeName = aRecorder.MainFrame.PhysicalName;

      foreach (Perception.ILO.Engine.CtrlChannel chnl in aRecorder.Channels)
      {
        m_Channels.Add(new ChannelItem(chnl));
      }
    }

    #region Pool Entries
    /// <summary>
    /// The recorder name is made valid and its "Recorder" part becomes "Module". The result goes
    /// under Hardware.&lt;mainframe&gt;, is made valid again and gets ".*", which lists every
    /// non-cyclic entry below that module. Returns true if this recorder's list or any channel's
    /// entries changed.
    /// </summary>
    internal bool FillPoolEntryNames()
    {
      //here we always have a recorder
      //and an input channel!!!
      List<PoolEntryInfo> newInfos = new List<PoolEntryInfo>();

      //for example: percdata.hw1.recorder0.sensor.temperature.value
      //unfortunately in percdata the name always "Recorder" instead of "RESATRON" or "OSILLOSCOPE" ...
      string s = Helper.MakeValidname(m_RecorderName);

      // always use module
      s = s.Replace(@"Recorder", @"Module");

      // with mainframes we need to ensure that power cycle is not influencing
      s = @"Hardware." + m_MainframeName + @"." + s;
      s = Helper.MakeValidname(s) + ".*";

      DataManager dataManager = new DataManagerClass();
      Array names;
      dataManager.PoolEntries.GetNames(s, PoolEntryType.PoolEntry_NonCyclic, out names);

      foreach (string name in names)
      {
        // Only names containing ".Temperature" or ".Fans" are kept; every other entry below the
        // module is ignored.
        if (name.Contains(@".Temperature"))
        {
          PoolEntryInfo info = new PoolEntryInfo();
          info.Name = name;

          // These are the same limits as the mainframe temperature entries: below -120 is
          // critical, below 0 is a warning, above 75 is a warning and 80 or more is critical.
          info.AlarmLevelLow = HardwareManager.TEMPERATURE_ALARMLEVEL_LOW;
          info.WarningLevelLow = HardwareManager.TEMPERATURE_WARNINGLEVEL_LOW;

          // currently we do not differentiate between c code mainframe and qpa mainframes here because anyhow the mainframes have higher warning levels (75/80)
          info.WarningLevelHigh = HardwareManager.TEMPERATURE_WARNINGLEVEL_HIGH;
          info.AlarmLevelHigh = HardwareManager.TEMPERATURE_ALARMLEVEL_HIGH;

          info.ToolTip = string.Format(Resources.IDS_TEMPERATURE_TOOLTIP, info.WarningLevelHigh, Environment.NewLine, info.AlarmLevelHigh);
          newInfos.Add(info);
        }
        else if (name.Contains(@".Fans"))
        {
          // Fan entries get only a tooltip here, so their grading rests on PoolEntryInfo's default
          // levels.
          PoolEntryInfo info = new PoolEntryInfo();
          info.Name = name;

          info.ToolTip = Resources.IDS_NO_POOLENTRY_INFO;

          newInfos.Add(info);
        }
      }

      bool result = false;

      // The list is swapped only when its content differs, so an unchanged lookup reports no
      // change.
      if (!PoolEntryInfoHelper.AreEqual(newInfos, m_PoolEntryInfos))
      {
        m_PoolEntryInfos = newInfos;
        result = true;
      }

      foreach (var channel in m_Channels)
      {
        // Uses |= so every channel is refilled even after a change has already been seen.
        result |= channel.FillPoolEntryNames();
      }

      return result;
    }

    private void RemoveChannels()
    {
      foreach (var channel in m_Channels)
      {
        // mark data of channels as invalid
        channel.Dispose();
      }

      // cleanup
      m_Channels.Clear();
    }

    /// <summary>
    /// Own entries come first. A NaN value, a value below the low alarm level or one at or above
    /// the high alarm level ends the loop as Critical. A value in either warning band sets Warning
    /// and the loop goes on. A Critical result skips the channels.
    /// </summary>
    internal void SetDiagnosticsStatus()
    {
      // Process main container section
      DiagnosticsStat status = DiagnosticsStat.OK;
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

      // If the diagnostics status is critical we do not need to check the channels because recorders are the underlying containers
      if (status == DiagnosticsStat.Critical)
      {
        DiagnosticStatus = DiagnosticsStat.Critical;
        return;
      }

      // Process sub container section
      DiagnosticsStat tmpStatus = DiagnosticsStat.OK;
      // Each channel is graded before its status is read. The first Critical channel decides the
      // result, and a Warning channel raises an OK status.
      foreach (ChannelItem chitem in m_Channels)
      {
        chitem.SetDiagnosticsStatus();
        tmpStatus = chitem.DiagnosticStatus;
        if (tmpStatus == DiagnosticsStat.Critical)
        {
          DiagnosticStatus = DiagnosticsStat.Critical;
          return;
        }

        if (tmpStatus == DiagnosticsStat.Warning)
          status = tmpStatus;
      }

      DiagnosticStatus = status;
    }

    /// <summary>
    /// True only when every channel reports its entries present and the recorder itself has at
    /// least one. MainframeItem uses this to decide whether to keep retrying.
    /// </summary>
    internal bool HasPoolEntries()
    {
      foreach (var channel in m_Channels)
      {
        if (!channel.HasPoolEntries())
          return false;
      }

      return m_PoolEntryInfos.Count > 0;
    }

    /// <summary>
    /// True if the recorder or any of its channels has at least one entry.
    /// </summary>
    internal bool HasAnyPoolEntries()
    {
      if (m_PoolEntryInfos.Count > 0)
        return true;

      foreach (var channel in m_Channels)
      {
        if (channel.HasAnyPoolEntries())
          return true;
      }

      return false;
    }

    /// <summary>
    /// A null or empty name never matches.
    /// </summary>
    internal bool IsSameName(string aRecorderName)
    {
      if (string.IsNullOrEmpty(aRecorderName))
        return false;

      return m_RecorderName == aRecorderName;
    }
    #endregion

    #region IDisposable Members

    bool m_bDisposed;
    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Disposes each channel and clears the list; unlike MainframeItem, the list itself stays
    /// non-null.
    /// </summary>
    protected virtual void Dispose(bool isDisposing)
    {
      if (m_bDisposed)
        return;

      if (isDisposing)
      {
        RemoveChannels();
      }

      m_bDisposed = true;
    }
    #endregion

    /// <summary>
    /// Joins the entries of all channels in channel order; the recorder's own entries are not
    /// included.
    /// </summary>
    internal List<PoolEntryInfo> GetChannelPoolEntries()
    {
      List<PoolEntryInfo> names = new List<PoolEntryInfo>();
      foreach (var channel in m_Channels)
      {
        names.AddRange(channel.GetPoolEntries());
      }

      return names;
    }
  }
}
