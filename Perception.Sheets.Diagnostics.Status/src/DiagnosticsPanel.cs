/*
 * Displays diagnostics for one mainframe and one of its recorders as three grids of
 * NumericalPoolMeter controls, one meter per pool entry, in MainframePanel, RecorderPanel and
 * ChannelPanel. ShowDiagnostics is the entry point: it looks the mainframe up through the
 * HardwareManager and rebuilds the mainframe meters only when the name changes. It then always
 * refreshes the recorder and channel meters. Each Show method grows or shrinks its meter list at
 * the end to match the entry count, then pairs meter i with entry i. The last mainframe and
 * recorder names are kept so UpdatePanel can redraw, and ClearAll or ClearLastMainframeShowed
 * reset them.
 */
namespace Perception.Sheets.Diagnostics.Status
{
    using Perception.Controls;
    using Core;
    using Win32;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;


    /// <summary>
    /// Diagnostics Panel UserControl.
    /// </summary>
    public partial class DiagnosticsPanel : UserControl
    {
        #region members

        /// <summary>
        /// Meters sit on a grid whose cell is 215 by 116 pixels, offset by LEFT_POS and TOP_POS;
        /// with 211 by 109 meters this leaves a 4 pixel horizontal and 7 pixel vertical gap.
        /// </summary>
        const int HOR_SPACING = 215;
        const int VER_SPACING = 116;
        const int LEFT_POS = 1;
        const int TOP_POS = 2;
        const int METER_WIDTH = 211;
        const int METER_HEIGT = 109;
        /// <summary>
        /// The create methods use this as the number of meters per row: index 5 gives row 5 / 4 = 1
        /// and column 5 % 4 = 1, so that meter is placed at (1 + 215, 2 + 116) = (216, 118).
        /// </summary>
        const int MAX_VERTICAL_METERS = 4;

        /// <summary>
        /// While this is null, ShowDiagnostics only removes the tooltips and returns.
        /// </summary>
        private HardwareManager m_HardwareManager;
        /// <summary>
        /// ShowDiagnostics compares the requested name with this to choose between a full rebuild
        /// and a tooltip refresh, and UpdatePanel redraws only when its argument equals it.
        /// </summary>
        private string m_strLastMainframeShowed;
        /// <summary>
        /// UpdatePanel reuses this recorder name to redraw the recorder and channel grids.
        /// </summary>
        private string m_strCurrentRecorder;
        /// <summary>
        /// CleanUp sets this so its teardown runs at most once.
        /// </summary>
        private bool m_bDisposed = false;

        /// <summary>
        /// Each list holds one panel's meters in creation order; index i is tied to the i-th pool
        /// entry and to the grid position and name given at creation, so this class only adds or
        /// removes meters at the end.
        /// </summary>
        private List<NumericalPoolMeter> m_MainframeMeters = new List<NumericalPoolMeter>();
        private List<NumericalPoolMeter> m_RecorderMeters = new List<NumericalPoolMeter>();
        private List<NumericalPoolMeter> m_ChannelMeters = new List<NumericalPoolMeter>();

        #endregion

        #region public methods

        public DiagnosticsPanel()
        {
            InitializeComponent();
            // Empty names mean nothing is shown yet, so the first call with a real mainframe name
            // differs and triggers ShowMainframe.
            m_strLastMainframeShowed = string.Empty;
            m_strCurrentRecorder = string.Empty;
        }

        #endregion

        #region properties

        /// <summary>
        /// Gets or sets the hardware manager of the diagnostics system.
        /// </summary>
        public HardwareManager HardwareManager
        {
            set
            {
                m_HardwareManager = value;
            }
            get
            {
                return m_HardwareManager;
            }
        }

        #endregion

        #region private methods

        // clears memory of last shown mainframe; when applying changes to a new sheet,
        // meters will be reconstructed (no meters fixed/deleted anymore)
        internal void ClearLastMainframeShowed()
        {
            // With the remembered name empty, the next ShowDiagnostics with a non-empty mainframe
            // name rebuilds the mainframe meters instead of only restoring their tooltips.
            m_strLastMainframeShowed = string.Empty;
            m_strCurrentRecorder = string.Empty;
        }

