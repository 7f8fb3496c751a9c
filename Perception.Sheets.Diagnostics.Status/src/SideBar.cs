/*
 * Shows a navigation bar with a Mainframes group and a Recorders group, each holding a selector
 * that is built with a reference to this SideBar. MainframeSelected points the recorder selector
 * at the chosen mainframe. RecorderSelected raises OnRecorderSelectionChanged with the mainframe
 * and recorder names, which SheetControl forwards to its diagnostics panel. SetMainFrames and
 * UpdateDiagnosticsStatus pass the host's hardware events down to the selectors.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Perception;
using DevExpress.XtraNavBar;

namespace Perception.Sheets.Diagnostics.Status
{
	public class SideBar : UserControl
	{
		#region Member Variables

		#region Controls
		private MainframeSelector m_MainframeSelector;
		private RecorderSelector m_RecorderSelector;

		private NavBarGroup m_MainframesGroup = null;
		private NavBarGroup m_ModulesGroup = null;
		#endregion

		private bool m_bDisposed = false;

		#region Hardware, Recorders, and Pools
		/// <summary>
		/// Set and owned by the hosting sheet; CleanUp only drops this reference and does not
		/// dispose the manager.
		/// </summary>
		private HardwareManager m_HardwareManager = null;
		#endregion
		#endregion

		#region Constructor

		public SideBar()
		{
			InitializeComponent();

			// Both selectors must exist before CreateSideBar, which places them in the nav bar
			// groups.
			m_MainframeSelector = new MainframeSelector( this );
			m_RecorderSelector = new RecorderSelector( this );

			CreateSideBar();
		}
		#endregion

		#region Events

		public event RecorderSelectionChangedDelegate OnRecorderSelectionChanged;
		#endregion

		#region Properties

		public HardwareManager HardwareManager
		{
			get
			{
				return m_HardwareManager;
			}
			set
			{
				m_HardwareManager = value;
			}
		}
		#endregion

		#region Public Members

		public void SetMainFrames()
		{
			// The selector is null after CleanUp, so calls that arrive after disposal do nothing.
			if( m_MainframeSelector == null )
			{
				return;
			}

			m_MainframeSelector.SetMainFrames();
		}

        //mainframe update diagnostic status
        internal void UpdateDiagnosticsStatus()
        {
            if (m_MainframeSelector != null)
            {
                m_MainframeSelector.UpdateDiagnosticsStatus();
            }

            if (m_RecorderSelector != null)
            {
                m_RecorderSelector.UpdateDiagnosticsStatus();
            }
        }

		/// <summary>
		/// Empties the recorder list, then reports a selection with empty names so listeners clear
		/// their view.
		/// </summary>
		internal void ClearRecorders()
		{
			if( m_RecorderSelector != null )
			{
				m_RecorderSelector.SetMainframe( string.Empty );
			}

			RecorderSelected( string.Empty, string.Empty );
		}
		#endregion

		#region Side Bar 

		private void CreateSideBar()
		{
			Common.Helpers.ColorHelper.SetupNavBarControl( this.navSideBar );
			m_MainframeSelector.BackColor = Color.Transparent;
			m_RecorderSelector.BackColor = Color.Transparent;

			m_MainframesGroup = Perception.DXperience.NavBarSupport.CreateControlGroup( navSideBar, "Mainframes", m_MainframeSelector );

			m_ModulesGroup = Perception.DXperience.NavBarSupport.CreateControlGroup( navSideBar, "Recorders", m_RecorderSelector );
		}

		internal void MainframeSelected( string cMainframeName )
		{
			if( m_RecorderSelector != null )
			{
				m_RecorderSelector.SetMainframe( cMainframeName );
			}
		}

		internal void RecorderSelected( string cMainframeName, string cRecorderName )
		{
			// With no subscribers, the selection is simply dropped.
			if( OnRecorderSelectionChanged != null )
			{
				OnRecorderSelectionChanged( this, cMainframeName, cRecorderName );
			}
		}
		#endregion

		#region Clean up

		private void CleanUp()
		{
			if( m_bDisposed == true )
			{
				return;
			}

			try
			{
				m_HardwareManager = null;

				if( m_MainframeSelector != null )
				{
					m_MainframeSelector.Dispose();
				}
				m_MainframeSelector = null;

				if( m_RecorderSelector != null )
				{
					m_RecorderSelector.Dispose();
				}
				m_RecorderSelector = null;

				// Removes all subscribers, so the side bar no longer holds references to its
				// listeners.
				OnRecorderSelectionChanged = null;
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
			{
				components.Dispose();
			}

			base.Dispose( disposing );
		}
		#endregion

		#region Component Designer generated code

		private System.ComponentModel.IContainer components;
		private DevExpress.XtraNavBar.NavBarControl navSideBar;

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.navSideBar = new DevExpress.XtraNavBar.NavBarControl();
			((System.ComponentModel.ISupportInitialize)(this.navSideBar)).BeginInit();
			this.SuspendLayout();
			// 
			// navSideBar
			// 
			this.navSideBar.ContentButtonHint = null;
			this.navSideBar.Dock = System.Windows.Forms.DockStyle.Fill;
			this.navSideBar.Location = new System.Drawing.Point(0, 0);
			this.navSideBar.Name = "navSideBar";
			this.navSideBar.Size = new System.Drawing.Size(195, 591);
			this.navSideBar.StoreDefaultPaintStyleName = true;
			this.navSideBar.TabIndex = 2;
			this.navSideBar.Text = "navBarControl1";
			// 
			// SideBar
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Controls.Add(this.navSideBar);
			this.Name = "SideBar";
			this.Size = new System.Drawing.Size(195, 591);
			((System.ComponentModel.ISupportInitialize)(this.navSideBar)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
