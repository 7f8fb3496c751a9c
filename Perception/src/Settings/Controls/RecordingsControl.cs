/*
 * Presents recording and auto-merge preferences as a WinForms settings page whose Setting_*
 * properties read and write the controls directly, so the controls themselves hold the values. The
 * constructor builds the designer layout, wires the rollover handlers, places and fills the info
 * icons, then loads saved values through TryGetSetting with a default for each key. Enable states
 * are kept in step by handlers: split recording gates the rollover controls, the auto-merge
 * checkbox gates the merge controls, and the two storage-location radio buttons switch between the
 * current-folder label and the user-chosen path box. The rollover text is normalised on leaving
 * the box, and the user path is checked against the file system when it is validated.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

using Perception.Controls.Generic.Help;
using Perception.Interfaces.Help;
using Perception.Common;

namespace Perception.Settings.Controls
{
	internal class RecordingsControl : UserControl
	{
		/// <summary>
		/// The block size reported when small blocks are off, and the value the setter compares
		/// against. Any other value checks the box, so a stored 4096 checks it and the getter then
		/// returns 1024.
		/// </summary>
		private const int DefaultBlockSize = 65536;

		/// <summary>
		/// Container that owns the tooltip created in InitializeComponent; Dispose releases it.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.GroupBox grpServer;
		private System.Windows.Forms.CheckBox chkShowAdvancedRecordingActions;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.CheckBox chkSplitRecording;
		private System.Windows.Forms.CheckBox chkSuspendAtStart;
		private System.Windows.Forms.PictureBox pbSuspendStorage;
		private System.Windows.Forms.PictureBox pbSplitRecording;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.PictureBox pbMultiFiles;
		private System.Windows.Forms.PictureBox pbSingleFile;
		private System.Windows.Forms.RadioButton rdbSingleFile;
		private System.Windows.Forms.RadioButton rdbMultiFile;
		private System.Windows.Forms.ToolTip toolTip;
		private System.Windows.Forms.PictureBox pbStorageSettings;
		private System.Windows.Forms.CheckBox chkStoreSettings;
		private System.Windows.Forms.Label lblSplitRollover;
		private System.Windows.Forms.TextBox edtSplitRollover;
		private System.Windows.Forms.CheckBox chkSplitRollover;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.ComponentModel.BackgroundWorker backgroundWorker1;
		private System.Windows.Forms.CheckBox chkAutoMergeEnable;
		private System.Windows.Forms.CheckBox chkDeleteAfterMerge;
		private System.Windows.Forms.Button btnBrowse;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.RadioButton rdbUseCurrentStorageLocation;
		private System.Windows.Forms.RadioButton rdbUseUserSelectedStorageLocation;
		private System.Windows.Forms.Label lbPerceptionStorageLocation;
		private System.Windows.Forms.TextBox tbAnotherStorageLocation;
		private System.Windows.Forms.RadioButton rdbAfterClose;
		private System.Windows.Forms.RadioButton rdbImmediate;
		/// <summary>
		/// Hosts a WPF help button; the constructor casts its Child to set which help topic it
		/// opens.
		/// </summary>
		private System.Windows.Forms.Integration.ElementHost btnHelpRec;
		private HelpButtonWPF helpButtonWPF1;
		private System.Windows.Forms.Integration.ElementHost btnHelpMerge;
		private HelpButtonWPF helpButtonWPF2;
		private System.Windows.Forms.PictureBox pbSmallBlockSize;
		private System.Windows.Forms.CheckBox chkUseSmallBlockSize;

		#region Properties

		public bool Setting_ShowAdvancedRecordingActions
		{
			get 
			{ 
				return this.chkShowAdvancedRecordingActions.Checked;
			}
			set
			{
				this.chkShowAdvancedRecordingActions.Checked = value;
			}
		}

		/// <summary>
		/// Setting true unchecks rdbMultiFile, since both radio buttons sit in panel1 and
		/// auto-check.
		/// </summary>
		public bool Setting_SingleFileRecording
		{
			get 
			{ 
				return this.rdbSingleFile.Checked;
			}
			set
			{
				this.rdbSingleFile.Checked = value;
			}
		}

		internal bool Setting_SplitRecording
		{
			get 
			{ 
				return this.chkSplitRecording.Checked;
			}
			set
			{
				this.chkSplitRecording.Checked = value;
			}
		}

		internal bool Setting_SuspendAtStart
		{
			get
			{
				return this.chkSuspendAtStart.Checked;
			}
			set
			{
				this.chkSuspendAtStart.Checked = value;
			}
		}

		/// <summary>
		/// CheckBox.Checked is also true in the Indeterminate state, which UpdateRollover uses to
		/// park a checked rollover while split recording is off, so this can still read true then.
		/// </summary>
		internal bool Setting_UseContinuousRollover
		{
			get 
			{ 
				return this.chkSplitRollover.Checked;
			}
			set
			{
				this.chkSplitRollover.Checked = value;
			}
		}

		/// <summary>
		/// Whole seconds read from the text box. Non-numeric text yields 10, but the getter does
		/// not clamp, so "0" returns 0 unless the Leave handler has already normalised it.
		/// </summary>
		internal int Setting_RolloverInSeconds
		{
			get 
			{ 
				if(int.TryParse(this.edtSplitRollover.Text, out int value))
				{
					return value;
				}
				else
				{
					return 10;
				}			
			}
			set
			{
				// Values below 1 are raised to 1; for example setting 0 or -5 writes "1".
				int tempValue = value;
				if (tempValue < 1)
					tempValue = 1;
                this.edtSplitRollover.Text = tempValue.ToString();
			}
		}

		internal bool Setting_StoreSettings
		{
			get	
			{
				return this.chkStoreSettings.Checked;
			}
			set
			{
				this.chkStoreSettings.Checked = value;
			}
		}



		#region Settings for Recording Management

		/// <summary>
		/// Get/Set the Setting for Current Perception Storage Location
		/// </summary>
		internal string Setting_CurrentPerceptionStorageLocation
		{
			get 
			{
				return this.lbPerceptionStorageLocation.Text;
			}
			set
			{
				this.lbPerceptionStorageLocation.Text = value;
			}
		}

		/// <summary>
		/// Get/Set the Setting for user selected storage location
		/// </summary>
		internal string Setting_UserSelectedStorageLocation
		{
			get 
			{
				return this.tbAnotherStorageLocation.Text;
			}
			set
			{
				this.tbAnotherStorageLocation.Text = value;
			}
		}

		/// <summary>
		/// Get/Set the Setting for AutoMergeEnabled checkbox
		/// </summary>
		internal bool Setting_AutoMergeEnabled
		{
			get 
			{
				return this.chkAutoMergeEnable.Checked;
			}
			set
			{
				this.chkAutoMergeEnable.Checked = value;
			}
		}

		/// <summary>
		/// Get/Set the Setting for UseCurrentStorageLocation
		/// </summary>
		internal bool Setting_UseCurrentStorageLocation
		{
			get 
			{
				return this.rdbUseCurrentStorageLocation.Checked;
			}
			set
			{
				this.rdbUseCurrentStorageLocation.Checked = value;
			}
		}

		/// <summary>
		/// Get/Set the Setting for UseUserSelectedStorageLocation
		/// </summary>
		internal bool Setting_UseUserSelectedStorageLocation
		{
			get 
			{
				return this.rdbUseUserSelectedStorageLocation.Checked;
			}
			set
			{
				this.rdbUseUserSelectedStorageLocation.Checked = value;
			}
		}

		/// <summary>
		/// Get/Set the Setting for DeleteAfterMerge checkbox
		/// </summary>
		internal bool Setting_DeleteAfterMerge
		{
			get 
			{
				return this.chkDeleteAfterMerge.Checked;
			}
			set
			{
				this.chkDeleteAfterMerge.Checked = value;
			}
		}

		/// <summary>
		/// Get/Set the Setting for AutoMerge Immediately radio button
		/// </summary>
		internal bool Setting_AutoMergeImmediately
		{
			get 
			{
				return this.rdbImmediate.Checked;
			}
			set
			{
				this.rdbImmediate.Checked = value;
			}
		}

		/// <summary>
		/// Get/Set the Setting for AutoMerge After Recording is closed radio button
		/// </summary>
		internal bool Setting_AutoMergeAfterRecordingClosed
		{
			get 
			{
				return this.rdbAfterClose.Checked;
			}
			set
			{
				this.rdbAfterClose.Checked = value;
			}
		}

        /// <summary>
        /// Returns 1024 when the small-block box is checked, otherwise DefaultBlockSize (65536).
        /// </summary>
        internal int Setting_UseSmallBlockSize
        {
            get
            {
                if (this.chkUseSmallBlockSize.Checked)
                    return 1024;
                return DefaultBlockSize;
            }
            set
            {
                this.chkUseSmallBlockSize.Checked = (value != DefaultBlockSize);
            }
        }

		#endregion Settings for Recording Management

		#endregion Properties



		public RecordingsControl()
		{
			// Must run first, because every later step uses the controls it creates.
			InitializeComponent();

            // Syncs the rollover controls with the designer state before saved values are loaded.
            UpdateRollover();

			edtSplitRollover.Leave += new EventHandler(EdtSplitRollover_Leave);
			// Wired before SetInitialValues, so loading SplitRecording = true raises this event
			// and re-runs UpdateRollover with the saved value.
			chkSplitRecording.CheckedChanged += new EventHandler(ChkSplitRecording_CheckedChanged);

            // Each info icon sits 5 pixels right of its control, with its bottom aligned to the
            // control's bottom. Every line uses pbSingleFile's height, which assumes all icons
            // share that height.
            pbSingleFile.Location = new System.Drawing.Point(this.rdbSingleFile.Right + 5, this.rdbSingleFile.Bottom - this.pbSingleFile.Height);
            pbMultiFiles.Location = new System.Drawing.Point(this.rdbMultiFile.Right + 5, this.rdbMultiFile.Bottom - this.pbSingleFile.Height);
            pbSplitRecording.Location = new System.Drawing.Point(this.chkSplitRecording.Right + 5, this.chkSplitRecording.Bottom - this.pbSingleFile.Height);
            pbSuspendStorage.Location = new System.Drawing.Point(this.chkSuspendAtStart.Right + 5, this.chkSuspendAtStart.Bottom - this.pbSingleFile.Height);
            this.pbStorageSettings.Location = new System.Drawing.Point(this.chkStoreSettings.Right + 6, this.chkStoreSettings.Bottom - this.pbSingleFile.Height);
            pbSmallBlockSize.Location = new System.Drawing.Point(this.chkUseSmallBlockSize.Right + 6, this.chkUseSmallBlockSize.Bottom - this.pbSingleFile.Height);

            // Each icon gets a 16x16 image made from the same standard icon. pbSmallBlockSize
            // reuses pbStorageSettings' image object rather than building a new one.
            pbSingleFile.BackgroundImage = ImageHelper.GetResizedImageFromIcon(StandardIcons.VistaInformation, 16, 16);
            pbMultiFiles.BackgroundImage = ImageHelper.GetResizedImageFromIcon(StandardIcons.VistaInformation, 16, 16);
			pbSplitRecording.BackgroundImage = ImageHelper.GetResizedImageFromIcon(StandardIcons.VistaInformation, 16, 16);
			pbSuspendStorage.BackgroundImage = ImageHelper.GetResizedImageFromIcon(StandardIcons.VistaInformation, 16, 16);
            pbStorageSettings.BackgroundImage = ImageHelper.GetResizedImageFromIcon(StandardIcons.VistaInformation, 16, 16);
            pbSmallBlockSize.BackgroundImage = this.pbStorageSettings.BackgroundImage;

			edtSplitRollover.TextAlign = HorizontalAlignment.Right;
            this.toolTip.SetToolTip(this.pbSingleFile, Perception.Properties.Resources.IDS_RECPREF_SINGLEFILE);
            this.toolTip.SetToolTip(this.pbMultiFiles, Perception.Properties.Resources.IDS_RECPREF_MULTIFILE);
			this.toolTip.SetToolTip(this.pbSplitRecording, Perception.Properties.Resources.IDS_RECPREF_SPLITRECORDING);
            this.toolTip.SetToolTip(this.pbSuspendStorage, Perception.Properties.Resources.IDS_RECPREF_STARTSUSPENDED);   
			this.toolTip.SetToolTip(this.pbStorageSettings, Perception.Properties.Resources.IDS_RECPREF_STORESETTINGS);
            this.toolTip.SetToolTip(this.pbSmallBlockSize, Perception.Properties.Resources.IDS_RECPREF_SMALLBLOCKSIZE);

            // Runs after all handlers are wired, so the designer-wired radio handlers fire while
            // values load.
            SetInitialValues();

            HelpButtonWPF WPFHelpButtonRec = this.btnHelpRec.Child as HelpButtonWPF;
            HelpButtonWPF WPFHelpButtonMerge = this.btnHelpMerge.Child as HelpButtonWPF;
            WPFHelpButtonRec.HelpTopicType = ContextHelpTopicType.RECORDINGPREFERENCES;
            WPFHelpButtonMerge.HelpTopicType = ContextHelpTopicType.RECORDINGAUTOMERGE;
            // Recomputes every auto-merge enable state last, overriding the
            // tbAnotherStorageLocation.Enabled value that SetInitialValues assigned.
            SetEnabledAutomergeControls();
		}

		#region EventHandlers
		
		private void ChkSplitRecording_CheckedChanged(object sender, EventArgs e)
		{
			UpdateRollover();
		}

		/// <summary>
		/// Keeps the user's rollover choice across split toggles. Turning split off changes Checked
		/// to Indeterminate and disables the rollover controls; turning it back on restores
		/// Checked. An unchecked rollover stays unchecked in both directions.
		/// </summary>
		private void UpdateRollover()
		{
			this.chkSplitRollover.Enabled = this.chkSplitRecording.Checked;
			if (!this.chkSplitRecording.Checked)
			{
				if (this.chkSplitRollover.CheckState == CheckState.Checked)
					this.chkSplitRollover.CheckState = CheckState.Indeterminate;

				this.edtSplitRollover.Enabled = false;
				this.lblSplitRollover.Enabled = false;
			}
			else
			{
				if (this.chkSplitRollover.CheckState == CheckState.Indeterminate)
					this.chkSplitRollover.CheckState = CheckState.Checked;

				this.edtSplitRollover.Enabled = true;
				this.lblSplitRollover.Enabled = true;
			}
		}
					
		/// <summary>
		/// Normalises the rollover text when focus leaves the box: "abc" becomes "10", "-3" becomes
		/// "1", "007" becomes "7".
		/// </summary>
		private void EdtSplitRollover_Leave(object sender, EventArgs e)
		{
			if(!int.TryParse(edtSplitRollover.Text, out int value))
			{
				value = 10;
			}
			if (value < 1)
			{
				value = 1;
			}
			edtSplitRollover.Text = value.ToString();
		}

        /// <summary>
        /// Sets the initial values on the user control.
        /// </summary>
        private void SetInitialValues()
        {
            // Each line reads a saved value by key, falling back to the given default when it is
            // absent.
            this.chkShowAdvancedRecordingActions.Checked = Perception.Properties.Settings.Default.TryGetSetting<bool>("ShowAdvancedRecordingActions", false);
            this.rdbSingleFile.Checked = Perception.Properties.Settings.Default.TryGetSetting<bool>("SingleFileRecording", true);
            // Set explicitly so exactly one file-mode radio button is checked whatever the saved
            // value.
            this.rdbMultiFile.Checked = !this.rdbSingleFile.Checked;
            this.chkSplitRecording.Checked = Perception.Properties.Settings.Default.TryGetSetting<bool>("SplitRecording", false);
            this.chkSuspendAtStart.Checked = Perception.Properties.Settings.Default.TryGetSetting<bool>("SuspendStorageAtStart", false);
            this.chkStoreSettings.Checked = Perception.Properties.Settings.Default.TryGetSetting<bool>("StoreSettings", false);
            this.chkSplitRollover.Checked = (chkSplitRecording.Checked && Perception.Properties.Settings.Default.TryGetSetting<bool>("UseContinuousRollover", false));
            // The stored number is shown as-is without clamping, so a saved 0 stays "0" until the
            // Leave handler runs.
            this.edtSplitRollover.Text = Perception.Properties.Settings.Default.TryGetSetting<int>("RolloverInSeconds", 10).ToString();
            chkAutoMergeEnable.Checked= Perception.Properties.Settings.Default.TryGetSetting<bool>("AutoMergeStorageEnabled", false);
            chkDeleteAfterMerge.Checked = Perception.Properties.Settings.Default.TryGetSetting<bool>("DeleteOriginalMergeFiles", false);
            lbPerceptionStorageLocation.Text = Perception.Properties.Settings.Default.TryGetSetting<string>("CurrentPerceptionStorage", "C:\\Instrument Recordings").ToString();
            rdbUseCurrentStorageLocation.Checked= Perception.Properties.Settings.Default.TryGetSetting<bool>("UseCurrentPerceptionStorage", true);
            rdbUseUserSelectedStorageLocation.Checked= Perception.Properties.Settings.Default.TryGetSetting<bool>("UseUserSelectedStorage", false);
            tbAnotherStorageLocation.Text = Perception.Properties.Settings.Default.TryGetSetting<string>("UserSelectedStorage", "C:\\Instrument Recordings").ToString();
            tbAnotherStorageLocation.Enabled = Perception.Properties.Settings.Default.TryGetSetting<bool>("UseUserSelectedStorage", false);
            rdbImmediate.Checked= Perception.Properties.Settings.Default.TryGetSetting<bool>("AutoMergeImmediately", false);
            rdbAfterClose.Checked= Perception.Properties.Settings.Default.TryGetSetting<bool>("AutoMergeAfterRecordingClosed", true);
            // Goes through the property setter, so any stored size other than DefaultBlockSize
            // checks the small-block box.
            Setting_UseSmallBlockSize = Perception.Properties.Settings.Default.TryGetSetting<int>("RecordingBlockSize", DefaultBlockSize);
        }
        #endregion Eventhandlers

        #region Recording Management Eventhandlers

        /// <summary>
        /// The event handler for the recording set checkbox checked changed
        /// </summary>
        /// <param name="sender">object sender</param>
        /// <param name="e">EventArgs e</param>
        private void RecordingStorageEnable_CheckedChanged(object sender, EventArgs e)
        {
            // Wired in InitializeComponent to chkAutoMergeEnable.CheckedChanged.
            SetEnabledAutomergeControls();
        }

        /// <summary>
        /// Sets the controls to enable or disable.
        /// </summary>
        void SetEnabledAutomergeControls()
        {
            // The location label and path box are enabled only when auto-merge is on and their own
            // radio button is selected. For example, with auto-merge off and the user-selected
            // radio checked, the path box is disabled.
            bool isChecked = chkAutoMergeEnable.Checked;
            lbPerceptionStorageLocation.Enabled = isChecked && rdbUseCurrentStorageLocation.Checked;
            tbAnotherStorageLocation.Enabled = isChecked && rdbUseUserSelectedStorageLocation.Checked;
            rdbImmediate.Enabled = isChecked;
            rdbAfterClose.Enabled= isChecked;
            chkDeleteAfterMerge.Enabled= isChecked;
            rdbUseCurrentStorageLocation.Enabled= isChecked;
            rdbUseUserSelectedStorageLocation.Enabled= isChecked;
            btnBrowse.Enabled = this.Setting_UseUserSelectedStorageLocation;
        }

        /// <summary>
        /// The event handler for the Browse button clicked
        /// </summary>
        /// <param name="sender">object sender</param>
        /// <param name="e">EventArgs e</param>
        private void Browse_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog folderBrowserDialog1 = new FolderBrowserDialog();
            // Cancelling the dialog leaves the current text unchanged.
            if (folderBrowserDialog1.ShowDialog() == DialogResult.OK)
            {
                tbAnotherStorageLocation.Text = folderBrowserDialog1.SelectedPath;
            }
        }

        /// <summary>
        /// The event handler for the the use current storage location radiobutton.
        /// </summary>
        /// <param name="sender">object sender</param>
        /// <param name="e">EventArgs e</param>
        private void UseCurrentStorageLocation_CheckedChanged(object sender, EventArgs e)
        {
            // CheckedChanged fires on both the radio being checked and unchecked; this guard skips
            // the unchecking call, so only the newly selected option's handler adjusts the
            // controls.
            if (!Setting_UseCurrentStorageLocation) return;
            btnBrowse.Enabled = false;
            tbAnotherStorageLocation.Enabled = false;
            lbPerceptionStorageLocation.Enabled = Setting_AutoMergeEnabled;
            // The label shows the recording manager's live folder rather than the stored
            // CurrentPerceptionStorage value.
            string recordingFolderPath = GlobalManager.Instance.RecordingManager.CurrentFolder.Path;
            lbPerceptionStorageLocation.Text = recordingFolderPath;
        }

        /// <summary>
        /// The event handler for the user selected storage location radiobutton
        /// </summary>
        /// <param name="sender">object sender</param>
        /// <param name="e">EventArgs e</param>
        private void UseUserSelectedStorageLocation_CheckedChanged(object sender, EventArgs e)
        {
            // Same guard as the current-location handler: it returns when this radio has just been
            // unchecked.
            if (!Setting_UseUserSelectedStorageLocation) return;
            btnBrowse.Enabled = true;
            tbAnotherStorageLocation.Enabled = true;
            lbPerceptionStorageLocation.Enabled = false;
        }

        /// <summary>
        /// The event handler for the validating event of AnotherStorageLocation textbox. 
        /// </summary>
        /// <param name="sender">object sender</param>
        /// <param name="e">CancelEventArgs e</param>
        private void AnotherStorageLocation_Validating(object sender, CancelEventArgs e)
        {
            // Empty or non-existent paths fail this check.
            if (!Directory.Exists(tbAnotherStorageLocation.Text))
            {
                // Reverts to the saved UserSelectedStorage value, or the default path if none is
                // saved. That fallback is not itself checked for existence.
                string userStorage = Perception.Properties.Settings.Default.TryGetSetting<string>("UserSelectedStorage", "C:\\Instrument Recordings").ToString();
                tbAnotherStorageLocation.Text=userStorage;

                // e.Cancel is not set, so focus still moves on after the message.
                PerceptionMessageBox.Show(Perception.Properties.Resources.IDS_AUTOMERGE_InvalidPath, Application.ProductName,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        #endregion Recording Management Eventhandlers

        #region Component Designer generated code

        /// <summary>
        /// Disposing components also disposes the tooltip it owns.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-generated layout. Sizes, positions and texts come from the resource file
        /// through ApplyResources. The merge-related handlers are wired here, while the split and
        /// rollover handlers are wired in the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RecordingsControl));
            this.grpServer = new System.Windows.Forms.GroupBox();
            this.chkShowAdvancedRecordingActions = new System.Windows.Forms.CheckBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btnHelpRec = new System.Windows.Forms.Integration.ElementHost();
            this.helpButtonWPF1 = new HelpButtonWPF();
            this.pbStorageSettings = new System.Windows.Forms.PictureBox();
            this.chkStoreSettings = new System.Windows.Forms.CheckBox();
            this.lblSplitRollover = new System.Windows.Forms.Label();
            this.edtSplitRollover = new System.Windows.Forms.TextBox();
            this.chkSplitRollover = new System.Windows.Forms.CheckBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.pbMultiFiles = new System.Windows.Forms.PictureBox();
            this.pbSingleFile = new System.Windows.Forms.PictureBox();
            this.rdbSingleFile = new System.Windows.Forms.RadioButton();
            this.rdbMultiFile = new System.Windows.Forms.RadioButton();
            this.pbSuspendStorage = new System.Windows.Forms.PictureBox();
            this.pbSplitRecording = new System.Windows.Forms.PictureBox();
            this.chkSplitRecording = new System.Windows.Forms.CheckBox();
            this.chkSuspendAtStart = new System.Windows.Forms.CheckBox();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.btnHelpMerge = new System.Windows.Forms.Integration.ElementHost();
            this.helpButtonWPF2 = new HelpButtonWPF();
            this.rdbAfterClose = new System.Windows.Forms.RadioButton();
            this.rdbImmediate = new System.Windows.Forms.RadioButton();
            this.chkDeleteAfterMerge = new System.Windows.Forms.CheckBox();
            this.chkAutoMergeEnable = new System.Windows.Forms.CheckBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.tbAnotherStorageLocation = new System.Windows.Forms.TextBox();
            this.lbPerceptionStorageLocation = new System.Windows.Forms.Label();
            this.rdbUseCurrentStorageLocation = new System.Windows.Forms.RadioButton();
            this.rdbUseUserSelectedStorageLocation = new System.Windows.Forms.RadioButton();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            this.chkUseSmallBlockSize = new System.Windows.Forms.CheckBox();
            this.pbSmallBlockSize = new System.Windows.Forms.PictureBox();
            this.grpServer.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbStorageSettings)).BeginInit();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbMultiFiles)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbSingleFile)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbSuspendStorage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbSplitRecording)).BeginInit();
            this.groupBox2.SuspendLayout();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbSmallBlockSize)).BeginInit();
            this.SuspendLayout();
            // 
            // grpServer
            // 
            this.grpServer.Controls.Add(this.chkShowAdvancedRecordingActions);
            resources.ApplyResources(this.grpServer, "grpServer");
            this.grpServer.Name = "grpServer";
            this.grpServer.TabStop = false;
            // 
            // chkShowAdvancedRecordingActions
            // 
            resources.ApplyResources(this.chkShowAdvancedRecordingActions, "chkShowAdvancedRecordingActions");
            this.chkShowAdvancedRecordingActions.Name = "chkShowAdvancedRecordingActions";
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.pbSmallBlockSize);
            this.groupBox1.Controls.Add(this.chkUseSmallBlockSize);
            this.groupBox1.Controls.Add(this.btnHelpRec);
            this.groupBox1.Controls.Add(this.pbStorageSettings);
            this.groupBox1.Controls.Add(this.chkStoreSettings);
            this.groupBox1.Controls.Add(this.lblSplitRollover);
            this.groupBox1.Controls.Add(this.edtSplitRollover);
            this.groupBox1.Controls.Add(this.chkSplitRollover);
            this.groupBox1.Controls.Add(this.panel1);
            this.groupBox1.Controls.Add(this.pbSuspendStorage);
            this.groupBox1.Controls.Add(this.pbSplitRecording);
            this.groupBox1.Controls.Add(this.chkSplitRecording);
            this.groupBox1.Controls.Add(this.chkSuspendAtStart);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // btnHelpRec
            // 
            resources.ApplyResources(this.btnHelpRec, "btnHelpRec");
            this.btnHelpRec.BackColor = System.Drawing.SystemColors.Control;
            this.btnHelpRec.Name = "btnHelpRec";
            this.btnHelpRec.Child = this.helpButtonWPF1;
            // 
            // pbStorageSettings
            // 
            resources.ApplyResources(this.pbStorageSettings, "pbStorageSettings");
            this.pbStorageSettings.Name = "pbStorageSettings";
            this.pbStorageSettings.TabStop = false;
            // 
            // chkStoreSettings
            // 
            resources.ApplyResources(this.chkStoreSettings, "chkStoreSettings");
            this.chkStoreSettings.Name = "chkStoreSettings";
            this.chkStoreSettings.UseVisualStyleBackColor = true;
            // 
            // lblSplitRollover
            // 
            resources.ApplyResources(this.lblSplitRollover, "lblSplitRollover");
            this.lblSplitRollover.Name = "lblSplitRollover";
            // 
            // edtSplitRollover
            // 
            resources.ApplyResources(this.edtSplitRollover, "edtSplitRollover");
            this.edtSplitRollover.Name = "edtSplitRollover";
            // 
            // chkSplitRollover
            // 
            resources.ApplyResources(this.chkSplitRollover, "chkSplitRollover");
            this.chkSplitRollover.Name = "chkSplitRollover";
            this.chkSplitRollover.UseVisualStyleBackColor = true;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.pbMultiFiles);
            this.panel1.Controls.Add(this.pbSingleFile);
            this.panel1.Controls.Add(this.rdbSingleFile);
            this.panel1.Controls.Add(this.rdbMultiFile);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // pbMultiFiles
            // 
            resources.ApplyResources(this.pbMultiFiles, "pbMultiFiles");
            this.pbMultiFiles.Name = "pbMultiFiles";
            this.pbMultiFiles.TabStop = false;
            // 
            // pbSingleFile
            // 
            resources.ApplyResources(this.pbSingleFile, "pbSingleFile");
            this.pbSingleFile.Name = "pbSingleFile";
            this.pbSingleFile.TabStop = false;
            // 
            // rdbSingleFile
            // 
            resources.ApplyResources(this.rdbSingleFile, "rdbSingleFile");
            this.rdbSingleFile.Name = "rdbSingleFile";
            this.rdbSingleFile.TabStop = true;
            // 
            // rdbMultiFile
            // 
            resources.ApplyResources(this.rdbMultiFile, "rdbMultiFile");
            this.rdbMultiFile.Name = "rdbMultiFile";
            this.rdbMultiFile.TabStop = true;
            // 
            // pbSuspendStorage
            // 
            resources.ApplyResources(this.pbSuspendStorage, "pbSuspendStorage");
            this.pbSuspendStorage.Name = "pbSuspendStorage";
            this.pbSuspendStorage.TabStop = false;
            // 
            // pbSplitRecording
            // 
            resources.ApplyResources(this.pbSplitRecording, "pbSplitRecording");
            this.pbSplitRecording.Name = "pbSplitRecording";
            this.pbSplitRecording.TabStop = false;
            // 
            // chkSplitRecording
            // 
            resources.ApplyResources(this.chkSplitRecording, "chkSplitRecording");
            this.chkSplitRecording.Name = "chkSplitRecording";
            this.chkSplitRecording.UseVisualStyleBackColor = true;
            // 
            // chkSuspendAtStart
            // 
            resources.ApplyResources(this.chkSuspendAtStart, "chkSuspendAtStart");
            this.chkSuspendAtStart.Name = "chkSuspendAtStart";
            this.chkSuspendAtStart.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Controls.Add(this.btnHelpMerge);
            this.groupBox2.Controls.Add(this.rdbAfterClose);
            this.groupBox2.Controls.Add(this.rdbImmediate);
            this.groupBox2.Controls.Add(this.chkDeleteAfterMerge);
            this.groupBox2.Controls.Add(this.chkAutoMergeEnable);
            this.groupBox2.Controls.Add(this.panel2);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // btnHelpMerge
            // 
            resources.ApplyResources(this.btnHelpMerge, "btnHelpMerge");
            this.btnHelpMerge.BackColor = System.Drawing.SystemColors.Control;
            this.btnHelpMerge.Name = "btnHelpMerge";
            this.btnHelpMerge.Child = this.helpButtonWPF2;
            // 
            // rdbAfterClose
            // 
            resources.ApplyResources(this.rdbAfterClose, "rdbAfterClose");
            this.rdbAfterClose.Name = "rdbAfterClose";
            this.rdbAfterClose.TabStop = true;
            // 
            // rdbImmediate
            // 
            resources.ApplyResources(this.rdbImmediate, "rdbImmediate");
            this.rdbImmediate.Name = "rdbImmediate";
            this.rdbImmediate.TabStop = true;
            // 
            // chkDeleteAfterMerge
            // 
            resources.ApplyResources(this.chkDeleteAfterMerge, "chkDeleteAfterMerge");
            this.chkDeleteAfterMerge.Name = "chkDeleteAfterMerge";
            this.chkDeleteAfterMerge.UseVisualStyleBackColor = true;
            // 
            // chkAutoMergeEnable
            // 
            resources.ApplyResources(this.chkAutoMergeEnable, "chkAutoMergeEnable");
            this.chkAutoMergeEnable.Name = "chkAutoMergeEnable";
            this.chkAutoMergeEnable.UseVisualStyleBackColor = true;
            this.chkAutoMergeEnable.CheckedChanged += new System.EventHandler(this.RecordingStorageEnable_CheckedChanged);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.tbAnotherStorageLocation);
            this.panel2.Controls.Add(this.lbPerceptionStorageLocation);
            this.panel2.Controls.Add(this.rdbUseCurrentStorageLocation);
            this.panel2.Controls.Add(this.rdbUseUserSelectedStorageLocation);
            this.panel2.Controls.Add(this.btnBrowse);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // tbAnotherStorageLocation
            // 
            resources.ApplyResources(this.tbAnotherStorageLocation, "tbAnotherStorageLocation");
            this.tbAnotherStorageLocation.Name = "tbAnotherStorageLocation";
            this.tbAnotherStorageLocation.Validating += new System.ComponentModel.CancelEventHandler(this.AnotherStorageLocation_Validating);
            // 
            // lbPerceptionStorageLocation
            // 
            resources.ApplyResources(this.lbPerceptionStorageLocation, "lbPerceptionStorageLocation");
            this.lbPerceptionStorageLocation.Name = "lbPerceptionStorageLocation";
            // 
            // rdbUseCurrentStorageLocation
            // 
            resources.ApplyResources(this.rdbUseCurrentStorageLocation, "rdbUseCurrentStorageLocation");
            this.rdbUseCurrentStorageLocation.Name = "rdbUseCurrentStorageLocation";
            this.rdbUseCurrentStorageLocation.TabStop = true;
            this.rdbUseCurrentStorageLocation.CheckedChanged += new System.EventHandler(this.UseCurrentStorageLocation_CheckedChanged);
            // 
            // rdbUseUserSelectedStorageLocation
            // 
            resources.ApplyResources(this.rdbUseUserSelectedStorageLocation, "rdbUseUserSelectedStorageLocation");
            this.rdbUseUserSelectedStorageLocation.Name = "rdbUseUserSelectedStorageLocation";
            this.rdbUseUserSelectedStorageLocation.TabStop = true;
            this.rdbUseUserSelectedStorageLocation.CheckedChanged += new System.EventHandler(this.UseUserSelectedStorageLocation_CheckedChanged);
            // 
            // btnBrowse
            // 
            resources.ApplyResources(this.btnBrowse, "btnBrowse");
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.UseVisualStyleBackColor = true;
            this.btnBrowse.Click += new System.EventHandler(this.Browse_Click);
            // 
            // chkUseSmallBlockSize
            // 
            resources.ApplyResources(this.chkUseSmallBlockSize, "chkUseSmallBlockSize");
            this.chkUseSmallBlockSize.Name = "chkUseSmallBlockSize";
            this.chkUseSmallBlockSize.UseVisualStyleBackColor = true;
            // 
            // pbSmallBlockSize
            // 
            resources.ApplyResources(this.pbSmallBlockSize, "pbSmallBlockSize");
            this.pbSmallBlockSize.Name = "pbSmallBlockSize";
            this.pbSmallBlockSize.TabStop = false;
            // 
            // RecordingsControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.grpServer);
            this.Name = "RecordingsControl";
            resources.ApplyResources(this, "$this");
            this.grpServer.ResumeLayout(false);
            this.grpServer.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbStorageSettings)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbMultiFiles)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbSingleFile)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbSuspendStorage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbSplitRecording)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbSmallBlockSize)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion Component Designer generated code
    }
}