        /// <summary>
        /// Shows diagnostics information depending on the selected recorder and mainframe in the navigation bar
        /// </summary>
        internal void ShowDiagnostics(string aMainframeName, string aRecorderName)
        {
            // Every tooltip is dropped first, so each path below that keeps meters must set them
            // again; recorder and channel meters get theirs from SetMeterPoolEntryInfo.
            this.toolTip1.RemoveAll();
            if (m_HardwareManager == null)
            {
                return;
            }
            // A null or empty mainframe name removes every meter and forgets both remembered
            // names.
            if (string.IsNullOrEmpty(aMainframeName))
            {
                ClearAll();
                return;
            }
            m_HardwareManager.SetDiagnosticsStatus();
            // A new mainframe name reconciles the meters with its pool entries and records both
            // names.
            if (aMainframeName != m_strLastMainframeShowed)
            {
                ShowMainframe(aMainframeName);
                m_strLastMainframeShowed = aMainframeName;
                m_strCurrentRecorder = aRecorderName;
            }
            else
            {
                // For the same mainframe the meters are kept and only the tooltips dropped above
                // are restored, pairing meter i with pool entry i.
                MainframeItem mainFrame = m_HardwareManager.GetMainframe(aMainframeName);
                if (mainFrame != null)
                {
                    System.Collections.ObjectModel.ReadOnlyCollection<PoolEntryInfo> pools = mainFrame.PoolEntryInfos;
                    for (int i = 0; i < m_MainframeMeters.Count; ++i)
                    {
                        this.toolTip1.SetToolTip(m_MainframeMeters[i], pools[i].ToolTip);
                    }
                }
            }
            // This runs on both branches, so recorder and channel meters are refreshed on every
            // call.
            ShowRecorder(aMainframeName, aRecorderName);
        }

        /// <summary>
        /// RemoveAllMainframeMeters also sets both group titles to the invalid-value text, and
        /// forgetting the names makes the next ShowDiagnostics rebuild from scratch.
        /// </summary>
        private void ClearAll()
        {
            RemoveAllMainframeMeters();
            RemoveAllRecorderMeters();
            RemoveAllChannelMeters();

            this.m_strLastMainframeShowed = string.Empty;
            this.m_strCurrentRecorder = string.Empty;
        }

        /// <summary>
        /// Draws the status information of selected mainframe
        /// </summary>
        private void ShowMainframe(string aMainframeName)
        {
            MainframeItem mainframeItem = m_HardwareManager.GetMainframe(aMainframeName);
            // An unknown mainframe name clears the whole panel, including the remembered names.
            if (mainframeItem == null)
            {
                ClearAll();
                return;
            }
            System.Collections.ObjectModel.ReadOnlyCollection<PoolEntryInfo> pools = mainframeItem.PoolEntryInfos;
            // With 6 meters and 4 entries, indices 5 and 4 are removed; with 2 meters and 5
            // entries, three meters are created at indices 2, 3 and 4. Existing meters are reused
            // rather than rebuilt.
            if (m_MainframeMeters.Count > pools.Count)
            {
                for (int i = m_MainframeMeters.Count - 1; i >= pools.Count; --i)
                {
                    RemoveMainframeMeter(i);
                }
            }
            else if (m_MainframeMeters.Count < pools.Count)
            {
                int NumOfMetersToCreate = pools.Count - m_MainframeMeters.Count;
                for (int i = 0; i < NumOfMetersToCreate; i++)
                {
                    CreateMainframeMeter();
                }
            }
            // After reconciling, the counts match, so every meter takes the levels, tooltip and
            // variable name of its entry.
            for (int i = 0; i < m_MainframeMeters.Count; ++i)
            {
                SetMeterPoolEntryInfo(m_MainframeMeters[i], pools[i]);
            }

            MainframeGroup.Text = aMainframeName;
        }

