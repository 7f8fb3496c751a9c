/*
 * Provides a side-bar panel of buttons that add a sensor of a chosen type, or one read from a
 * user-picked virtual TEDS file, to the sensor group selected in a SensorsTree, plus a
 * search-result wrapper for a sensor or a group. The panel enables or disables itself as a whole
 * from the tree's selected node, the tree's database view, the restriction level and whether the
 * SensorManager singleton is loading a database. It re-evaluates that state on tree selection,
 * tree mouse-up, handle creation, database collection changes and restriction changes. Until a
 * tree is attached through SetSensorsTree, the panel stays disabled. Every add button goes through
 * AddSensor, which finds the target group from the selected node and does nothing when there is
 * none.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Perception.Sheets.Sensors.Properties;
using Perception.Controls.NavigatorTrees;
using Perception.SensorManagement;
using Perception.Controls.Search;
using Perception.SensorImporter;
using System.Collections.Generic;
using Perception.Common;

namespace Perception.Sheets.Sensors.SideBarControls
{
	using Common = PerceptionCommon;

	/// <summary>
	/// Wraps either a sensor or a sensor group, one per constructor, leaving the other field null.
	/// Its display name, category and sort order all derive from the wrapped item.
	/// </summary>
	internal class SearchObject : IComparable, Controls.Search.ISearchControlResultObject
	{
		#region Member Data
		private Common.ISensor m_itfSensor;
		private Common.ISensorGroup m_itfSensorGroup;
		#endregion

		#region Constructors
		public SearchObject(Common.ISensor itfSensor)
		{
			m_itfSensor = itfSensor;
		}

		public SearchObject(Common.ISensorGroup itfSensorGroup)
		{
			m_itfSensorGroup = itfSensorGroup;
		}
		#endregion

		public override string ToString()
		{
			if (m_itfSensor != null)
			{
				return m_itfSensor.Name;
			}
			if (m_itfSensorGroup != null)
			{
				return m_itfSensorGroup.Name;
			}

			return base.ToString();
		}

		/// <summary>
		/// A null tree is ignored. The wrapped sensor or group is selected through the tree's own
		/// lookup.
		/// </summary>
		internal void SelectInTree(SensorsTree objSensorsTree)
		{
			if (objSensorsTree == null)
				return;

			if (m_itfSensor != null)
			{
				objSensorsTree.SelectSensor(m_itfSensor);
			}
			if (m_itfSensorGroup != null)
			{
				objSensorsTree.SelectGroup(m_itfSensorGroup);
			}
		}

		#region ISearchControlResultObject Members
		/// <summary>
		/// For a sensor this is its group's UniqueName, and for a group it is its parent's
		/// UniqueName. Either is null when that group or parent is missing, and it is an empty
		/// string when nothing is wrapped.
		/// </summary>
		public string Category
		{
			get
			{
				if (m_itfSensor != null)
				{
					return m_itfSensor?.Group?.UniqueName;
				}
				if (m_itfSensorGroup != null)
				{
					return m_itfSensorGroup?.Parent?.UniqueName;
				}

				return string.Empty;
			}
		}

		/// <summary>
		/// Equals the display name, so two items with the same name report the same UniqueName.
		/// </summary>
		public string UniqueName
		{
			get
			{
				return this.ToString();
			}
		}

		public bool OnTop
		{
			get
			{
				return false;
			}
		}
		#endregion

		#region IComparable Members
		/// <summary>
		/// Orders by display strings using the current culture. A null obj throws, because ToString
		/// is called on it.
		/// </summary>
		public int CompareTo(object obj)
		{
			return String.Compare(this.ToString(), obj.ToString());
		}
		#endregion
	}

	internal class Sensors : UserControl, IRestrictions
	{
		private SensorManager m_SensorManager = null;
		protected SensorsTree m_SensorsTree;
		/// <summary>
		/// Created on the first load click and then reused, so later opens keep the dialog's
		/// settings. It is disposed in Dispose.
		/// </summary>
		private OpenFileDialog m_ofdVirtualTEDS = null;

		#region Restrictions

		/// <summary>
		/// Only Restricted_User blocks adding sensors; see IsReadWrite.
		/// </summary>
		private RestrictionsType m_Restrictions;

		#endregion

		private System.ComponentModel.IContainer components;
		public System.Windows.Forms.ToolTip toolTip1;
		private Button btnRPMSensor;
		private Button btnTemperatureTC;
		private Button btnStrainGage;
		private Button btnBridge;
		private Button btnCurrent;
		private Button btnVoltage;
		private Button btnLoadVirtualTEDS;
		private Button btnVoltageProb;
		private Button btnCurrentProbeVout;
		private Button btnCurrentProbeAout;
		private Button btnPiezoCharge;
		private Button btnPiezoIEPE;
		private Button btnIndFrequency;
		private Button btnFrequency;
		private Button btnIndCounter;
		private Button btnCounter;
		private Button btnLoadCurrentLoop;
		private Button btnTemperaturePT;
		private Button btnResistance;
		private Button btnCAN;

		public Sensors()
		{
			InitializeComponent();

			m_SensorManager = SensorManager.Instance;

			if (m_SensorManager == null)
			{
				return;
			}

			// While the manager is loading a database, the panel starts disabled. If Instance is
			// null, none of these subscriptions are made.
			m_SensorManager.DatabaseCollectionChanged += new SensorManager.DatabaseCollectionChangedDelegate(m_SensorManager_DatabaseCollectionChanged);
			this.Enabled = !m_SensorManager.LoadingDB;

			this.btnStrainGage.EnabledChanged += new EventHandler(btnStrainGage_EnabledChanged);
			// Called once directly so the icon matches the button's initial Enabled state, since
			// the handler only runs on later changes.
			this.btnStrainGage_EnabledChanged(this.btnStrainGage, EventArgs.Empty);

			// Passing null disables the panel regardless of the LoadingDB check above, so it stays
			// off until a tree with a selection is attached.
			this.SetButtonStates(null);
		}

		#region Helpers
		/// <summary>
		/// The old tree is unhooked before being replaced, so its events stop reaching this panel.
		/// Passing the same tree again unhooks and rehooks it without doubling the handlers.
		/// </summary>
		internal void SetSensorsTree(SensorsTree sensorstree)
		{
			UnhookTree(m_SensorsTree);
			m_SensorsTree = sensorstree;
			if (sensorstree != null)
			{
				SetButtonStates(sensorstree.SelectedNode);
			}
			else
			{
				SetButtonStates(null);
			}
			HookTree(m_SensorsTree);
		}

		private void HookTree(SensorsTree sensorstree)
		{
			if (sensorstree == null)
				return;
			sensorstree.AfterSelect += new TreeViewEventHandler(sensorstree_AfterSelect);
			sensorstree.MouseUp += new MouseEventHandler(sensorstree_MouseUp);
		}

		private void UnhookTree(SensorsTree sensorstree)
		{
			if (sensorstree == null)
				return;
			sensorstree.AfterSelect -= new TreeViewEventHandler(sensorstree_AfterSelect);
			sensorstree.MouseUp -= new MouseEventHandler(sensorstree_MouseUp);
		}

		/// <summary>
		/// Refreshes on clicks that leave the selection unchanged and therefore raise no
		/// AfterSelect. This handler is only hooked on a non-null tree.
		/// </summary>
		private void sensorstree_MouseUp(object sender, MouseEventArgs e)
		{
			SetButtonStates(m_SensorsTree.SelectedNode);
		}

		private void sensorstree_AfterSelect(object sender, TreeViewEventArgs e)
		{
			SetButtonStates(e.Node);
		}

		/// <summary>
		/// May be raised off the UI thread. BeginInvoke needs a window handle, so the call is
		/// dropped while the control has no handle or is disposed. Otherwise it is re-posted
		/// asynchronously to the UI thread.
		/// </summary>
		private void m_SensorManager_DatabaseCollectionChanged(Common.ISensorDatabase database)
		{
			if (this.IsDisposed || (this.IsHandleCreated == false))
			{
				return;
			}
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new SensorManager.DatabaseCollectionChangedDelegate(m_SensorManager_DatabaseCollectionChanged), new object[] { database });
				return;
			}

			// While loading, the panel is disabled outright. It is enabled again only by a later
			// change event that recomputes the state.
			if (m_SensorManager.LoadingDB)
			{
				this.Enabled = false;
				return;
			}
			SetButtonStates(m_SensorsTree?.SelectedNode);
		}

		/// <summary>
		/// Database changes raised before the handle existed were dropped, so the state is
		/// recomputed here.
		/// </summary>
		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			SetButtonStates(m_SensorsTree?.SelectedNode);
		}

		private void btnVoltage_Click(object sender, EventArgs e)
		{

			AddSensor(Common.SensorType.Voltage);
		}

		private void btnVoltageProbe_Click(object sender, EventArgs e)
		{
			AddSensor(Common.SensorType.Voltage, VoltageSensor.VoltageSensorType.Probe10X);
		}

		private void btnCurrentProbeVout_Click(object sender, EventArgs e)
		{
			// A current probe with voltage output is added as a Voltage sensor with a probe
			// subtype, while the current-output probe below is added as a Current sensor.
			AddSensor(Common.SensorType.Voltage, VoltageSensor.VoltageSensorType.Probe100MVA);
		}

		private void btnCurrentProbeAout_Click(object sender, EventArgs e)
		{
			AddSensor(Common.SensorType.Current, CurrentSensor.CurrentSensorType.Probe100MV);
		}

		private void btnCurrent_Click(object sender, EventArgs e)
		{
			AddSensor(Common.SensorType.Current);
		}

		private void btnPiezoCharge_Click(object sender, EventArgs e)
		{
			AddSensor(Common.SensorType.Charge);
		}

		private void btnPiezoIEPE_Click(object sender, EventArgs e)
		{
			AddSensor(Common.SensorType.IEPE);
		}

		private void btnBridge_Click(object sender, EventArgs e)
		{
			AddSensor(Common.SensorType.Bridge);
		}

		private void btnTemperatureTC_Click(object sender, EventArgs e)
		{
			AddSensor(Common.SensorType.Thermocouple);
		}

		private void btnTemperaturePT_Click(object sender, EventArgs e)
		{
			AddSensor(Common.SensorType.RTD);
		}

		private void btnResistance_Click(object sender, EventArgs e)
		{
			AddSensor(Common.SensorType.Resistance);
		}

		private void btnStrainGage_Click(object sender, EventArgs e)
		{
			AddSensor(Common.SensorType.Strain);
		}

		private void btnRPMSensor_Click(object sender, EventArgs e)
		{
			AddSensor(Common.SensorType.RPM);
		}

		private void btnCAN_Click(object sender, EventArgs e)
		{
			AddSensor(Common.SensorType.CAN);
		}

		private void btnLoadVirtualTEDS_Click(object sender, EventArgs e)
		{
            if (m_ofdVirtualTEDS == null)
            {
                m_ofdVirtualTEDS = new OpenFileDialog();
                m_ofdVirtualTEDS.Title = Resources.IDS_LOAD_VIRTUAL_TEDS_CAPTION;
                m_ofdVirtualTEDS.Filter = Resources.IDS_LOAD_VIRTUAL_TEDS_FILTER;
                m_ofdVirtualTEDS.Multiselect = false;
                string strStartLoc = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
                m_ofdVirtualTEDS.InitialDirectory = strStartLoc;
            }

			// Cancelling the dialog does nothing. Any exception while adding the sensor from the
			// chosen file is shown as a warning instead of propagating.
			if (m_ofdVirtualTEDS.ShowDialog(this) == DialogResult.OK)
			{
				try
				{
					AddSensor(m_ofdVirtualTEDS.FileName);
				}
				catch
				{
					// The message resource receives the line break as its {0} argument.
					string strMessage = string.Format(Resources.IDS_VIRTUAL_TEDS_LOAD_ERROR_MESSAGE, System.Environment.NewLine);
                    PerceptionMessageBox.Show(this, strMessage, Resources.IDS_VIRTUAL_TEDS_LOAD_ERROR_CAPTION, PerceptionMessageBoxButtons.OK, PerceptionMessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
				}
			}
		}

		private void btnCounter_Click(object sender, EventArgs e)
		{
			AddSensor(Common.SensorType.Counter);
		}

		private void btnInductiveCounter_Click(object sender, EventArgs e)
		{
			AddSensor(Common.SensorType.InductiveCounter);
		}

		private void btnFrequency_Click(object sender, EventArgs e)
		{
			AddSensor(Common.SensorType.Frequency);
		}

		private void btnInductiveFrequency_Click(object sender, EventArgs e)
		{
			AddSensor(Common.SensorType.InductiveFrequency);
		}

		private void btnCurrentLoop_Click(object sender, EventArgs e)
		{
			AddSensor(Common.SensorType.Current_Loop_4_20mA);
		}

		#endregion

		#region Private Helpers
		/// <summary>
		/// A null node or a missing tree disables the panel. Otherwise the result depends on the
		/// node kind and the view. For example, in UsageView a selected sensor whose Status
		/// includes AddedToFromSchedule counts as orphaned and disables the panel. A root node
		/// always disables it, as does Restricted_User.
		/// </summary>
		private void SetButtonStates(TreeNode tn)
		{
			if (tn == null || m_SensorsTree == null)
			{
				this.Enabled = false;
				return;
			}

			bool isSensor = tn is SensorNode;
			bool isOrphaned = false;
			if (isSensor)
			{
				Common.ISensor sensor = ((SensorNode)tn).Sensor;
				if (sensor != null)
				{
					// This bit test is true only when every bit of AddedToFromSchedule is set in
					// Status.
					isOrphaned = Common.VisualState.AddedToFromSchedule == (Common.VisualState.AddedToFromSchedule & sensor.Status);
				}
			}

			bool isGroup = tn is SensorGroupNode;
			bool isGroupProtected = false;
			if (isGroup)
			{
				List<SensorGroup> sensorGroupList = ((SensorGroupNode)tn).SensorGroup;
				// The group counts as protected if any listed group has ProtectedInUse set. An
				// empty list leaves it unprotected.
				foreach (SensorGroup group in sensorGroupList)
					isGroupProtected |= (Common.VisualState.ProtectedInUse == (Common.VisualState.ProtectedInUse & group.Status));
			}

			bool isDataBase = tn is DataBaseNode;
			bool isReadOnly = false;
			if (isDataBase)
			{
				Common.ISensorDatabase database = ((DataBaseNode)tn).DataBase;
				if (database != null)
				{
					isReadOnly = database.ReadOnly;
				}
			}
			bool isRoot = tn is RootSensorGroupNode;

			// The group clause excludes database nodes, so a node matching both kinds is judged
			// only by its database's ReadOnly flag. Outside UsageView, only sensor and group nodes
			// are checked, without orphan or protection tests.
			if (m_SensorsTree.DatabaseView == Perception.Controls.NavigatorTrees.SensorDatabaseView.UsageView)
			{
				this.Enabled = ((isSensor && !isOrphaned) ||
					(isGroup && !isGroupProtected && !isDataBase) ||
					(isDataBase && !isReadOnly)) &&
					!isRoot && IsReadWrite();
			}
			else
			{
				this.Enabled = (isSensor || isGroup) && !isRoot && IsReadWrite();
			}
		}

		/// <summary>
		/// In the shown code, only the strain gage button swaps to a grey icon when it is disabled.
		/// </summary>
		private void btnStrainGage_EnabledChanged(object sender, EventArgs e)
		{
			if (btnStrainGage.Enabled)
			{
				btnStrainGage.BackgroundImage = global::Perception.Sheets.Sensors.Properties.Resources.v2_sensnav_straingage_icon_26x26;
			}
			else
			{
				btnStrainGage.BackgroundImage = global::Perception.Sheets.Sensors.Properties.Resources.v2_sensnav_straingage_icon_26x26_grey;
			}
		}

		/// <summary>
		/// Get the active tree node.
		/// </summary>
		/// <returns>The active tree node.</returns>
		private TreeNode GetActiveTreeNode()
		{
			if (this.m_SensorsTree == null)
			{
				return null;
			}

			return this.m_SensorsTree.SelectedNode;
		}

		/// <summary>
		/// Get active sensor group node.
		/// </summary>
		/// <returns>Active sensor group node if one is available, null otherwise.</returns>
		private SensorGroupNode GetActiveSensorGroupNode()
		{
			// When a sensor is selected, its parent is used if it is a SensorGroupNode, otherwise
			// null. Any other node is used only if it is itself a SensorGroupNode.
			TreeNode tn = this.GetActiveTreeNode();

			if (tn is SensorNode)
			{
				return ((SensorNode)tn).Parent as SensorGroupNode;
			}
			return this.GetActiveTreeNode() as SensorGroupNode;
		}

		private void AddSensor(Common.SensorType sensorType)
		{
			AddSensor(sensorType, null);
		}

		/// <summary>
		/// Add a sensor to currently highlighted sensor group.
		/// </summary>
		/// <param name="sensorType">Type of sensor to add.</param>
		private void AddSensor(Common.SensorType sensorType, object subtype)
		{
			SensorGroupNode sgn = this.GetActiveSensorGroupNode();

			// Without a target group, the click is silently ignored.
			if (sgn == null)
			{
				return;
			}

			sgn.AddNewSensor(sensorType, subtype);
		}

		/// <summary>
		/// Exceptions from loading the file propagate to btnLoadVirtualTEDS_Click, which reports
		/// them.
		/// </summary>
		private void AddSensor(string strVirtualTEDSLocation)
		{
			SensorGroupNode sgn = this.GetActiveSensorGroupNode();

			if (sgn == null)
			{
				return;
			}

			sgn.AddNewSensor(strVirtualTEDSLocation);
		}
		#endregion

		#region Public Properties

		public RestrictionsType Restrictions
		{
			get
			{
				return m_Restrictions;
			}
			set
			{
				// Assigning the same value skips recomputing the panel state.
				if (m_Restrictions == value)
				{
					return;
				}

				m_Restrictions = value;

				this.SetRestrictions();
			}
		}
		private void SetRestrictions()
		{
			if (m_SensorsTree != null)
			{
				SetButtonStates(m_SensorsTree.SelectedNode);
			}
			else
			{
				SetButtonStates(null);
			}
		}
		#endregion

		#region Localization
		/// <summary>
		/// Any restriction value other than Restricted_User allows editing.
		/// </summary>
		private bool IsReadWrite()
		{
			return (this.m_Restrictions != RestrictionsType.Restricted_User);
		}
		#endregion

		#region Component Designer generated code

		/// <summary>
		/// Unsubscribing from the manager singleton and the tree stops those longer-lived objects
		/// from holding this control through their event delegates and calling it after disposal.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				UnhookTree(m_SensorsTree);
				m_SensorsTree = null;

				if (m_ofdVirtualTEDS != null)
				{
					m_ofdVirtualTEDS.Dispose();
				}
				m_ofdVirtualTEDS = null;
				this.btnStrainGage.EnabledChanged -= new EventHandler(btnStrainGage_EnabledChanged);
				if (m_SensorManager != null)
				{
					m_SensorManager.DatabaseCollectionChanged -= new SensorManager.DatabaseCollectionChangedDelegate(m_SensorManager_DatabaseCollectionChanged);
				}
				if (components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Perception.Sheets.Sensors.SideBarControls.Sensors));
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.btnCurrent = new System.Windows.Forms.Button();
			this.btnVoltage = new System.Windows.Forms.Button();
			this.btnTemperatureTC = new System.Windows.Forms.Button();
			this.btnStrainGage = new System.Windows.Forms.Button();
			this.btnLoadVirtualTEDS = new System.Windows.Forms.Button();
			this.btnRPMSensor = new System.Windows.Forms.Button();
			this.btnBridge = new System.Windows.Forms.Button();
			this.btnVoltageProb = new System.Windows.Forms.Button();
			this.btnCurrentProbeVout = new System.Windows.Forms.Button();
			this.btnCurrentProbeAout = new System.Windows.Forms.Button();
			this.btnPiezoCharge = new System.Windows.Forms.Button();
			this.btnPiezoIEPE = new System.Windows.Forms.Button();
			this.btnIndFrequency = new System.Windows.Forms.Button();
			this.btnFrequency = new System.Windows.Forms.Button();
			this.btnIndCounter = new System.Windows.Forms.Button();
			this.btnCounter = new System.Windows.Forms.Button();
			this.btnLoadCurrentLoop = new System.Windows.Forms.Button();
			this.btnTemperaturePT = new System.Windows.Forms.Button();
			this.btnResistance = new System.Windows.Forms.Button();
			this.btnCAN = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// btnCurrent
			// 
			this.btnCurrent.BackgroundImage = global::Perception.Sheets.Sensors.Properties.Resources.v2_sensnav_current_dc_icon_26x26;
			resources.ApplyResources(this.btnCurrent, "btnCurrent");
			this.btnCurrent.Name = "btnCurrent";
			this.toolTip1.SetToolTip(this.btnCurrent, resources.GetString("btnCurrent.ToolTip"));
			this.btnCurrent.Click += new System.EventHandler(this.btnCurrent_Click);
			// 
			// btnVoltage
			// 
			this.btnVoltage.BackgroundImage = global::Perception.Sheets.Sensors.Properties.Resources.v2_sensnav_voltage_dc_icon_26x26;
			resources.ApplyResources(this.btnVoltage, "btnVoltage");
			this.btnVoltage.Name = "btnVoltage";
			this.toolTip1.SetToolTip(this.btnVoltage, resources.GetString("btnVoltage.ToolTip"));
			this.btnVoltage.Click += new System.EventHandler(this.btnVoltage_Click);
			// 
			// btnTemperatureTC
			// 
			this.btnTemperatureTC.BackgroundImage = global::Perception.Sheets.Sensors.Properties.Resources.v2_sensnav_temp_tc_B_icon_26x26;
			resources.ApplyResources(this.btnTemperatureTC, "btnTemperatureTC");
			this.btnTemperatureTC.Name = "btnTemperatureTC";
			this.toolTip1.SetToolTip(this.btnTemperatureTC, resources.GetString("btnTemperatureTC.ToolTip"));
			this.btnTemperatureTC.Click += new System.EventHandler(this.btnTemperatureTC_Click);
			// 
			// btnStrainGage
			// 
			this.btnStrainGage.BackgroundImage = global::Perception.Sheets.Sensors.Properties.Resources.v2_sensnav_straingage_icon_26x26;
			resources.ApplyResources(this.btnStrainGage, "btnStrainGage");
			this.btnStrainGage.Name = "btnStrainGage";
			this.toolTip1.SetToolTip(this.btnStrainGage, resources.GetString("btnStrainGage.ToolTip"));
			this.btnStrainGage.Click += new System.EventHandler(this.btnStrainGage_Click);
			// 
			// btnLoadVirtualTEDS
			// 
			this.btnLoadVirtualTEDS.BackgroundImage = global::Perception.Sheets.Sensors.Properties.Resources.sensdbtask_load_VT_icon_26x26;
			resources.ApplyResources(this.btnLoadVirtualTEDS, "btnLoadVirtualTEDS");
			this.btnLoadVirtualTEDS.Name = "btnLoadVirtualTEDS";
			this.toolTip1.SetToolTip(this.btnLoadVirtualTEDS, resources.GetString("btnLoadVirtualTEDS.ToolTip"));
			this.btnLoadVirtualTEDS.Click += new System.EventHandler(this.btnLoadVirtualTEDS_Click);
			// 
			// btnRPMSensor
			// 
			this.btnRPMSensor.BackgroundImage = global::Perception.Sheets.Sensors.Properties.Resources.v2_sensnav_RPM_icon_26x26;
			resources.ApplyResources(this.btnRPMSensor, "btnRPMSensor");
			this.btnRPMSensor.Name = "btnRPMSensor";
			this.toolTip1.SetToolTip(this.btnRPMSensor, resources.GetString("btnRPMSensor.ToolTip"));
			this.btnRPMSensor.Click += new System.EventHandler(this.btnRPMSensor_Click);
			// 
			// btnBridge
			// 
			this.btnBridge.BackgroundImage = global::Perception.Sheets.Sensors.Properties.Resources.v2_sensnav_bridge_4_icon_26x26;
			resources.ApplyResources(this.btnBridge, "btnBridge");
			this.btnBridge.Name = "btnBridge";
			this.toolTip1.SetToolTip(this.btnBridge, resources.GetString("btnBridge.ToolTip"));
			this.btnBridge.Click += new System.EventHandler(this.btnBridge_Click);
			// 
			// btnVoltageProb
			// 
			this.btnVoltageProb.BackgroundImage = global::Perception.Sheets.Sensors.Properties.Resources.v3_sensnav_probe_U_u_icon_26x26;
			resources.ApplyResources(this.btnVoltageProb, "btnVoltageProb");
			this.btnVoltageProb.Name = "btnVoltageProb";
			this.toolTip1.SetToolTip(this.btnVoltageProb, resources.GetString("btnVoltageProb.ToolTip"));
			this.btnVoltageProb.Click += new System.EventHandler(this.btnVoltageProbe_Click);
			// 
			// btnCurrentProbeVout
			// 
			this.btnCurrentProbeVout.BackgroundImage = global::Perception.Sheets.Sensors.Properties.Resources.v3_sensnav_probe_A_u_icon_26x26;
			resources.ApplyResources(this.btnCurrentProbeVout, "btnCurrentProbeVout");
			this.btnCurrentProbeVout.Name = "btnCurrentProbeVout";
			this.toolTip1.SetToolTip(this.btnCurrentProbeVout, resources.GetString("btnCurrentProbeVout.ToolTip"));
			this.btnCurrentProbeVout.Click += new System.EventHandler(this.btnCurrentProbeVout_Click);
			// 
			// btnCurrentProbeAout
			// 
			this.btnCurrentProbeAout.BackgroundImage = global::Perception.Sheets.Sensors.Properties.Resources.v3_sensnav_probe_A_i_icon_26x26;
			resources.ApplyResources(this.btnCurrentProbeAout, "btnCurrentProbeAout");
			this.btnCurrentProbeAout.Name = "btnCurrentProbeAout";
			this.toolTip1.SetToolTip(this.btnCurrentProbeAout, resources.GetString("btnCurrentProbeAout.ToolTip"));
			this.btnCurrentProbeAout.Click += new System.EventHandler(this.btnCurrentProbeAout_Click);
			// 
			// btnPiezoCharge
			// 
			this.btnPiezoCharge.BackgroundImage = global::Perception.Sheets.Sensors.Properties.Resources.v2_sensnav_piezocharge_icon_26x26;
			resources.ApplyResources(this.btnPiezoCharge, "btnPiezoCharge");
			this.btnPiezoCharge.Name = "btnPiezoCharge";
			this.toolTip1.SetToolTip(this.btnPiezoCharge, resources.GetString("btnPiezoCharge.ToolTip"));
			this.btnPiezoCharge.Click += new System.EventHandler(this.btnPiezoCharge_Click);
			// 
			// btnPiezoIEPE
			// 
			this.btnPiezoIEPE.BackgroundImage = global::Perception.Sheets.Sensors.Properties.Resources.v2_sensnav_piezoIEPE_icon_26x26;
			resources.ApplyResources(this.btnPiezoIEPE, "btnPiezoIEPE");
			this.btnPiezoIEPE.Name = "btnPiezoIEPE";
			this.toolTip1.SetToolTip(this.btnPiezoIEPE, resources.GetString("btnPiezoIEPE.ToolTip"));
			this.btnPiezoIEPE.Click += new System.EventHandler(this.btnPiezoIEPE_Click);
			// 
			// btnIndFrequency
			// 
			this.btnIndFrequency.BackgroundImage = global::Perception.Sheets.Sensors.Properties.Resources.v2_sensnav_frequency_indu_icon_26x26;
			resources.ApplyResources(this.btnIndFrequency, "btnIndFrequency");
			this.btnIndFrequency.Name = "btnIndFrequency";
			this.toolTip1.SetToolTip(this.btnIndFrequency, resources.GetString("btnIndFrequency.ToolTip"));
			this.btnIndFrequency.Click += new System.EventHandler(this.btnInductiveFrequency_Click);
			// 
			// btnFrequency
			// 
			this.btnFrequency.BackgroundImage = global::Perception.Sheets.Sensors.Properties.Resources.v2_sensnav_frequency_icon_26x26;
			resources.ApplyResources(this.btnFrequency, "btnFrequency");
			this.btnFrequency.Name = "btnFrequency";
			this.toolTip1.SetToolTip(this.btnFrequency, resources.GetString("btnFrequency.ToolTip"));
			this.btnFrequency.Click += new System.EventHandler(this.btnFrequency_Click);
			// 
			// btnIndCounter
			// 
			this.btnIndCounter.BackgroundImage = global::Perception.Sheets.Sensors.Properties.Resources.v2_sensnav_counter_indu_icon_26x26;
			resources.ApplyResources(this.btnIndCounter, "btnIndCounter");
			this.btnIndCounter.Name = "btnIndCounter";
			this.toolTip1.SetToolTip(this.btnIndCounter, resources.GetString("btnIndCounter.ToolTip"));
			this.btnIndCounter.Click += new System.EventHandler(this.btnInductiveCounter_Click);
			// 
			// btnCounter
			// 
			this.btnCounter.BackgroundImage = global::Perception.Sheets.Sensors.Properties.Resources.v2_sensnav_counter_icon_26x26;
			resources.ApplyResources(this.btnCounter, "btnCounter");
			this.btnCounter.Name = "btnCounter";
			this.toolTip1.SetToolTip(this.btnCounter, resources.GetString("btnCounter.ToolTip"));
			this.btnCounter.Click += new System.EventHandler(this.btnCounter_Click);
			// 
			// btnLoadCurrentLoop
			// 
			this.btnLoadCurrentLoop.BackgroundImage = global::Perception.Sheets.Sensors.Properties.Resources.v3_sensnav_4_20mA_icon_26x26;
			resources.ApplyResources(this.btnLoadCurrentLoop, "btnLoadCurrentLoop");
			this.btnLoadCurrentLoop.Name = "btnLoadCurrentLoop";
			this.toolTip1.SetToolTip(this.btnLoadCurrentLoop, resources.GetString("btnLoadCurrentLoop.ToolTip"));
			this.btnLoadCurrentLoop.Click += new System.EventHandler(this.btnCurrentLoop_Click);
			// 
			// btnTemperaturePT
			// 
			this.btnTemperaturePT.BackgroundImage = global::Perception.Sheets.Sensors.Properties.Resources.v3_sensnav_temp_Pt_icon_26x26;
			resources.ApplyResources(this.btnTemperaturePT, "btnTemperaturePT");
			this.btnTemperaturePT.Name = "btnTemperaturePT";
			this.toolTip1.SetToolTip(this.btnTemperaturePT, resources.GetString("btnTemperaturePT.ToolTip"));
			this.btnTemperaturePT.Click += new System.EventHandler(this.btnTemperaturePT_Click);
			// 
			// btnResistance
			// 
			this.btnResistance.BackgroundImage = global::Perception.Sheets.Sensors.Properties.Resources.v2_sensnav_resistance_icon_26x26;
			resources.ApplyResources(this.btnResistance, "btnResistance");
			this.btnResistance.Name = "btnResistance";
			this.toolTip1.SetToolTip(this.btnResistance, resources.GetString("btnResistance.ToolTip"));
			this.btnResistance.Click += new System.EventHandler(this.btnResistance_Click);
			// 
			// btnCAN
			// 
			this.btnCAN.BackgroundImage = global::Perception.Sheets.Sensors.Properties.Resources.v2_sensnav_CAN_icon_26x26;
			resources.ApplyResources(this.btnCAN, "btnCAN");
			this.btnCAN.Name = "btnCAN";
			this.toolTip1.SetToolTip(this.btnCAN, resources.GetString("btnCAN.ToolTip"));
			this.btnCAN.Click += new System.EventHandler(this.btnCAN_Click);
			// 
			// Sensors
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.btnCAN);
			this.Controls.Add(this.btnResistance);
			this.Controls.Add(this.btnTemperaturePT);
			this.Controls.Add(this.btnLoadCurrentLoop);
			this.Controls.Add(this.btnIndCounter);
			this.Controls.Add(this.btnCounter);
			this.Controls.Add(this.btnIndFrequency);
			this.Controls.Add(this.btnFrequency);
			this.Controls.Add(this.btnPiezoIEPE);
			this.Controls.Add(this.btnPiezoCharge);
			this.Controls.Add(this.btnCurrentProbeAout);
			this.Controls.Add(this.btnCurrentProbeVout);
			this.Controls.Add(this.btnVoltageProb);
			this.Controls.Add(this.btnVoltage);
			this.Controls.Add(this.btnCurrent);
			this.Controls.Add(this.btnLoadVirtualTEDS);
			this.Controls.Add(this.btnRPMSensor);
			this.Controls.Add(this.btnBridge);
			this.Controls.Add(this.btnTemperatureTC);
			this.Controls.Add(this.btnStrainGage);
			this.Name = "Sensors";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
