using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Forms;

using Perception;
using Perception.Interfaces;
using Perception.Common;
using Perception.Win32;

using Perception.ILO.Engine;

using Perception.Sheets.Diagnostics.Status.Properties;

using DataSrcManager;

namespace Perception.Sheets.Diagnostics.Status
{
  /// <summary>
  /// The HardwareManager is responsible for updating the list of Mainframes and the
  /// list of the corresponding replacement ITEMs...
  /// </summary>
  public class HardwareManager : IDisposable
  {
    /// <summary>
    /// Alarm level for temperature sensor -120 °C
    /// </summary>
    /// Info: This value might show that the temperature sensor has no value present
    internal const double TEMPERATURE_ALARMLEVEL_LOW = -120;

    /// <summary>
    /// Warning level for temperature sensor 0 °C
    /// </summary>
    /// Info: This value should never occur except no device is present
    internal const double TEMPERATURE_WARNINGLEVEL_LOW = 0;

    /// <summary>
    /// Warning level for temperature sensor 75 °C
    /// </summary>
    internal const double TEMPERATURE_WARNINGLEVEL_HIGH = 75;

    /// <summary>
    /// Alarm level for temperature sensor 80 °C
    /// </summary>
    internal const double TEMPERATURE_ALARMLEVEL_HIGH = 80; // when fans have a normal speed of >3000rpm and a SlewRate of 400rpm

    /// <summary>
    /// Is used to detect if we are disposed or still disposing.
    /// </summary>
    internal bool IsDisposed
    {
      get;
      private set;
    }

    /// <summary>
    /// Is used to detect if we are disposed or still disposing.
    /// </summary>
    internal bool Disposing
    {
      get;
      private set;
    }

    private Perception.ILO.Engine.CtrlAcquisitionSystem m_AcqSystem;
    private System.Timers.Timer m_HardwareChangedTimer = null;
    private System.Timers.Timer m_DiagnosticStatusUpdateTimer = null;

    /// <summary>
    /// raised if the hardware changed.
    /// </summary>
    public event EventHandler HardwareChanged;

    /// <summary>
    /// raised if the diagnostics status changed.
    /// </summary>
    public event EventHandler DiagnosticsStatusUpdated;

    /// <summary>
    /// raised if the poolentries of a mainframe changed.
    /// </summary>
    /// <remarks>
    ///   The String is the MainframeName.
    /// </remarks>
    public event EventHandler<GenericEventArgs<string>> PoolEntriesChanged;

    /// <summary>
    /// Returs a list of all MainframeItems that have PoolEntries.
    /// </summary>
    private ReadOnlyCollection<MainframeItem> Mainframes
    {
      get
      {
        lock (m_lock)
        {
          // Copies the filtered list under the lock so callers can enumerate it while hardware
          // events change m_Mainframes. Mainframes without any pool entries are left out. The lock
          // is re-entrant, so callers that already hold m_lock can read this.
          List<MainframeItem> result = new List<MainframeItem>(m_Mainframes.Where(x => x.HasAnyPoolEntries()));
          return new ReadOnlyCollection<MainframeItem>(result);
        }
      }
    }

    private List<MainframeItem> m_Mainframes = new List<MainframeItem>();
    private object m_lock = new object();

    /// <summary>
    /// The hardware timer is one-shot and starts disabled. Its 8000 ms interval is always replaced
    /// by 2000 in StartTimer before it first runs.
    /// </summary>
    public HardwareManager()
    {
      Disposing = false;
      IsDisposed = false;

      m_HardwareChangedTimer = new System.Timers.Timer();
      m_HardwareChangedTimer.Elapsed += new System.Timers.ElapsedEventHandler(HardwareChangedTimer);
      m_HardwareChangedTimer.Interval = 8000;
      m_HardwareChangedTimer.Enabled = false;
      m_HardwareChangedTimer.AutoReset = false;

      // The diagnostics timer is one-shot and is restarted at the end of each tick, so ticks never
      // overlap. The effective period is 30 s plus the time spent rating.
      m_DiagnosticStatusUpdateTimer = new System.Timers.Timer();
      m_DiagnosticStatusUpdateTimer.Elapsed += new System.Timers.ElapsedEventHandler(UpdateDiagnosticsTimeout);
      m_DiagnosticStatusUpdateTimer.Interval = 30000;
      m_DiagnosticStatusUpdateTimer.AutoReset = false;

      // This starts before InitHardware, so a tick that comes before the lists are filled rates
      // nothing.
      m_DiagnosticStatusUpdateTimer.Start();
    }