        /// <summary>
        /// The entry's alarm and warning levels replace the placeholder limits set by the create
        /// methods, and the meter is then bound to the entry's data pool variable name.
        /// </summary>
        private void SetMeterPoolEntryInfo(NumericalPoolMeter aMeter, PoolEntryInfo aInfo)
        {
            aMeter.LevelAlarmLow = aInfo.AlarmLevelLow;
            aMeter.LevelOKLow = aInfo.WarningLevelLow;
            aMeter.LevelOKHigh = aInfo.WarningLevelHigh;
            aMeter.LevelAlarmHigh = aInfo.AlarmLevelHigh;
            this.toolTip1.SetToolTip(aMeter, aInfo.ToolTip);
            aMeter.DataPoolVariableName = aInfo.Name;
        }

        /// <summary>
        /// Shows the status and channels
        /// of the specified recorder in the specified mainframe
        /// </summary>
        private void ShowRecorder(string aMainframeName, string aRecorderName)
        {

            MainframeItem mainframeItem = m_HardwareManager.GetMainframe(aMainframeName);
            // The name is stored before the checks so UpdatePanel retries the same recorder later;
            // ClearAll below empties it again when the mainframe is unknown.
            this.m_strCurrentRecorder = aRecorderName;
            if (mainframeItem == null)
            {
                ClearAll();
                return;
            }
            RecorderGroup.Text = aRecorderName;
            RecorderItem recorder = mainframeItem.GetRecorderItem(aRecorderName);
            // When the mainframe has no such recorder, both lower grids are emptied and the title
            // set just above is replaced with the invalid-value text.
            if (recorder == null)
            {
                RemoveAllRecorderMeters();
                RemoveAllChannelMeters();

                RecorderGroup.Text = Perception.Core.Conversion.FloatingPoint.InvalidValue;

                return;
            }
            System.Collections.ObjectModel.ReadOnlyCollection<PoolEntryInfo> pools = recorder.PoolEntryInfos;
            // A recorder with no pool entries empties both lower grids, but ShowChannels below
            // still runs and can rebuild the channel grid from the recorder's channel entries.
            if (pools.Count == 0)
            {
                RemoveAllRecorderMeters();
                RemoveAllChannelMeters();
            }
            else
            {
                ShowRecorder(recorder);
            }
            ShowChannels(recorder);
        }


        /// <summary>
        /// This applies the same grow-or-shrink reconciliation as ShowMainframe to the recorder
        /// panel, but leaves the group title to the caller.
        /// </summary>
        private void ShowRecorder(RecorderItem recorder)
        {
            System.Collections.ObjectModel.ReadOnlyCollection<PoolEntryInfo> pools = recorder.PoolEntryInfos;
            int cnt = pools.Count;
            if (m_RecorderMeters.Count > cnt)
            {
                for (int i = m_RecorderMeters.Count - 1; i >= cnt; --i)
                {
                    RemoveRecorderMeter(i);
                }
            }
            else if (m_RecorderMeters.Count < cnt)
            {
                int NumOfMetersToCreate = cnt - m_RecorderMeters.Count;
                for (int i = 0; i < NumOfMetersToCreate; i++)
                {
                    CreateRecorderMeter();
                }
            }
            for (int i = 0; i < m_RecorderMeters.Count; ++i)
            {
                SetMeterPoolEntryInfo(m_RecorderMeters[i], pools[i]);
            }
        }


        private void ShowChannels(RecorderItem aRecorder)
        {
            // Channel entries come from GetChannelPoolEntries rather than PoolEntryInfos; a
            // recorder with 9 channel entries gets three rows, the last holding one meter.
            List<PoolEntryInfo> channels = aRecorder.GetChannelPoolEntries();
            int cnt = channels.Count;
            if (m_ChannelMeters.Count > cnt)
            {
                for (int i = m_ChannelMeters.Count - 1; i >= cnt; --i)
                {
                    RemoveChannelMeter(i);
                }
            }
            else if (m_ChannelMeters.Count < cnt)
            {
                int NumOfMetersToCreate = cnt - m_ChannelMeters.Count;
                for (int i = 0; i < NumOfMetersToCreate; i++)
                {
                    CreateChannelMeter();
                }
            }
            for (int i = 0; i < m_ChannelMeters.Count; ++i)
            {
                SetMeterPoolEntryInfo(m_ChannelMeters[i], channels[i]);
            }
        }

