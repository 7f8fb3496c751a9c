/*
 * Hosts a sheet made of a toolbar, a side bar and a diagnostics panel, built around one
 * HardwareManager that it creates and disposes. The manager goes to the panel at construction and
 * to the side bar in Initialize, which also starts the hardware, subscribes to three manager
 * events and arms a 500 ms timer. Hardware events are routed through InvokeOnUI before they touch
 * the side bar or the panel. Choosing a recorder in the side bar tells the panel which diagnostics
 * to show. Refresh reloads the hardware and re-arms the timer.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.ComponentModel;
using Perception;
using Perception.Common;
using Perception.Core.ExtensionMethods;

namespace Perception.Sheets.Diagnostics.Status
{
	[SheetInfoRetriever( typeof( SheetControlInfoRetriever ) )]
	[SheetInformationProvider( typeof( SheetControlInfoProvider ) )]
	public class SheetControl : UserControl, IDiagnosticsStatusSheet, ISheet, ISerializable
	{
		#region Member Variables

		#region Global Variables
		private string m_strUserName = Properties.Resources.IDS_USERNAME;
		private Perception.Common.IProgram m_iProgram = null;
		private UIState m_UIState = UIState.Normal;
		/// <summary>
		/// Stays Off until Initialize runs.
		/// </summary>
		private InitializeState m_InitializeState = InitializeState.Off;

		#endregion

		#region Controls

		private bool m_bDisposed = false;

		#endregion

		#region Hardware, Recorders, and Pools

		private HardwareManager m_HardwareManager = null;
		#endregion

		#endregion

		#region Construction, Initialization, and Hooks

		public SheetControl()
		{
			InitializeComponent();

			// Created in the constructor, so the panel has its manager as soon as the control
			// exists; the side bar only receives it in Initialize.
			m_HardwareManager = new HardwareManager();
			diagnosticsPanel1.HardwareManager = m_HardwareManager;
		}

		#endregion

		#region Events

		public event EventHandler UserNameChanged;
		public event EventHandler ToolItemsUpdated;
		public event EventHandler RebuildDynamicMenuRequested;
		#endregion

		#region Properties

		public string UserName
		{
			get
			{
				return m_strUserName;
			}

			set
			{
				// UserNameChanged is raised only when the text actually changes, so assigning the
				// same name does nothing.
				if( string.Compare( m_strUserName, value ) != 0 )
				{
					m_strUserName = value;

					if( UserNameChanged != null )
					{
						UserNameChanged.Invoke( this, new EventArgs() );
					}
				}
			}
		}

		public string MenuName
		{
			get
			{
				// A null or empty user name falls back to the default name from resources.
				if( string.IsNullOrEmpty( m_strUserName ) )
				{
					return Properties.Resources.IDS_USERNAME;
				}

				return m_strUserName;
			}
		}

		public Icon Icon
		{
			get
			{
				return Properties.Resources.SheetIcon;
			}
		}

		public bool DeleteActiveItemSupported
		{
			get
			{
				return false;
			}
		}

		public UIState UIState
		{
			get { return m_UIState; }
			set { m_UIState = value; }
		}

		public InitializeState InitializeState
		{
			get
			{
				return m_InitializeState;
			}
		}
		#endregion

		#region IPerceptionSheet Interface Members

		public void UpdateMenuItems()
		{
		}

		public void DeleteActiveItem()
		{}

		public void AutoConfig()
		{ }

		/// <summary>
		/// Order matters: the hardware is initialised before the side bar receives the manager and
		/// before the events are hooked. The first mainframe build is left to the timer, and the
		/// result is always Running.
		/// </summary>
		public InitializeState Initialize( Perception.Common.IProgram iProgram )
		{
			m_iProgram = iProgram;

			m_HardwareManager.InitHardware();
			sideBar1.HardwareManager = m_HardwareManager;

			HookToHardwareManager();

			timer1.Enabled = true;  // Request mainframe rebuild

			m_InitializeState = InitializeState.Running;

			return m_InitializeState;
		}
		#endregion

		#region Hardware Manager

		private void HookToHardwareManager()
		{
			if( m_HardwareManager == null )
			{
				return;
			}

			m_HardwareManager.HardwareChanged += HardwareChanged;
			m_HardwareManager.PoolEntriesChanged += PoolEntriesChanged;
			m_HardwareManager.DiagnosticsStatusUpdated += DiagnosticsStatusUpdated;
		}

		private void UnHookFromHardwareManager()
		{
			if( m_HardwareManager == null )
			{
				return;
			}

			// A failure while unhooking is reported rather than thrown, so disposal can go on.
			try
			{
				m_HardwareManager.HardwareChanged -= HardwareChanged;
				m_HardwareManager.DiagnosticsStatusUpdated -= DiagnosticsStatusUpdated;
				m_HardwareManager.PoolEntriesChanged -= PoolEntriesChanged;
			}
			catch( Exception e )
			{
				Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION( e );
			}
		}

		//Hardware changed being pool updates, and pool entry changed being pool entry updates
		private void PoolEntriesChanged( object sender, GenericEventArgs<string> e )
		{
			// _Source, _Target, _Sequence, _Status, _ScopeEnable, and _PictureTransfer
			this.InvokeOnUI( () => diagnosticsPanel1.UpdatePanel( e.Data ) );
		}
		#endregion

		#region Make Diagrams

		private void HardwareChanged( object sender, EventArgs e )
		{
			// Deal with the list in the sidebar first
			this.InvokeOnUI( () => { sideBar1.SetMainFrames(); } );
		}

		void DiagnosticsStatusUpdated( object sender, EventArgs e )
		{
			// Deal with the list in the sidebar first
			this.InvokeOnUI( () => sideBar1.UpdateDiagnosticsStatus() );
		}
		#endregion

		#region Menus
		public void PostLoad()
		{}

		public ToolStripItem[] GetDynamicMenu()
		{
			return null;
		}
		
		public ToolStripItem[] GetDynamicToolBar()
		{
			// Returns the toolbar's items in a new array of the same item references; returns null
			// once the control is disposed. Each call also tags the refresh button with its
			// restriction id.
			ToolStrip toolstrip1 = this.toolStrip1;

			if( this.IsDisposed || toolstrip1 == null )
			{
				return null;
			}

			ToolStripItem[] toolbarItems = null;
			toolbarItems = new ToolStripItem[toolstrip1.Items.Count];
			toolstrip1.Items.CopyTo( toolbarItems, 0 );

			this.ToolStripButtonRefresh.Tag = HardwareDiagnosticsSheetRestrictionsID.Refresh;

			return toolbarItems;
		}
		#endregion

		#region Serialization
		/// <summary>
		/// Deserialisation only runs the normal constructor, and GetObjectData writes nothing, so
		/// no state carries over.
		/// </summary>
		public SheetControl( SerializationInfo info, StreamingContext context )
			: this()
		{ }

		public void GetObjectData( SerializationInfo info, StreamingContext context )
		{}

		#endregion

		#region Side Bar

		private void sideBar1_OnRecorderSelectionChanged( object sender, string MainframeName, string RecorderName )
		{
			// Empty names arrive here when the side bar clears its recorders.
			diagnosticsPanel1.ShowDiagnostics( MainframeName, RecorderName );
		}
		#endregion

		#region Timers

		private void timer1_Tick( object sender, EventArgs e )
		{
			// Build second tier (Recorders) after a half second has passed. This will smooth out the timing so that as Pools
			// are processed and pointers are relaid, framework refresh events will be consolidated and only one rebuilt on the UI
			timer1.Enabled = false;
			sideBar1.SetMainFrames();
		}
		#endregion

		#region Toolbar

		private void ToolStripButtonRefresh_Click( object sender, EventArgs e )
		{
			m_HardwareManager.RefreshAll();
			// Re-arming the timer delays the mainframe rebuild until 500 ms after the refresh.
			timer1.Enabled = true;
		}
		#endregion

		#region Clean Up

		/// <summary>
		/// The timer is stopped and unsubscribed first, so no tick rebuilds the side bar while the
		/// manager is unhooked and disposed. m_bDisposed is set even if a step throws.
		/// </summary>
		private void CleanUp()
		{
			if( m_bDisposed == true )
			{
				return;
			}
			try
			{
				timer1.Enabled = false;
				timer1.Tick -= timer1_Tick;
				timer1.Dispose();
				timer1 = null;

				UnHookFromHardwareManager();

				if( m_HardwareManager != null )
				{
					m_HardwareManager.Dispose();
				}
				m_HardwareManager = null;
			}
			catch( Exception exp )
			{
				Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION( exp );
			}

			m_bDisposed = true;
		}

		protected override void Dispose( bool disposing )
		{
			// Runs whether or not disposing is true.
			CleanUp();

			if( disposing && (components != null) )
				components.Dispose();

			base.Dispose( disposing );
		}
		#endregion

		#region Component Designer generated code

		private System.ComponentModel.IContainer components;
		private SideBar sideBar1;
		private DiagnosticsPanel diagnosticsPanel1;
		private System.Windows.Forms.Timer timer1;
		private System.Windows.Forms.ToolStrip toolStrip1;
		private System.Windows.Forms.ToolStripButton ToolStripButtonRefresh;

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( SheetControl ) );
			this.timer1 = new System.Windows.Forms.Timer( this.components );
			this.toolStrip1 = new System.Windows.Forms.ToolStrip();
			this.ToolStripButtonRefresh = new System.Windows.Forms.ToolStripButton();
			this.diagnosticsPanel1 = new Perception.Sheets.Diagnostics.Status.DiagnosticsPanel();
			this.sideBar1 = new Perception.Sheets.Diagnostics.Status.SideBar();
			this.toolStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// timer1
			// 
			this.timer1.Interval = 500;
			this.timer1.Tick += new System.EventHandler( this.timer1_Tick );
			// 
			// toolStrip1
			// 
			this.toolStrip1.ImageScalingSize = new System.Drawing.Size( 24, 24 );
			this.toolStrip1.Items.AddRange( new System.Windows.Forms.ToolStripItem[] {
            this.ToolStripButtonRefresh} );
			resources.ApplyResources( this.toolStrip1, "toolStrip1" );
			this.toolStrip1.Name = "toolStrip1";
			// 
			// ToolStripButtonRefresh
			// 
			this.ToolStripButtonRefresh.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.ToolStripButtonRefresh.Image = global::Perception.Sheets.Diagnostics.Status.Properties.Resources.Refresh;
			this.ToolStripButtonRefresh.Name = "ToolStripButtonRefresh";
			resources.ApplyResources( this.ToolStripButtonRefresh, "ToolStripButtonRefresh" );
			this.ToolStripButtonRefresh.Click += new System.EventHandler( this.ToolStripButtonRefresh_Click );
			// 
			// diagnosticsPanel1
			// 
			this.diagnosticsPanel1.HardwareManager = null;
			resources.ApplyResources( this.diagnosticsPanel1, "diagnosticsPanel1" );
			this.diagnosticsPanel1.Name = "diagnosticsPanel1";
			// 
			// sideBar1
			// 
			this.sideBar1.HardwareManager = null;
			resources.ApplyResources( this.sideBar1, "sideBar1" );
			this.sideBar1.Name = "sideBar1";
			this.sideBar1.OnRecorderSelectionChanged += new Perception.Sheets.Diagnostics.Status.RecorderSelectionChangedDelegate( this.sideBar1_OnRecorderSelectionChanged );
			// 
			// SheetControl
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Controls.Add( this.diagnosticsPanel1 );
			this.Controls.Add( this.sideBar1 );
			this.Controls.Add( this.toolStrip1 );
			this.Name = "SheetControl";
			resources.ApplyResources( this, "$this" );
			this.toolStrip1.ResumeLayout( false );
			this.toolStrip1.PerformLayout();
			this.ResumeLayout( false );
			this.PerformLayout();

		}
		#endregion
	}
}