    internal void UpdateMainframes(IMainframeUpdateCallback callback)
    {
      lock (m_lock)
      {
        callback.UpdateMainframes(this.Mainframes);
      }
    }

    /// <summary>
    /// Disposal is checked again after taking the lock because Dispose can start while this thread
    /// waits for it. Events are raised after the lock is released.
    /// </summary>
    private void HardwareChangedTimer(object sender, System.Timers.ElapsedEventArgs e)
    {
      //DiagnosticsManager aka UiCodeLogic is no longer a singleton!!!
      if (IsDisposed || Disposing)
        return;

      List<string> changedList = new List<string>();
      int mainframeCountBeforeTimeoutFilling = 0;
      int mainframeCountAfterTimeoutFilling = 0;

      lock (m_lock)
      {
        try
        {
          if (IsDisposed || Disposing)
            return;

          bool needNextTimer = false;

          // HardwareChanged depends only on this count. For example, a mainframe whose entries
          // show up only after it connects moves the count from 0 to 1.
          mainframeCountBeforeTimeoutFilling = GetMainframesWithPoolEntriesCount();

          foreach (var ctrlMainframe in m_Mainframes)
          {
            bool isChanged = false;
            // This is true while any mainframe is under 2 minutes old and still lacks entries.
            // That keeps the timer polling every 2 s until then.
            needNextTimer |= ctrlMainframe.UpdatePoolEntriesTimeout(ref isChanged);
            if (isChanged)
            {
              changedList.Add(ctrlMainframe.PhysicalName);
            }
          }

          mainframeCountAfterTimeoutFilling = GetMainframesWithPoolEntriesCount();

          //if some pool entries for some mainframes are still missing
          if (needNextTimer)
          {
            StartTimer();
          }
        }
        catch (Exception ex)
        {
          percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
        }
      }

      //if mainframes 'appear' !!!! After the timeout !!!! During the first call we don't know anything about hardware.
      if (mainframeCountBeforeTimeoutFilling != mainframeCountAfterTimeoutFilling)
      {
        HardwareChanged?.Invoke(this, new EventArgs());
      }

      foreach (string mf in changedList)
      {
        PoolEntriesChanged?.Invoke(this, new GenericEventArgs<string>(mf));
      }
    }

    private int GetMainframesWithPoolEntriesCount()
    {
      return m_Mainframes.Count(x => x.HasAnyPoolEntries());
    }

    /// <summary>
    /// An early return here skips the finally block, so the timer stops for good once disposal has
    /// begun. Any error from rating or from a listener is swallowed, and the timer still restarts.
    /// </summary>
    private void UpdateDiagnosticsTimeout(object sender, System.Timers.ElapsedEventArgs e)
    {
      //DiagnosticsManager aka UiCodeLogic is no longer a singleton!!!
      if (IsDisposed || Disposing)
        return;

      try
      {
        lock (m_lock)
        {
          if (IsDisposed || Disposing)
            return;

          try
          {
            SetDiagnosticsStatus();
            // Listeners run while m_lock is held.
            DiagnosticsStatusUpdated?.Invoke(this, new EventArgs());
          }
          catch
          {
          }
          finally
          {
            //just to be sure to update this timer necessarily even in the case of a program error
            m_DiagnosticStatusUpdateTimer.Start();
          }
        }
      }
      catch (Exception ex)
      {
        percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
      }
    }

    /// <summary>
    /// Should be called once from the Inf framework.
    /// </summary>
    internal void InitHardware()
    {
      try
      {
        // Failures are reported, not thrown. If Create fails, m_AcqSystem stays null and the lists
        // stay empty.
        m_AcqSystem = CtrlAcquisitionSystemFactory.Create();
        Hook();
        InitMainframeLists();
      }
      catch (Exception ex)
      {
        percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
      }
    }