        /// <summary>
        /// Updates the diagnostic panel if the given mainframe is the one currently shown.
        /// </summary>
        /// <param name="mainframe"> The mainframe name.</param>
        internal void UpdatePanel(string mainframe)
        {
            // Only the mainframe currently shown is redrawn. Unlike ShowDiagnostics, this path
            // always reconciles the mainframe meters and does not clear tooltips first, so
            // SetToolTip replaces each text.
            if (mainframe == m_strLastMainframeShowed)
            {
                ShowMainframe(m_strLastMainframeShowed);
                ShowRecorder(m_strLastMainframeShowed, m_strCurrentRecorder);
            }
        }

        #region NumericalPoolMeter controls

        //main frame

        private void CreateMainframeMeter()
        {
            // The current count becomes the new meter's index, which sets its row, column, Name
            // suffix, Tag and TabIndex; the first meter is MainframeMeter0 at (1, 2).
            int cnt = m_MainframeMeters.Count;
            int row = cnt / MAX_VERTICAL_METERS;
            int col = cnt % MAX_VERTICAL_METERS;
            NumericalPoolMeter meter = new NumericalPoolMeter();
            meter.BackColor = Color.FromArgb(233, 242, 249);
            meter.DataPoolVariableName = "";
            // These are placeholder limits until SetMeterPoolEntryInfo applies the entry's levels.
            meter.LevelAlarmHigh = 80d;
            meter.LevelAlarmLow = -5d;
            meter.LevelOKHigh = 75d;
            meter.LevelOKLow = 0d;
            meter.Tag = cnt;
            meter.Location = new Point(LEFT_POS + col * HOR_SPACING, TOP_POS + row * VER_SPACING);
            meter.Name = "MainframeMeter" + cnt.ToString();
            meter.Size = new Size(METER_WIDTH, METER_HEIGT);
            meter.TabIndex = cnt;
            this.MainframePanel.Controls.Add(meter);
            // Moves the panel, then the new meter, to the front of their parents' z-order.
            this.MainframePanel.BringToFront();
            meter.BringToFront();
            m_MainframeMeters.Add(meter);
        }

        private void RemoveAllMainframeMeters()
        {
            // Walking backwards makes each call remove the current last meter, so the indices
            // still to visit stay valid.
            for (int i = m_MainframeMeters.Count - 1; i >= 0; --i)
            {
                RemoveMainframeMeter(i);
            }
            m_MainframeMeters.Clear();
            // A cleared mainframe grid also shows the invalid-value text in both the mainframe and
            // recorder headers.
            MainframeGroup.Text = Perception.Core.Conversion.FloatingPoint.InvalidValue;
            RecorderGroup.Text = Perception.Core.Conversion.FloatingPoint.InvalidValue;
        }

        private void RemoveMainframeMeter(int nIndex)
        {
            // Out-of-range indices are ignored.
            if (nIndex >= m_MainframeMeters.Count) return;
            if (nIndex < 0) return;
            NumericalPoolMeter meter = m_MainframeMeters[nIndex];
            // The meter is detached from its panel and its list before it is disposed.
            this.MainframePanel.Controls.Remove(meter);
            this.m_MainframeMeters.Remove(meter);
            meter.Dispose();
            meter = null;
        }

        //recorder

