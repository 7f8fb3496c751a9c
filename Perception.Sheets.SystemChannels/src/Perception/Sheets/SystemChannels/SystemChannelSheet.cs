/*
 * Provides a WinForms sheet with four buttons that start, stop, pause and continue the measurement
 * of the shared system channel manager. Each click handler calls the manager first and only then
 * updates two per-instance flags, from which EnableDisableButtons derives which buttons are
 * usable. The manager and a memory tracker are static, so every sheet instance drives the same
 * measurement. The tracker is created once, on the first handle creation of any sheet. The ISheet
 * members for menus, toolbars, deletion and serialization do little or nothing.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Drawing;
using System.Drawing.Design;
using Perception;
using Perception.Common;
using Perception.SystemChannels;

using Perception.Sheets.SystemChannels.Properties;
using Perception.Win32;

namespace Perception.Sheets.SystemChannels
{
    [SheetInfoRetriever(typeof(SheetControlInfoRetriever))]
    [SheetInformationProvider(typeof(SheetControlInfoProvider))]
    public class SystemChannelSheet : UserControl, ISheet, ISerializable
    {
        /// <summary>
        /// This is the sheet's own view of the measurement state. It changes only after a manager
        /// call returns without throwing.
        /// </summary>
        private bool m_bMeasurementStarted;
        private bool m_bMeasurementPaused;
        static private ISystemChannels s_SystemChannels = Perception.SystemChannels.SystemChannels.Instance;
        /// <summary>
        /// Created lazily in OnHandleCreated and then kept. It is static and is never reset in this
        /// class.
        /// </summary>
        static private MemoryTracker m_Tracker = null;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button btnStartSystemChannelMeasurement;
        private System.Windows.Forms.Button btnStopSystemChannelMeasurement;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnPauseSystemChannelMeasurement;
        private System.Windows.Forms.Button btnContinueSystemChannelMeasurement;

        public SystemChannelSheet()
        {
            InitializeComponent();
        }

        public event EventHandler UserNameChanged;
        public event EventHandler ToolItemsUpdated;
        public event EventHandler RebuildDynamicMenuRequested;
        
        private string m_strUserName = Resources.IDS_USERNAME;
        [DefaultValue(@"System channel sheet")]
        public string UserName
        {
            get
            {
                return m_strUserName;
            }

            set
            {
                // String.Compare here is case-sensitive, so a change of case alone counts as a
                // change and raises UserNameChanged. Setting the same text again raises nothing.
                if (String.Compare(m_strUserName, value) != 0)
                {
                    m_strUserName = value;
                    if (UserNameChanged != null)
                    {
                        UserNameChanged(this, new EventArgs());
                    }
                }
            }
        }

        public string MenuName
        {
            get
            {
                // Falls back to the resource name when the user name was set to null or empty.
                if (String.IsNullOrEmpty(m_strUserName))
                {
                    return Resources.IDS_USERNAME;
                }
                else
                {
                    return m_strUserName;
                }
            }
        }

        public Icon Icon
        {
            get { return Resources.SheetIcon; }
        }

        public bool DeleteActiveItemSupported
        {
            get { return false; }
        }

        UIState m_UIState = UIState.Navigation;
        [DefaultValue(UIState.Navigation)]
        public UIState UIState
        {
            get
            {
                return m_UIState;
            }
            set
            {
                m_UIState = value;
            }
        }

        public InitializeState InitializeState
        {
            get { return m_InitializeState; }
        }

        public void UpdateMenuItems()
        {
        }

        public void DeleteActiveItem()
        {
        }

        public void AutoConfig()
        {
        }

        IProgram m_iProgram; // store the Perception Program interface (can be used anywhere in this class)
        InitializeState m_InitializeState;

        public InitializeState Initialize(IProgram iProgram)
        {
            // The program (main GUI) uses this method to initialize the sheet.

            m_iProgram = iProgram;
            // Initialization needs no configuration, so Ready is returned unconditionally.
            m_InitializeState = InitializeState.Ready; // always return Ready or NeedsConfiguration

            return m_InitializeState;
        }

        public void PostLoad()
        {
            // This method will be called when all SHEET's have been initialized.
        }

        public ToolStripItem[] GetDynamicMenu()
        {
            // This sheet has no dynamic menu items.

            return null;
        }

        public ToolStripItem[] GetDynamicToolBar()
        {
            // This sheet has no dynamic toolbar items.

            return null;
        }

        /// <summary>
        /// Runs the default constructor so the designer controls are built. No extra data is read
        /// from info.
        /// </summary>
        public SystemChannelSheet(SerializationInfo info, StreamingContext context)
            : this()
        {
            // No additional sheet data is read here.
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // No additional sheet data is stored here.
        }

    #region IDisposable Members

        private bool m_bDisposed = false; // already disposed in our sheet control?

        /// <summary>
        /// Sets the disposed flag on the first call. Later calls return at once, so repeated
        /// Dispose calls do nothing further here.
        /// </summary>
        private void CleanUp() // disposing code - prevent multiple disposal of the same object
        {
            // code here will be run only once when sheet is closed
            // manual dispose and sheet close-triggered dispose too

            if ( m_bDisposed ) // already disposed -> return
        	{
               return;
        	}

            // perform the disposing of the sheet control
            m_bDisposed = true;
        }

        protected override void Dispose(bool disposing)
        {
            CleanUp();
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        /// <summary>
        /// Button states are applied once the window handle exists. The null check makes every
        /// later sheet reuse the tracker created by the first one.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            EnableDisableButtons();
            if (m_Tracker == null)
            {
                m_Tracker = new MemoryTracker(s_SystemChannels);
            }
        }

        #region User generated methods

        private void btnStartSystemChannelMeasurement_Click(object sender, EventArgs e)
        {
            try
            {
                // The manager is called before the flags change. If it throws, the flags and
                // buttons stay as they were and the exception is passed to the assertion helper.
                s_SystemChannels.StartMeasurement();
                m_bMeasurementStarted = true;
                m_bMeasurementPaused = false;
                EnableDisableButtons();
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
            }

        }

        private void btnStopSystemChannelMeasurement_Click(object sender, EventArgs e)
        {
            try
            {
                s_SystemChannels.StopMeasurement();
                m_bMeasurementStarted = false;
                m_bMeasurementPaused = false;
                EnableDisableButtons();
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
            }
        }
        private void btnPauseSystemChannelMeasurement_Click(object sender, EventArgs e)
        {
            try
            {
                s_SystemChannels.PauseMeasurement();
                m_bMeasurementPaused = true;
                EnableDisableButtons();
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
            }
        }
        private void btnContinueSystemChannelMeasurement_Click(object sender, EventArgs e)
        {
            try
            {
                s_SystemChannels.ContinueMeasurement();
                m_bMeasurementPaused = false;
                EnableDisableButtons();
            }
            catch (Exception exc)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
            }
        }

        /// <summary>
        /// Derives button availability from the two flags. When idle, only Start is enabled. When
        /// started and running, Stop and Pause are enabled. When started and paused, Stop and
        /// Continue are enabled.
        /// </summary>
        private void EnableDisableButtons()
        {
            btnStartSystemChannelMeasurement.Enabled = !m_bMeasurementStarted;
            btnStopSystemChannelMeasurement.Enabled = m_bMeasurementStarted;
            btnPauseSystemChannelMeasurement.Enabled = m_bMeasurementStarted && !m_bMeasurementPaused;
            btnContinueSystemChannelMeasurement.Enabled = m_bMeasurementStarted && m_bMeasurementPaused;
        }
        
        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Designer layout: each control's properties are applied from the resource file under its
        /// name via ApplyResources, and each button's Click is wired to its handler.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SystemChannelSheet));
            this.btnStartSystemChannelMeasurement = new System.Windows.Forms.Button();
            this.btnStopSystemChannelMeasurement = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.btnPauseSystemChannelMeasurement = new System.Windows.Forms.Button();
            this.btnContinueSystemChannelMeasurement = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // btnStartSystemChannelMeasurement
            // 
            resources.ApplyResources(this.btnStartSystemChannelMeasurement, "btnStartSystemChannelMeasurement");
            this.btnStartSystemChannelMeasurement.Name = "btnStartSystemChannelMeasurement";
            this.btnStartSystemChannelMeasurement.Click += new System.EventHandler(this.btnStartSystemChannelMeasurement_Click);
            // 
            // btnStopSystemChannelMeasurement
            // 
            resources.ApplyResources(this.btnStopSystemChannelMeasurement, "btnStopSystemChannelMeasurement");
            this.btnStopSystemChannelMeasurement.Name = "btnStopSystemChannelMeasurement";
            this.btnStopSystemChannelMeasurement.Click += new System.EventHandler(this.btnStopSystemChannelMeasurement_Click);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // btnPauseSystemChannelMeasurement
            // 
            resources.ApplyResources(this.btnPauseSystemChannelMeasurement, "btnPauseSystemChannelMeasurement");
            this.btnPauseSystemChannelMeasurement.Name = "btnPauseSystemChannelMeasurement";
            this.btnPauseSystemChannelMeasurement.Click += new System.EventHandler(this.btnPauseSystemChannelMeasurement_Click);
            // 
            // btnContinueSystemChannelMeasurement
            // 
            resources.ApplyResources(this.btnContinueSystemChannelMeasurement, "btnContinueSystemChannelMeasurement");
            this.btnContinueSystemChannelMeasurement.Name = "btnContinueSystemChannelMeasurement";
            this.btnContinueSystemChannelMeasurement.Click += new System.EventHandler(this.btnContinueSystemChannelMeasurement_Click);
            // 
            // SystemChannelSheet
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.btnContinueSystemChannelMeasurement);
            this.Controls.Add(this.btnPauseSystemChannelMeasurement);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnStopSystemChannelMeasurement);
            this.Controls.Add(this.btnStartSystemChannelMeasurement);
            this.Name = "SystemChannelSheet";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