    private void Hook()
    {
      // Unsubscribing first means repeated calls never subscribe twice. Removal matches by target
      // and method, so a new delegate instance removes the old one.
      UnHook();
      if (m_AcqSystem != null)
      {
        m_AcqSystem.MainFrames.MainFrameConnected += new Perception.ILO.Engine.CtrlMainFrames.MainFrameConnectedDelegate(MainFrames_MainFrameConnected);
        m_AcqSystem.MainFrames.MainFrameDisconnected += new Perception.ILO.Engine.CtrlMainFrames.MainFrameDisconnectedDelegate(MainFrames_MainFrameDisconnected);
      }
    }

    private void UnHook()
    {
      if (m_AcqSystem != null)
      {
        m_AcqSystem.MainFrames.MainFrameConnected -= new Perception.ILO.Engine.CtrlMainFrames.MainFrameConnectedDelegate(MainFrames_MainFrameConnected);
        m_AcqSystem.MainFrames.MainFrameDisconnected -= new Perception.ILO.Engine.CtrlMainFrames.MainFrameDisconnectedDelegate(MainFrames_MainFrameDisconnected);
      }
    }

    private MainframeItem GetMainframe(Perception.ILO.Engine.CtrlMainFrame aMainframe)
    {
      if (aMainframe != null)
      {
        return GetMainframe(aMainframe.PhysicalName);
      }
      return null;
    }

    //getting a Mainframe by name
    internal MainframeItem GetMainframe(string cMainframeName)
    {
      try
      {
        lock (m_lock)
        {
          foreach (MainframeItem item in m_Mainframes)
          {
            if (item.HasSameName(cMainframeName))
              return item;
          }
        }
      }
      catch (Exception ex)
      {
        percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
      }
      return null;
    }

    private void MainFrames_MainFrameDisconnected(object sender, Perception.ILO.Engine.CtrlMainFrame MainFrame)
    {
      try
      {
        MainframeRemoved(MainFrame);
      }
      catch (Exception ex)
      {
        percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
      }
    }

    private void MainFrames_MainFrameConnected(object sender, Perception.ILO.Engine.CtrlMainFrame MainFrame)
    {
      try
      {
        MainframeAdded(MainFrame);
      }
      catch (Exception ex)
      {
        percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
      }
    }

    /// <summary>
    /// The timer starts even when nothing new was added, so a mainframe whose entries appear later
    /// is picked up by the timeout polling.
    /// </summary>
    private void MainframeAdded(CtrlMainFrame mf)
    {
      if (IsDisposed || Disposing)
        return;

      if (AddMainframe(mf))
      {
        HardwareChanged?.Invoke(this, new EventArgs());
      }

      StartTimer();
    }

    /// <summary>
    /// This returns true only for a newly added mainframe that already has pool entries. A second
    /// connect for a known name is ignored.
    /// </summary>
    private bool AddMainframe(CtrlMainFrame mf)
    {
      lock (m_lock)
      {
        try
        {
          if (IsDisposed || Disposing)
            return false;

          MainframeItem item = GetMainframe(mf);
          if (item == null)
          {
            item = new MainframeItem(mf);
            m_Mainframes.Add(item);

            return item.HasAnyPoolEntries();
          }
        }
        catch (Exception ex)
        {
          percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
        }
      }

      return false;
    }

    private void MainframeRemoved(CtrlMainFrame mainFrame)
    {
      if (IsDisposed || Disposing)
        return;

      if (RemoveMainframe(mainFrame))
      {
        HardwareChanged?.Invoke(this, new EventArgs());
      }
    }

    /// <summary>
    /// The event is raised only if the removed item had entries, matching what the Mainframes
    /// property showed to listeners.
    /// </summary>
    private bool RemoveMainframe(CtrlMainFrame mainFrame)
    {
      bool hasPoolEntries = false;
      lock (m_lock)
      {
        try
        {
          if (IsDisposed || Disposing)
            return false;

          MainframeItem item = GetMainframe(mainFrame);
          if (item == null)
            return false;

          hasPoolEntries = item.HasAnyPoolEntries();
          m_Mainframes.Remove(item);
          item.Dispose();
          item = null;
        }
        catch (Exception ex)
        {
          percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
        }
      }
      return hasPoolEntries;
    }