        private void CreateRecorderMeter()
        {
            int cnt = m_RecorderMeters.Count;
            int row = 0;            // all recorder meters are shown on the first row
            // Index 2 is placed at x = 1 + 2 * 215 = 431, y = 2; unlike the other two grids, this
            // row never wraps after MAX_VERTICAL_METERS.
            int col = cnt;
            NumericalPoolMeter meter = new NumericalPoolMeter();
            meter.BackColor = Color.FromArgb(233, 242, 249);
            meter.DataPoolVariableName = "";
            meter.LevelAlarmHigh = 80d;
            meter.LevelAlarmLow = -5d;
            meter.LevelOKHigh = 75d;
            meter.LevelOKLow = 0d;
            meter.Tag = cnt;
            meter.Location = new Point(LEFT_POS + col * HOR_SPACING, TOP_POS + row * VER_SPACING);
            meter.Name = "RecorderMeter" + cnt.ToString();
            meter.Size = new Size(METER_WIDTH, METER_HEIGT);
            meter.TabIndex = cnt;
            this.RecorderPanel.Controls.Add(meter);
            m_RecorderMeters.Add(meter);
        }

        private void RemoveAllRecorderMeters()
        {
            for (int i = m_RecorderMeters.Count - 1; i >= 0; --i)
            {
                RemoveRecorderMeter(i);
            }
            m_RecorderMeters.Clear();
        }

        private void RemoveRecorderMeter(int nIndex)
        {
            if (nIndex >= m_RecorderMeters.Count) return;
            if (nIndex < 0) return;
            NumericalPoolMeter meter = m_RecorderMeters[nIndex];
            this.RecorderPanel.Controls.Remove(meter);
            this.m_RecorderMeters.Remove(meter);
            meter.Dispose();
            meter = null;
        }


        //channels

        private void CreateChannelMeter()
        {
            int cnt = m_ChannelMeters.Count;
            // Channel meters wrap onto the same four-per-row grid as mainframe meters.
            int row = cnt / MAX_VERTICAL_METERS;
            int col = cnt % MAX_VERTICAL_METERS;

            NumericalPoolMeter meter = new NumericalPoolMeter();
            meter.BackColor = Color.FromArgb(233, 242, 249);
            meter.DataPoolVariableName = "";
            meter.LevelAlarmHigh = 80d;
            meter.LevelAlarmLow = -5d;
            meter.LevelOKHigh = 75d;
            meter.LevelOKLow = 0d;
            meter.Tag = cnt;
            meter.Location = new Point(LEFT_POS + col * HOR_SPACING, TOP_POS + row * VER_SPACING);
            meter.Name = "ChannelMeter" + cnt.ToString();
            meter.Size = new Size(METER_WIDTH, METER_HEIGT);
            meter.TabIndex = cnt;
            this.ChannelPanel.Controls.Add(meter);
            
            m_ChannelMeters.Add(meter);
        }

        /// <summary>
        /// This empties the channel grid the same way as the mainframe grid but leaves the group
        /// titles unchanged.
        /// </summary>
        private void RemoveAllChannelMeters()
        {
            for (int i = m_ChannelMeters.Count - 1; i >= 0; --i)
            {
                RemoveChannelMeter(i);
            }
            m_ChannelMeters.Clear();
        }

        private void RemoveChannelMeter(int nIndex)
        {
            if (nIndex >= m_ChannelMeters.Count) return;
            if (nIndex < 0) return;
            NumericalPoolMeter meter = m_ChannelMeters[nIndex];
            this.ChannelPanel.Controls.Remove(meter);
            this.m_ChannelMeters.Remove(meter);
            meter.Dispose();
            meter = null;
        }

        #endregion
        #endregion
        
        #region protected methods

        void CleanUp()
        {
            // After the first run, later calls return at once, so a second Dispose does not clear
            // again.
            if (m_bDisposed) return;

            // Any exception during teardown is reported through percLib32 and not rethrown, and
            // the flag is set afterwards regardless.
            try
            {
                this.ClearAll();
                this.m_HardwareManager = null;
            }
            catch (Exception e)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
            }
            m_bDisposed = true;
        }

        /// <summary>
        /// Release resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // CleanUp runs for both values of disposing, before the designer container and the
            // base control are released.
            this.CleanUp();
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
    }
}
