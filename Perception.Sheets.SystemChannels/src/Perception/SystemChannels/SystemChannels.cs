/*
 * Defines system channels (named values with units, a category and a display range) and records
 * their values during a measurement. SystemChannels is a process-wide registry. Channels can be
 * added at any time, but they are routed into a SystemChannelCategory only while the state is not
 * Idle. Each category is keyed by its upper-cased name and has its own recorder in the recording
 * taken from the engine manager. A category writes a channel's current value on attachment and
 * then each ValueChanged sample as a time/value row. StopMeasurement removes every listed channel
 * from its category, disposing categories that become empty. MemoryTracker feeds two memory
 * channels on a one-minute timer.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using PerceptionCommon;
using Perception;
using Perception.Common;
using Perception.Win32;
using Engine = Perception.ILO.Engine;

namespace Perception.SystemChannels
{
    /// <summary>
    /// Carries one sample. NaN as SampleTime means no time was given, and the receiving category
    /// substitutes the current measurement time.
    /// </summary>
    public class ValueEventArgs : EventArgs
    {
        public double SampleTime { get; private set; }
        public double Value { get; private set; }
        public ValueEventArgs(double value)
            : this(double.NaN, value)
        { }
        public ValueEventArgs(double dTime, double value)
        {
            SampleTime = dTime;
            Value = value;
        }
    }

    internal interface ISystemChannel
    {
        string Name { get; }
        string Units { get; }
        string Category { get; }
        double DisplayFrom { get; }
        double DisplayTo { get; }
        double Value { get; }
        event EventHandler<ValueEventArgs> ValueChanged;
    }

    /// <summary>
    /// Publishes two memory channels in megabytes: the process working set and the system's
    /// available physical memory. Both are refreshed on a repeating timer.
    /// </summary>
    internal class MemoryTracker
    {
        private System.Threading.Timer m_Timer;
        private SystemChannel m_scMyMemory;
        private SystemChannel m_scMyAvailableMemory;
        private ISystemChannels m_itfSysChannels;

      private const double MegaByte = 1024.0 * 1024.0;
      private const string c_strMegaByte = "MB";
      private const string c_strMemory = "Memory";
      /// <summary>
      /// Timer period in milliseconds: 60 * 1000 = 60000, one minute.
      /// </summary>
      private const int c_nInterval = 60*1000; // every minute

         public MemoryTracker(ISystemChannels channelMgr)
         {
            m_itfSysChannels = channelMgr;
            Kernel32.MEMORYSTATUSEX memStatus;
            Kernel32.GetMemoryStatus(out memStatus);
            m_scMyMemory = new SystemChannel(c_strMemory, "PerceptionUsed", c_strMegaByte, memStatus.ullAvailPhys/MegaByte, 0.0);
            m_scMyAvailableMemory = new SystemChannel(c_strMemory, "PerceptionAvailable", c_strMegaByte, memStatus.ullAvailPhys/MegaByte, 0.0);
            channelMgr.Add(m_scMyMemory);
            channelMgr.Add(m_scMyAvailableMemory);
            // Takes the first reading synchronously. Because m_Timer is still null, this call also
            // creates the timer.
            OnTick(null);
         }

        void OnTick(object o)
        {
            // With a debugger attached, the existing timer is disposed and cleared, so the null
            // check below creates a fresh one after this tick.
            if (Debugger.IsAttached)
            {
                if (m_Timer != null)
                {
                    m_Timer.Dispose();
                }
                m_Timer = null;
            }

            // Failures while reading are swallowed so that the timer setup after the try still
            // runs.
            try
            {
                Kernel32.MEMORYSTATUSEX memStatus;
                Kernel32.GetMemoryStatus(out memStatus);

                Process currentProcess = Process.GetCurrentProcess();
                // Refresh discards cached process data so that WorkingSet64 reflects the current
                // value rather than an earlier read.
                currentProcess.Refresh();

                double dTime = m_itfSysChannels.GetTime();
                // Example: a working set of 524288000 bytes / 1048576 gives 500 MB. Both channels
                // share one timestamp from the manager's clock.
                m_scMyMemory.SetValue(dTime, currentProcess.WorkingSet64/MegaByte);
                m_scMyAvailableMemory.SetValue(dTime, memStatus.ullAvailPhys / MegaByte);
            }
            catch (Exception)
            {
            }

            if (m_Timer == null)
            {
                // System.Threading.Timer calls OnTick on a thread-pool thread, first after one
                // interval and then once per interval.
                m_Timer = new Timer(new TimerCallback(OnTick), null, c_nInterval, c_nInterval);
            }
        }
   }

    /// <summary>
    /// Measurement state: Idle until StartMeasurement. Running and Paused alternate via Pause and
    /// Continue, and StopMeasurement returns to Idle from either.
    /// </summary>
    internal enum SysChannelState { Idle, Running, Paused }

    /// <summary>
    /// Owns one recorder and its continuous segment for one category. It maps each attached channel
    /// to a positive index that is used when writing samples.
    /// </summary>
    internal class SystemChannelCategory : IDisposable
    {
        /// <summary>
        /// This lock is static, so one lock is shared by all category instances. It is separate
        /// from the lock in SystemChannels.
        /// </summary>
        private  static object s_Lock = new object();
        private PNRFRecordingWriter.IRWRecorder m_itfRecorder;
        private PNRFRecordingWriter.IRWContinuousSegment m_itfSegment;
        private ISystemChannels m_SysChannels;
        /// <summary>
        /// Indexes start at 1 because channel_ValueChanged ignores any index of 0 or below. This is
        /// how channels that are not attached, which get index -1, are dropped.
        /// </summary>
        private int m_nNextChannelIndex = 1;
        private Dictionary<ISystemChannel, int> m_MyChannels = new Dictionary<ISystemChannel, int>();

        /// <summary>
        /// Palette of colour values built by RGB. Channels take them in order and wrap around after
        /// the last one.
        /// </summary>
        private readonly int[] m_nColors = new int[] {
            RGB(255,0,0),	/* custom */	
            RGB(0,255,0),	/* custom */	
            RGB(0,0,255),	/* custom */	
            RGB(255,255,0),	/* custom */	
            RGB(0,255,255),	/* custom */	
            RGB(255,0,255), /* custom */	
            RGB(255,128,255), /* custom */
            RGB(255,128,0), /* custom */
            RGB(128,255,128), /* custom */
            RGB(0,128,255), /* custom */
            RGB(0,255,128), /* custom */
            RGB(128,255,0), /* custom */
            RGB(255,0,128) /* custom */
        };
        private int m_nColorIndex;

        private string Name { get; set; }

        /// <summary>
        /// Creates the category's continuous segment at the current measurement time with a
        /// frequency of 0.1, and sets variable-continuous storage on the recorder.
        /// </summary>
        internal SystemChannelCategory(ISystemChannels sysChannels, string name, PNRFRecordingWriter.IRWRecorder recorder)
        {
            double t = sysChannels.GetTime();
            double dFrequency = 0.1;

            m_SysChannels = sysChannels;
            m_itfRecorder = recorder;
            m_itfSegment = recorder.AddContinuousSegment();
            m_itfRecorder.SetStorageInfo(1, 0, PNRFRecordingWriter.RWStorageMode.rwStorageMode_VARIABLE_CONTINUOUS);
            m_itfSegment.SetInfo(t, dFrequency, 0, 1, 0.0, 0.0, 0.0, 0, 0, 0);
            // initial segment
        }

        /// <summary>
        /// Adds the channel once; a repeat call returns early without subscribing again. Inside the
        /// lock it creates the recorder channel with its name, units, colour and display range,
        /// then writes the current value as the first sample.
        /// </summary>
        internal void AddChannel(ISystemChannel channel)
        {
            lock (s_Lock)
            {
                if (m_MyChannels.ContainsKey(channel))
                {
                    return;
                }

                double t = m_SysChannels.GetTime();

                m_MyChannels.Add(channel, m_nNextChannelIndex);
                string strName = channel.Name;
                PNRFRecordingWriter.IRWChannelBase itfChannel = m_itfRecorder.AddChannelEx(strName,
                    PNRFRecordingWriter.RWChannelType.rwChannelType_NORMALIZED, (PNRFRecordingWriter.RWDataType)(0x00100000 | 4));
                itfChannel.SetInfo(strName, channel.Units, strName);
                int nColor = GetNextColor();
                itfChannel.SetColors(nColor, nColor);
                itfChannel.AddVNorm(m_nNextChannelIndex,(int)PNRFRecordingWriter.RWAxisType.rwAxisType_NORMAL,
                                m_SysChannels.GetTime(), 0.0,1,0.0,1.0,0.0,1.0,channel.DisplayFrom, channel.DisplayTo);
                // Incremented only after AddVNorm has used the current value, so the recorder
                // channel and the dictionary entry share the same index.
                m_nNextChannelIndex++;
                channel_ValueChanged(channel, new ValueEventArgs(t, channel.Value));
            }
            // Subscription follows the initial write, so the first row in the segment is the value
            // at attachment.
            channel.ValueChanged += new EventHandler<ValueEventArgs>(channel_ValueChanged);
        }

        /// <summary>
        /// Red goes into the low byte. For example, RGB(255,128,0) = 255 + (128 &lt;&lt; 8) + 0 =
        /// 255 + 32768 = 33023.
        /// </summary>
        private static int RGB(int R, int G, int B)
        {
            return (R + (G << 8) + (B << 16));
        }
         private int GetNextColor()
         {
            // The index is wrapped before use, so with 13 colours the 14th channel gets the first
            // colour again.
            m_nColorIndex %= m_nColors.Length;
            return m_nColors[m_nColorIndex++];
         }

        /// <summary>
        /// Looks up the sender's index and writes a two-element [time, value] row to the segment
        /// under that index. Events from channels not attached to this category are ignored.
        /// </summary>
        private void channel_ValueChanged(object sender, ValueEventArgs e)
        {
            ISystemChannel channel = sender as ISystemChannel;
            if (sender == null) return;
            
            int nID = GetChannelIndex(channel);
            if (nID <= 0) return;

            double[] dd = new double[2];

            if (double.IsNaN(e.SampleTime))
            {
                dd[0] = m_SysChannels.GetTime();
            }
            else
            {
                dd[0] = e.SampleTime;
            }
            dd[1] = e.Value;

            // The field is copied to a local before the null check, so Dispose clearing it on
            // another thread cannot cause a null dereference between the check and the write.
            PNRFRecordingWriter.IRWContinuousSegment segment = m_itfSegment; // out of lock!
            if (segment != null)
            {
                segment.WriteData(nID, dd);
            }
        }

        private double GetTime()
        {
            return m_SysChannels.GetTime();
        }

        /// <summary>
        /// Returns -1 when the channel is not attached, which the caller treats as a reason to skip
        /// the sample.
        /// </summary>
        private int GetChannelIndex(ISystemChannel channel)
        {
            lock (s_Lock)
            {
                if (m_MyChannels.ContainsKey(channel))
                {
                    return m_MyChannels[channel];
                }
            }
            return -1;
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Channels are copied under the lock first, because RemoveChannel modifies the dictionary,
        /// which must not happen while it is being enumerated. Afterwards the recorder and segment
        /// are cleared, so later events find no segment and write nothing.
        /// </summary>
        private void Dispose(bool bDispose)
        {
            if (bDispose)
            {
                // remove all channels
                List<ISystemChannel> lst = new List<ISystemChannel>();
                lock (s_Lock)
                {
                    foreach (var pair in m_MyChannels)
                    {
                        lst.Add(pair.Key);
                    }
                }

                foreach (ISystemChannel channel in lst)
                {
                    RemoveChannel(channel);
                }

                lock (s_Lock)
                {
                    m_itfRecorder = null;
                    m_itfSegment = null;
                }
            }
        }

        /// <summary>
        /// Unsubscribing with a new delegate instance works because delegate removal matches on
        /// target and method.
        /// </summary>
        internal void RemoveChannel(ISystemChannel channel)
        {
             // remove all listeners
            channel.ValueChanged -= new EventHandler<ValueEventArgs>(channel_ValueChanged);
            m_MyChannels.Remove(channel);
        }

        /// <summary>
        /// True once the last channel has been removed, which SystemChannels uses to decide when to
        /// dispose the category.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                return m_MyChannels == null || m_MyChannels.Count == 0;
            }
        }
    }

    internal interface ISystemChannels
    {
        void Add(ISystemChannel channel);
        void Remove(ISystemChannel channel);
        double GetTime();

        void StartMeasurement();
        void StopMeasurement();
        void PauseMeasurement();
        void ContinueMeasurement();
    }

    /// <summary>
    /// Process-wide registry of channels. Its lock guards the channel list and category creation.
    /// </summary>
    internal class SystemChannels : ISystemChannels
    {
        static private object s_Lock = new object();
        static private SystemChannels s_SysChannels = null;

        private const string c_Perception = "Perception";

        private PerceptionCommon.ICtrlSystemChannelMgr m_itfSystemChannelMgr;
        private PNRFRecordingWriter.IRWRecording m_itfRecording;
        private PNRFRecordingWriter.IRWMainframe m_itfMainframe;
        private DateTime m_DateTime;
        private SysChannelState m_eState;
        private int m_nID;

        private List<ISystemChannel> m_SystemChannels = new List<ISystemChannel>();
        private Dictionary<string,SystemChannelCategory> m_Categories = new Dictionary<string,SystemChannelCategory>();
        private Stopwatch m_Stopwatch = new Stopwatch();

        internal SystemChannels(PerceptionCommon.ICtrlSystemChannelMgr systemChannelsMgr)
        {
            s_SysChannels = this;
            m_itfSystemChannelMgr = systemChannelsMgr;
        }
        /// <summary>
        /// Creates the instance on first access with an engine-backed system channel manager. The
        /// constructor also assigns the static field, so any instance constructed directly replaces
        /// it.
        /// </summary>
        public static ISystemChannels Instance
        {
            get
            {
                if (s_SysChannels == null)
                {
                    s_SysChannels = new SystemChannels(new Engine.CtrlSystemChannelMgrClass() as PerceptionCommon.ICtrlSystemChannelMgr);
                }
                return s_SysChannels;
            }
        }

        /// <summary>
        /// Duplicate adds are ignored. A channel added while Idle is only listed; StartMeasurement
        /// later routes it into its category.
        /// </summary>
        void ISystemChannels.Add(ISystemChannel channel)
        {
            lock (s_Lock)
            {
                int nIndex = m_SystemChannels.IndexOf(channel);
                if (nIndex >= 0)
                {
                    return;
                }
                m_SystemChannels.Add(channel);

                if (m_eState != SysChannelState.Idle)
                {
                    AddToCategory(channel);
                }
            }
        }

        /// <summary>
        /// Category keys are upper-cased invariantly, so "Memory" and "MEMORY" share one category
        /// and one recorder.
        /// </summary>
        private void AddToCategory(ISystemChannel channel)
        {
            string sCat = channel.Category.ToUpperInvariant();
            if (!m_Categories.ContainsKey(sCat))
            {
                AddCategory(channel.Category);
            }
            SystemChannelCategory cat = m_Categories[sCat];
            cat.AddChannel(channel);
        }

        /// <summary>
        /// Adds a recorder to the mainframe under the name as given and puts it into a group. The
        /// category is stored under the upper-cased key. Nothing is created when the mainframe is
        /// null, which is the state after StopMeasurement.
        /// </summary>
        private void AddCategory(string strCategory)
        {
            lock (s_Lock)
            {
                if (m_itfMainframe == null)
                {
                    // stop measurement was called from event!
                    return;
                }

                PNRFRecordingWriter.RWRecorder itfRecorder = m_itfMainframe.AddRecorder(strCategory);
                PNRFRecordingWriter.IRWGroup group = m_itfRecording.AddGroup(c_Perception);
                group.AddRecorder(itfRecorder);

                itfRecorder.SetInfo(strCategory,strCategory);

                SystemChannelCategory cat = new SystemChannelCategory(this, strCategory.ToUpperInvariant(), itfRecorder);
                m_Categories.Add(strCategory.ToUpperInvariant(), cat);
            }
        }

        void ISystemChannels.Remove(ISystemChannel channel)
        {
            lock (s_Lock)
            {
                int nIndex = m_SystemChannels.IndexOf(channel);
                if (nIndex < 0)
                {
                    return;
                }
                m_SystemChannels.Remove(channel);
                RemoveFromCategory(channel);
            }
        }

        /// <summary>
        /// After the channel is removed, a category left empty is dropped from the map and
        /// disposed.
        /// </summary>
        private void RemoveFromCategory(ISystemChannel channel)
        {
            string sCat = channel.Category.ToUpperInvariant();
            // Nothing to do if the category is not present, for example when the channel was added
            // while Idle.
            SystemChannelCategory cat;
            if (!m_Categories.TryGetValue(sCat, out cat))
            {
                return;
            }
            cat.RemoveChannel(channel);
            if (cat.IsEmpty)
            {
                m_Categories.Remove(sCat);
                cat.Dispose();
            }
        }

        /// <summary>
        /// Seconds since the stopwatch first started; for example, 1500 ms elapsed gives 1.5.
        /// Returns 0 before any measurement has started.
        /// </summary>
        double ISystemChannels.GetTime()
        {
            return m_Stopwatch.ElapsedMilliseconds / 1000.0;
        }
        
        /// <summary>
        /// Acts only from Idle. It attaches to the engine manager as a recorder item, starts its
        /// measurement and takes its recording writer. It then creates the mainframe and group and
        /// routes every listed channel into a category.
        /// </summary>
        public void StartMeasurement()
        {            
            if (m_eState == SysChannelState.Idle)
            {
                m_eState = SysChannelState.Running;
                m_itfSystemChannelMgr.Attach(ScmItemType.ITEM_RECORDER, out m_nID);
                m_itfSystemChannelMgr.StartMeasurement();
                m_itfRecording = m_itfSystemChannelMgr.RecordingWriter as PNRFRecordingWriter.IRWRecording;

                // The stopwatch is started once and is never stopped or reset here. Time therefore
                // keeps increasing across later measurements, and the recording start time stays
                // that of the first one.
                if (!m_Stopwatch.IsRunning)
                {
                    m_Stopwatch.Start();
                    m_DateTime = DateTime.UtcNow;
                }
                
                m_itfMainframe = m_itfRecording.AddMainframe(c_Perception);
                m_itfRecording.AddGroup(c_Perception);
                // Time of day is passed as seconds since midnight UTC; for example, 13:05:07 gives
                // 13*3600 + 5*60 + 7 = 47107.
                m_itfMainframe.SetRecordingTime(m_DateTime.Year, m_DateTime.DayOfYear, m_DateTime.Hour * 3600 + m_DateTime.Minute * 60 + m_DateTime.Second);
                m_itfMainframe.SetInfo(c_Perception, c_Perception, c_Perception);

                AddAllSystemChannels();
            }
        }

        private void AddAllSystemChannels()
        {
            // create all data recorders again
            foreach (ISystemChannel channel in m_SystemChannels)
            {
                AddToCategory(channel);
            }
        }

        /// <summary>
        /// The state goes to Idle first, so Add stops routing channels. The engine then stops and
        /// detaches, and the mainframe is cleared before categories are removed, so any category
        /// creation triggered meanwhile returns early.
        /// </summary>
        public void StopMeasurement()
        {
            if (m_eState != SysChannelState.Idle)
            {
                // clean up all local data allocations
                m_eState = SysChannelState.Idle;
                m_itfSystemChannelMgr.StopMeasurement();

                m_itfSystemChannelMgr.Detach(m_nID);

                m_itfRecording = null;
                m_itfMainframe = null;
                OnRecordingClosed();

                GCSupport.CollectNow();
            }
        }

        private void OnRecordingClosed()
        {
            lock (s_Lock)
            {
                foreach (ISystemChannel channel in m_SystemChannels)
                {
                    RemoveFromCategory(channel);
                }
            }
        }

        /// <summary>
        /// Pause acts only in Running and Continue only in Paused; calls in any other state are
        /// ignored.
        /// </summary>
        public void PauseMeasurement()
        {
            if (m_eState == SysChannelState.Running)
            {
                m_itfSystemChannelMgr.PauseMeasurement();
                m_eState = SysChannelState.Paused;
            }
        }

        public void ContinueMeasurement()
        {
            if (m_eState == SysChannelState.Paused)
            {
                m_itfSystemChannelMgr.ContinueMeasurement();
                m_eState = SysChannelState.Running;
            }
        }
    }
}