    //we filter some events so we need to wait after the last event and then run the method
    private void StartTimer()
    {
      lock (m_lock)
      {
        if (IsDisposed || Disposing)
          return;

        if (!m_HardwareChangedTimer.Enabled)
        {
          //after 2 secs we make an update in any case
          //if an event has fired in the meantime this timer will be re-inited there
          m_HardwareChangedTimer.Interval = 2000;
          m_HardwareChangedTimer.Start();
        }
      }
    }

    /// <summary>
    /// The item list is disposed and rebuilt without raising HardwareChanged itself. Listeners hear
    /// about changes only through the timer run that follows.
    /// </summary>
    private void InitMainframeLists()
    {
      lock (m_lock)
      {
        RemoveMainframes();

        if (m_AcqSystem == null)
          return;

        foreach (CtrlMainFrame mf in m_AcqSystem.MainFrames)
        {
          AddMainframe(mf);
        }

        StartTimer();
      }
    }

    internal void SetDiagnosticsStatus()
    {
      try
      {
        lock (m_lock)
        {
          if (IsDisposed || Disposing)
            return;

          foreach (var mainframe in Mainframes)
          {
            try
            {
              mainframe.SetDiagnosticsStatus();
            }
            catch (Exception ex)
            {
              percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
            }
          }
        }
      }
      catch (Exception ex)
      {
        percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
      }
    }

    /// <summary>
    /// Removes all Mainframes.
    /// </summary>
    public void RemoveMainframes()
    {
      lock (m_lock)
      {
        // Only IsDisposed is checked, not Disposing, so Dispose can still clear the list while
        // Disposing is true.
        if (IsDisposed)
          return;

        try
        {
          if (m_Mainframes == null)
            return;

          foreach (var mainframe in m_Mainframes)
          {
            // data of mainframes should be marked as invalid
            mainframe.Dispose();
          }

          m_Mainframes.Clear();
        }
        catch (Exception ex)
        {
          percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
        }
      }
    }

    internal void RefreshAll()
    {
      // This relies on the WinForms cursor. The previous cursor is restored even if the rebuild
      // throws.
      Cursor previous = Cursor.Current;
      try
      {
        Cursor.Current = Cursors.WaitCursor;
        InitMainframeLists();
      }
      finally
      {
        Cursor.Current = previous;
      }
    }

    #region IDisposable Members

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Disposing is set first so timer ticks and hardware events already in progress see it and
    /// return. This method does not take m_lock.
    /// </summary>
    protected virtual void Dispose(bool isDisposing)
    {
      if (IsDisposed)
        return;

      Disposing = true;

      if (isDisposing)
      {
        m_HardwareChangedTimer.Enabled = false;
        m_HardwareChangedTimer.Elapsed -= new System.Timers.ElapsedEventHandler(HardwareChangedTimer);
        m_HardwareChangedTimer.Dispose();
        m_HardwareChangedTimer = null;

        m_DiagnosticStatusUpdateTimer.Enabled = false;
        m_DiagnosticStatusUpdateTimer.Elapsed -= new System.Timers.ElapsedEventHandler(UpdateDiagnosticsTimeout);
        m_DiagnosticStatusUpdateTimer.Dispose();
        m_DiagnosticStatusUpdateTimer = null;

        UnHook();

        RemoveMainframes();
        m_AcqSystem = null;

        // Clearing the event fields releases the listeners.
        HardwareChanged = null;
        DiagnosticsStatusUpdated = null;
        PoolEntriesChanged = null;
      }

      IsDisposed = true;
      Disposing = false;
    }

    #endregion

    internal void SelectRecorders(string aMainframeName, IRecordersUpdateCallback callback)
    {
      lock (m_lock)
      {
        if (IsDisposed || Disposing)
          return;

        MainframeItem mainframe = GetMainframe(aMainframeName);
        if (mainframe != null)
        {
          mainframe.UpdateRecorders(callback);
        }
      }
    }
  }
}
