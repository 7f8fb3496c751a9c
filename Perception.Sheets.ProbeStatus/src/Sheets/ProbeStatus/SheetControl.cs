/*
 * Provides the probe status sheet: a status grid control plus a menu and a toolbar that choose the
 * temperature unit, the optical power unit, the header style (image, text or both) and the
 * settings level (basic or advanced). Each choice runs through a click handler that sets a field,
 * updates the check marks on the paired menu and toolbar entries, and pushes the value into
 * ExtendedStatusCtrl. Changes raised by the status control itself come back through its
 * HeaderChanged and SettingsChanged events, which only refresh the check marks and the stored
 * mode. The four choices are saved by GetObjectData and restored by the serialization constructor,
 * which replays them through the same handlers before InitializeColumns reapplies the units and
 * highlights. Outside client mode, Initialize links the grid to the acquisition system's GroupAll
 * group, and the host collects the menu and toolbar entries through GetDynamicMenu and
 * GetDynamicToolBar.
 */
using System;
using System.Globalization;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.Serialization;

using Perception;
using Perception.Common;
using Perception.Interfaces;
using Perception.Sheets.Settings;
using Perception.Sheets.ProbeStatus.Status_Control;
using Perception.Sheets.ProbeStatus.Properties;
using Perception.Win32;
using Perception.ILO;
using Perception.ILO.Engine;



namespace Perception.Sheets.ProbeStatus
{
    /// <summary>
    /// User control for the probe status sheet.
    /// </summary>
    [SheetInfoRetriever(typeof(StatusSheetInfoRetriever)),
        SheetInformationProvider(typeof(SheetControlInfoProvider))]
    public class SheetControl : SheetBase, IProbeStatusSheet
    {
        #region Private members
        //State
        bool m_bShowAdvancedStatus = false;

        /// <summary>
        /// Read by MenuName, which falls back to the resource string when this is null or empty.
        /// </summary>
        private string m_strUserName = Properties.Resources.IDS_USERNAME;
        /// <summary>
        /// Backs the UIState override and is only stored; no other member reacts to it.
        /// </summary>
        private UIState m_UIState = UIState.Rest;
        /// <summary>
        /// Starting column header height for the default Both header: the text height plus the icon
        /// height. ShowImage_Click and ShowText_Click subtract from it, and ShowBoth_Click restores
        /// this sum.
        /// </summary>
        private int iColumnHeight = (int)RemoteProbeStatusControl.ColumnHeaderTextHeight_Image + (int)RemoteProbeStatusControl.IconHeight_Image;

        /// <summary>
        /// Applied to the grid only by UpdateTemperatureUnit or a unit click handler; it is also
        /// one of the four serialized values.
        /// </summary>
        TemperatureUnit m_TempUnit = TemperatureUnit.Celsius;
        OpticalPowerUnit m_OpticalPowerUnit = OpticalPowerUnit.dBm;

        /// <summary>
        /// Holds the header mode that is saved and restored. Changing it through HeaderType alone
        /// does not touch the grid; the Show*_Click handlers do that.
        /// </summary>
        ShowHeader m_ShowHeader = ShowHeader.Both;
        ShowSettings m_ShowSettings = ShowSettings.Basic;

        
        /// <summary>
        /// Stores the value and nothing else; the callers are responsible for the check marks,
        /// ExtendedStatusCtrl.HeaderType and the column height.
        /// </summary>
        internal ShowHeader HeaderType
        {
            get { return m_ShowHeader; }
            set
            {
                if (m_ShowHeader != value)
                {
                    m_ShowHeader = value;
                }
            }
        }

        /// <summary>
        /// Stores the value and nothing else; ShowBasicSettings_Click and
        /// ShowAdvancedSettings_Click push it into the status control themselves.
        /// </summary>
        internal ShowSettings SettingsType
        {
            get { return m_ShowSettings; }
            set
            {
                if (m_ShowSettings != value)
                {
                    m_ShowSettings = value;
                }
            }
        }
        #endregion

        #region Constructor, Destructor
        /// <summary>
        /// The designer controls must exist before InitializeColumns runs, because the unit
        /// handlers it calls set check marks and call methods on ExtendedStatusCtrl. The two
        /// subscriptions keep the menus in step when the status control changes its own header or
        /// settings mode.
        /// </summary>
        public SheetControl()
        {
            InitializeComponent();
            InitializeColumns();
            ExtendedStatusCtrl.HeaderChanged += UpdateHeaderType;
            ExtendedStatusCtrl.SettingsChanged += UpdateSettingsType;
            
        }

        /// <summary>
        /// Once the window handle exists, the grid is refreshed and the advanced-items state is
        /// reapplied. Tool items are then reported as updated, and OnToolItemsUpdated marshals that
        /// call to the UI thread if needed.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);

            ExtendedStatusCtrl.ForceUpdate();
            ExtendedStatusCtrl.ShowAdvancedStatusItems(m_bShowAdvancedStatus);
            OnToolItemsUpdated();
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            base.OnHandleDestroyed(e);
        }

        /// <summary>
        /// Called by both constructors. In the serialization constructor it runs last, so the
        /// restored temperature and power units reach the grid and menus through their click
        /// handlers.
        /// </summary>
        private void InitializeColumns()
        {
            // Update the display with the shown advanced state
            UpdateShowAdvancedStatusItems();
            // Update the temperature unit
            UpdateTemperatureUnit();
            //Update the optical power unit
            UpdateOpticalPowerUnit();

            HighlightElement();
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Reads always return the resource string, whatever value was passed to the setter; the
        /// setter only forwards the value to the base class.
        /// </summary>
        public override string UserName
        {
            get { return Properties.Resources.IDS_USERNAME; }
            set
            {
                base.UserName = value;
            }
        }

        public override string MenuName
        {
            get
            {
                return string.IsNullOrEmpty(m_strUserName)
                    ? Resources.IDS_USERNAME : m_strUserName;
            }
        }

        public override Icon Icon
        {
            get
            {
                return GetSheetIcon();
            }
        }

        /// <summary>
        /// Returns false, which matches DeleteActiveItem having an empty body.
        /// </summary>
        public override bool DeleteActiveItemSupported
        {
            get { return false; }
        }

        /// <summary>
        /// Assigning the current value returns early. A new value is only stored and raises no
        /// notification.
        /// </summary>
        public override UIState UIState
        {
            get { return m_UIState; }
            set
            {
                if (value == m_UIState)
                    return;

                m_UIState = value;
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// Safe to call from any thread: off the UI thread it queues itself with BeginInvoke, which
        /// is asynchronous, and returns at once. The protected overload then runs on the UI thread.
        /// </summary>
        public void OnToolItemsUpdated()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(OnToolItemsUpdated));
                return;
            }

            OnToolItemsUpdated(EventArgs.Empty);
        }

        protected override void OnToolItemsUpdated(EventArgs e)
        {
            base.OnToolItemsUpdated(e);
        }

        public override void UpdateMenuItems()
        {
      
        }
        #endregion

        #region Public Functions

        public override void DeleteActiveItem()
        {
        }

        /// <summary>
        /// Auto config.
        /// </summary>
        public override void AutoConfig()
        {
        }

        /// <summary>
        /// Sets InitializeState to Done by default and returns it at once in client mode, so the
        /// grid is never linked there. In any other mode the state becomes PostLoading and the
        /// status control is bound to the GroupAll group of a newly created acquisition system.
        /// </summary>
        public override InitializeState Initialize(IProgram iProgram)
        {
            base.Initialize(iProgram);
            
            InitializeState = InitializeState.Done;
            if (IProgram.UserMode == UserMode.Client)
                return InitializeState;
            
            InitializeState = InitializeState.PostLoading;
            CtrlAcquisitionSystem mCtrlAcquisitionSystem = CtrlAcquisitionSystemFactory.Create();
            ExtendedStatusCtrl.SetLinkedGroup(mCtrlAcquisitionSystem.Groups.GroupAll);
            return InitializeState;
        }

        /// <summary>
        /// True when either security option 2 or option 4 is allowed.
        /// </summary>
        bool SecurityCheck()
        {
            bool securityOK = SecurityKeyHelper.Instance.OptionAllowed(2) ||
                              SecurityKeyHelper.Instance.OptionAllowed(4);
            return securityOK;
        }
        public override void PostLoad()
        {
     
        }
        #endregion

        #region Sheet Menu Creation
        /// <summary>
        /// Returns a copy of the Status menu's drop-down entries as an array, or null once the
        /// control is disposed. The Tag values are set after the copy, but the array holds
        /// references to the same items, so the returned entries carry the tags too.
        /// </summary>
        public override ToolStripItem[] GetDynamicMenu()
        {
            // Make sure the control has not been disposed.
            if (IsDisposed)
                return null;

            ToolStripMenuItem menuEdit = statusToolStripMenuItem;
            if (menuEdit == null)
                return null;

            ToolStripItem[] items = new ToolStripItem[menuEdit.DropDownItems.Count];

            menuEdit.DropDownItems.CopyTo(items, 0);

            // Each menu entry and toolbar entry is tagged with its own
            // ProbeStatusSheetRestrictionID value. Toolbar entries use the separate *Button IDs,
            // so the menu entry and the toolbar entry for one choice can be told apart.
            temperatureUnitsToolStripMenuItem.Tag = ProbeStatusSheetRestrictionID.TemperatureUnits;

            celsiusToolStripMenuItem.Tag = ProbeStatusSheetRestrictionID.Celsius;
            fahrenheitToolStripMenuItem.Tag = ProbeStatusSheetRestrictionID.Fahrenheit;
            kelvinToolStripMenuItem.Tag = ProbeStatusSheetRestrictionID.Kelvin;
            opticalPowerUnitToolStripMenuItem.Tag = ProbeStatusSheetRestrictionID.OpticalPowerUnits;
            dBmToolStripMenuItem.Tag = ProbeStatusSheetRestrictionID.dBm;
            mWToolStripMenuItem.Tag = ProbeStatusSheetRestrictionID.mW;
            showHeaderToolStripMenuItem.Tag = ProbeStatusSheetRestrictionID.ShowHeader;
            showImageOnlyToolStripMenuItem.Tag = ProbeStatusSheetRestrictionID.Image;
            showTextOnlyToolStripMenuItem.Tag = ProbeStatusSheetRestrictionID.Text;
            showBothImageAndTextToolStripMenuItem.Tag = ProbeStatusSheetRestrictionID.BothImageAndText;
            showSettingsToolStripMenuItem.Tag = ProbeStatusSheetRestrictionID.ShowSettings;
            showBasicToolStripMenuItem.Tag = ProbeStatusSheetRestrictionID.Basic;
            showAdvancedToolStripMenuItem.Tag = ProbeStatusSheetRestrictionID.Advanced;

            showHeaderToolStripButton.Tag = ProbeStatusSheetRestrictionID.ShowHeaderButton;
            showImageOnlyToolStripButtonItem.Tag = ProbeStatusSheetRestrictionID.ImageButton;
            showTextOnlyToolStripButtonItem.Tag = ProbeStatusSheetRestrictionID.TextButton;
            showBothImageAndTextToolStripButtonItem.Tag = ProbeStatusSheetRestrictionID.BothImageAndTextButton;
            showSettingsToolStripButton.Tag = ProbeStatusSheetRestrictionID.ShowSettingsButton;
            showBasicToolStripButtonItem.Tag = ProbeStatusSheetRestrictionID.BasicButton;
            showAdvancedToolStripButtonItem.Tag = ProbeStatusSheetRestrictionID.AdvancedButton;
            return items;
        }
        #endregion

        #region Sheet ToolBar Creation
        /// <summary>
        /// Copies the two toolbar drop-down buttons into a new array in their display order, or
        /// returns null if the control is disposed.
        /// </summary>
        public override ToolStripItem[] GetDynamicToolBar()
        {
            ToolStrip tsToolBar = toolStrip1;

            // Make sure the control has not been disposed.
            if (IsDisposed || tsToolBar == null)
                return null;

            ToolStripItem[] items = null;

            // Create the tool items.
            items = new ToolStripItem[tsToolBar.Items.Count];
            tsToolBar.Items.CopyTo(items, 0);

            return items;
        }
        #endregion

        #region Serialization
        /// <summary>
        /// Chaining to this() builds the controls and applies the defaults first, so the handlers
        /// called below have valid menu items and a status control to update. Progress is reported
        /// on the "LoadVwb" channel at 0 and at 100, each time with an invariant message and a
        /// localized message.
        /// </summary>
        public SheetControl(SerializationInfo info, StreamingContext context)
            : this()
        {
            string sheetName = UserName;

            var args = new ProgressNotifierEventArgs(
                0,
                string.Format(CultureInfo.InvariantCulture,
                              Tools.GetInvariantResourceString(Properties.Resources.ResourceManager, "IDS_LOAD_SHEET"),
                              sheetName),
                string.Format(CultureInfo.InvariantCulture,
                              Properties.Resources.IDS_LOAD_SHEET,
                              sheetName),
                "Sheet",
                EntryType.Progress
            );

            ProgressNotifier.Notify("LoadVwb", args);

            // The current field is passed as the fallback value for a missing key, so older saved
            // data keeps the defaults.
            m_TempUnit = Tools.GetValue(info, "TemperatureUnit", m_TempUnit);
            m_OpticalPowerUnit = Tools.GetValue(info, "OpticalPowerUnit", m_OpticalPowerUnit);
            ShowHeader savedHeader = Tools.GetValue(info, "ShowHeader", m_ShowHeader);
            ShowSettings savedSettings = Tools.GetValue(info, "ShowSettings", m_ShowSettings);
            // Image and Text are restored through their click handlers, so the check marks, the
            // grid flags and the column height all change together. The handler's early return is
            // not hit here, because the header is still at its Both default. Both needs no work
            // beyond storing the value.
            if (savedHeader == ShowHeader.Image)
                ShowImage_Click(null, EventArgs.Empty);
            else if (savedHeader == ShowHeader.Text)
                ShowText_Click(null, EventArgs.Empty);
            else
                HeaderType = savedHeader;
            // Advanced goes through its handler so the advanced status items are shown. Basic
            // matches the default and is only stored.
            if (savedSettings == ShowSettings.Advanced)
                ShowAdvancedSettings_Click(null, EventArgs.Empty);
            else
                SettingsType = savedSettings;

            ProgressNotifier.Notify(
                "LoadVwb",
                new ProgressNotifierEventArgs(
                    100,
                    string.Format(CultureInfo.InvariantCulture,
                                Tools.GetInvariantResourceString(Properties.Resources.ResourceManager, "IDS_LOAD_SHEET_END"),
                                sheetName),
                    string.Format(CultureInfo.InvariantCulture,
                                Properties.Resources.IDS_LOAD_SHEET_END,
                                sheetName),
                    "Sheet",
                    EntryType.Progress));

            // Make sure the active panel displays the proper information.
            InitializeColumns();
        }

        /// <summary>
        /// The four keys must match those read by the serialization constructor. The enums are
        /// stored as values, so renaming or renumbering their members affects saved data.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("TemperatureUnit", m_TempUnit);
            info.AddValue("OpticalPowerUnit", m_OpticalPowerUnit);
            info.AddValue("ShowHeader", m_ShowHeader);
            info.AddValue("ShowSettings", m_ShowSettings);
        }

        #endregion
        
        #region Utility Functions
        /// <summary>
        /// Shares the same static icon cache as the instance Icon property.
        /// </summary>
        internal static Icon SheetIcon
        {
            get
            {
                return GetSheetIcon();
            }
        }

        /// <summary>
        /// Unlike OnToolItemsUpdated, this marshals with Invoke, which waits, so the grid state is
        /// applied before the caller continues.
        /// </summary>
        private void UpdateShowAdvancedStatusItems()
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(UpdateShowAdvancedStatusItems));
                return;
            }

            ExtendedStatusCtrl.ShowAdvancedStatusItems(m_bShowAdvancedStatus);
            OnToolItemsUpdated(EventArgs.Empty);
        }

        /// <summary>
        /// Reuses the click handlers with a null sender, so the field, the check marks and the
        /// status control stay consistent. A value outside the three cases changes nothing.
        /// </summary>
        private void UpdateTemperatureUnit()
        {
            switch (m_TempUnit)
            {
                case TemperatureUnit.Celsius:
                    celsiusToolStripMenuItem_Click(null, new EventArgs());
                    break;
                case TemperatureUnit.Fahrenheit:
                    fahrenheitToolStripMenuItem_Click(null, new EventArgs());
                    break;
                case TemperatureUnit.Kelvin:
                    kelvinToolStripMenuItem_Click(null, new EventArgs());
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Same pattern as UpdateTemperatureUnit: dBm and mW go through their handlers, and any
        /// other value is ignored.
        /// </summary>
        private void UpdateOpticalPowerUnit()
        {
            switch (m_OpticalPowerUnit)
            {
                case OpticalPowerUnit.dBm:
                    dBmToolStripMenuItem_Click(null, new EventArgs());
                    break;
                case OpticalPowerUnit.mW:
                    mWToolStripMenuItem_Click(null, new EventArgs());
                    break;
                default:
                    break;
            }
        }
        #endregion

        #region Menu Event Handlers
        /// <summary>
        /// The three temperature handlers keep exactly one unit checked and send the chosen unit to
        /// the status control.
        /// </summary>
        private void celsiusToolStripMenuItem_Click(object sender, EventArgs e)
        {
            m_TempUnit = TemperatureUnit.Celsius;
            celsiusToolStripMenuItem.Checked = true;
            fahrenheitToolStripMenuItem.Checked = false;
            kelvinToolStripMenuItem.Checked = false;
            ExtendedStatusCtrl.SetTemperatureUnit(TemperatureUnit.Celsius);
        }

        private void fahrenheitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            m_TempUnit = TemperatureUnit.Fahrenheit;
            celsiusToolStripMenuItem.Checked = false;
            fahrenheitToolStripMenuItem.Checked = true;
            kelvinToolStripMenuItem.Checked = false;
            ExtendedStatusCtrl.SetTemperatureUnit(TemperatureUnit.Fahrenheit);
        }

        private void kelvinToolStripMenuItem_Click(object sender, EventArgs e)
        {
            m_TempUnit = TemperatureUnit.Kelvin;
            celsiusToolStripMenuItem.Checked = false;
            fahrenheitToolStripMenuItem.Checked = false;
            kelvinToolStripMenuItem.Checked = true;
            ExtendedStatusCtrl.SetTemperatureUnit(TemperatureUnit.Kelvin);
        }

        private void dBmToolStripMenuItem_Click(object sender, EventArgs e)
        {
            m_OpticalPowerUnit = OpticalPowerUnit.dBm;
            mWToolStripMenuItem.Checked = false;
            dBmToolStripMenuItem.Checked = true;
            ExtendedStatusCtrl.SetOpticalPowerUnit(OpticalPowerUnit.dBm);
        }

        private void mWToolStripMenuItem_Click(object sender, EventArgs e)
        {
            m_OpticalPowerUnit = OpticalPowerUnit.mW;
            mWToolStripMenuItem.Checked = true;
            dBmToolStripMenuItem.Checked = false;
            ExtendedStatusCtrl.SetOpticalPowerUnit(OpticalPowerUnit.mW);
        }

        /// <summary>
        /// Returns early when Image is already active, so repeated clicks do not subtract the text
        /// height again. The menu entry and the toolbar entry share this handler, so both get
        /// checked.
        /// </summary>
        private void ShowImage_Click(object sender, EventArgs e)
        {
            if(HeaderType == ShowHeader.Image)
            {
                return;
            }

            UncheckAllHeaderMenuItems();
            HeaderType = ShowHeader.Image;
            ExtendedStatusCtrl.HeaderType = HeaderType;

            // Sets the status control's public image and text flags directly, alongside its
            // HeaderType.
            ExtendedStatusCtrl.m_showImage = true;
            ExtendedStatusCtrl.m_showText = false;

            showImageOnlyToolStripButtonItem.Checked = true;
            showImageOnlyToolStripMenuItem.Checked = true;

             // Starting from Both, the height is text plus icon, so removing the text height
             // leaves the icon height. AdjustHeight then raises it to at least 42.
             iColumnHeight -= (int)RemoteProbeStatusControl.ColumnHeaderTextHeight_Image;

            AdjustHeight();
        }

        private void ShowText_Click(object sender, EventArgs e)
        {
            if(HeaderType == ShowHeader.Text)
            {
                return;
            }

            UncheckAllHeaderMenuItems();
            HeaderType = ShowHeader.Text;
            ExtendedStatusCtrl.HeaderType = HeaderType;

            ExtendedStatusCtrl.m_showImage = false;
            ExtendedStatusCtrl.m_showText = true;
            
            showTextOnlyToolStripButtonItem.Checked = true;
            showTextOnlyToolStripMenuItem.Checked = true;

            // Starting from Both, removing the icon height leaves only the text header height
            // before the clamp in AdjustHeight.
            iColumnHeight -= (int)RemoteProbeStatusControl.IconHeight_Image;

            AdjustHeight();
        }

        private void ShowBoth_Click(object sender, EventArgs e)
        {
            if(HeaderType == ShowHeader.Both)
            {
                return; 
            }

            UncheckAllHeaderMenuItems();
            HeaderType = ShowHeader.Both;
            ExtendedStatusCtrl.HeaderType = HeaderType;
            ExtendedStatusCtrl.HeaderType = ShowHeader.Both;


            ExtendedStatusCtrl.m_showImage = true;
            ExtendedStatusCtrl.m_showText = true;

            showBothImageAndTextToolStripButtonItem.Checked = true;
            showBothImageAndTextToolStripMenuItem.Checked = true;
            // Assigns the full sum instead of adding back a single part, so the height is the same
            // however many image-only or text-only steps came before.
            iColumnHeight = (int)RemoteProbeStatusControl.ColumnHeaderTextHeight_Image + (int)RemoteProbeStatusControl.IconHeight_Image;

            AdjustHeight();
        }

        /// <summary>
        /// The early return means an advanced request while already advanced leaves the check marks
        /// and the grid untouched. The flag set below is also what OnHandleCreated and
        /// UpdateShowAdvancedStatusItems reapply later.
        /// </summary>
        private void ShowAdvancedSettings_Click(object sender, EventArgs e)
        {
            if(m_ShowSettings == ShowSettings.Advanced)
            {
                return;
            }

            UncheckAllSettingsMenuItems();
            SettingsType = ShowSettings.Advanced;
            ExtendedStatusCtrl.SettingsType = SettingsType;

            showAdvancedToolStripButtonItem.Checked = true;
            showAdvancedToolStripMenuItem.Checked = true;

            m_bShowAdvancedStatus = true;
            ExtendedStatusCtrl.ShowAdvancedStatusItems(true);
        }

        /// <summary>
        /// Mirrors ShowAdvancedSettings_Click: it clears the flag so that later reapplications keep
        /// the advanced items hidden.
        /// </summary>
        private void ShowBasicSettings_Click(object sender, EventArgs e)
        {
            if(SettingsType == ShowSettings.Basic)
            {
                return;
            }

            UncheckAllSettingsMenuItems();
            SettingsType = ShowSettings.Basic;
            ExtendedStatusCtrl.SettingsType = SettingsType;

            showBasicToolStripMenuItem.Checked = true;
            showBasicToolStripButtonItem.Checked = true;

            m_bShowAdvancedStatus = false;
            ExtendedStatusCtrl.ShowAdvancedStatusItems(false);
        }

        /// <summary>
        /// Clears both copies of each header choice, meaning the Show Header menu and the toolbar
        /// drop-down, before a caller checks the new choice.
        /// </summary>
        private void UncheckAllHeaderMenuItems()
        {
            showBothImageAndTextToolStripMenuItem.Checked = false;
            showImageOnlyToolStripMenuItem.Checked = false;
            showTextOnlyToolStripMenuItem.Checked = false;

            showBothImageAndTextToolStripButtonItem.Checked = false;
            showImageOnlyToolStripButtonItem.Checked = false;
            showTextOnlyToolStripButtonItem.Checked = false;
        }

        private void UncheckAllSettingsMenuItems()
        {
            showBasicToolStripMenuItem.Checked = false;
            showAdvancedToolStripMenuItem.Checked = false;

            showBasicToolStripButtonItem.Checked = false;
            showAdvancedToolStripButtonItem.Checked = false;
        }
        #endregion
        
        /// <summary>
        /// Enforces a minimum of 42 on both the stored field and the grid's column header height,
        /// then invalidates the grid so it repaints with the new header.
        /// </summary>
        private void AdjustHeight()
        {
            iColumnHeight = Math.Max(42, iColumnHeight);

            ExtendedStatusCtrl.dataGridView.ColumnHeadersHeight = iColumnHeight;
            ExtendedStatusCtrl.dataGridView.Invalidate();
        }

        /// <summary>
        /// Handles HeaderChanged from the status control. Only the check marks and the stored mode
        /// change here; the column height and the grid flags are left as they are. A value outside
        /// the three cases leaves every header entry unchecked.
        /// </summary>
        private void UpdateHeaderType(ShowHeader headerType)
        {
            UncheckAllHeaderMenuItems();
            switch(headerType)
            {
                case ShowHeader.Image:
                    showImageOnlyToolStripMenuItem.Checked = true;
                    showImageOnlyToolStripButtonItem.Checked = true;
                    break;
                case ShowHeader.Text:
                    showTextOnlyToolStripMenuItem.Checked = true;
                    showTextOnlyToolStripButtonItem.Checked = true;
                    break;
                case ShowHeader.Both:
                    showBothImageAndTextToolStripMenuItem.Checked = true;
                    showBothImageAndTextToolStripButtonItem.Checked = true;
                    break;
            }

            HeaderType = headerType;
        }

        /// <summary>
        /// Handles SettingsChanged. Any value other than Basic checks the Advanced entries. Only
        /// the check marks and SettingsType change here, not m_bShowAdvancedStatus.
        /// </summary>
        private void UpdateSettingsType(ShowSettings settingsType)
        {
            UncheckAllSettingsMenuItems();
            if(settingsType == ShowSettings.Basic)
            {
                showBasicToolStripMenuItem.Checked = true;
                showBasicToolStripButtonItem.Checked = true;
            }
            else
            {
                showAdvancedToolStripMenuItem.Checked = true;
                showAdvancedToolStripButtonItem.Checked = true;
            }

            SettingsType = settingsType;
        }

        /// <summary>
        /// Reads the modes from ExtendedStatusCtrl, not from this control's fields, and only sets
        /// check marks without clearing any. A header mode that is neither Image nor Text is shown
        /// as Both, and a settings mode other than Basic is shown as Advanced.
        /// </summary>
        private void HighlightElement()
        {
            //highlight header images
            if(ExtendedStatusCtrl.HeaderType == ShowHeader.Image)
            {
                showImageOnlyToolStripMenuItem.Checked = true;
                showImageOnlyToolStripButtonItem.Checked = true;
            }
            else if(ExtendedStatusCtrl.HeaderType == ShowHeader.Text)
            {
                showTextOnlyToolStripMenuItem.Checked = true;
                showTextOnlyToolStripButtonItem.Checked = true;
            }
            else
            {
                showBothImageAndTextToolStripMenuItem.Checked = true;
                showBothImageAndTextToolStripButtonItem.Checked = true;
            }

            //highlight settings
            if(ExtendedStatusCtrl.SettingsType == ShowSettings.Basic)
            {
                showBasicToolStripMenuItem.Checked = true;
                showBasicToolStripButtonItem.Checked = true;
            }
            else
            {
                showAdvancedToolStripMenuItem.Checked=true;
                showAdvancedToolStripButtonItem.Checked =true;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private ToolStrip toolStrip1;
        private MenuStrip menuStrip1;
        /// <summary>
        /// The drop-down entries of this item are what GetDynamicMenu hands to the host.
        /// </summary>
        private ToolStripMenuItem statusToolStripMenuItem;
        /// <summary>
        /// The status grid that every unit, header and settings handler writes to. AdjustHeight
        /// also reaches into its dataGridView.
        /// </summary>
        private RemoteProbeStatusControl ExtendedStatusCtrl;
        private ToolStripMenuItem temperatureUnitsToolStripMenuItem;
        private ToolStripMenuItem celsiusToolStripMenuItem;
        private ToolStripMenuItem showHeaderToolStripMenuItem;
        private ToolStripMenuItem showSettingsToolStripMenuItem;
        private ToolStripMenuItem showBasicToolStripMenuItem;
        private ToolStripMenuItem showAdvancedToolStripMenuItem;
        /// <summary>
        /// The *ButtonItem fields are menu items placed in the toolbar drop-downs. Each one mirrors
        /// a Status menu entry and is wired to the same click handler.
        /// </summary>
        private ToolStripMenuItem showBasicToolStripButtonItem;
        private ToolStripMenuItem showAdvancedToolStripButtonItem;
        private ToolStripMenuItem showImageOnlyToolStripMenuItem;
        private ToolStripMenuItem showTextOnlyToolStripMenuItem;
        private ToolStripMenuItem showBothImageAndTextToolStripMenuItem;
        private ToolStripMenuItem showImageOnlyToolStripButtonItem;
        private ToolStripMenuItem showTextOnlyToolStripButtonItem;
        private ToolStripMenuItem showBothImageAndTextToolStripButtonItem;
        private ToolStripMenuItem fahrenheitToolStripMenuItem;
        private ToolStripMenuItem kelvinToolStripMenuItem;
        private ToolStripMenuItem opticalPowerUnitToolStripMenuItem;
        private ToolStripMenuItem dBmToolStripMenuItem;
        private ToolStripMenuItem mWToolStripMenuItem;
        private ToolStripDropDownButton showHeaderToolStripButton;
        private ToolStripDropDownButton showSettingsToolStripButton;
        private ToolStripSeparator toolStripSeparator;


        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SheetControl));
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();  
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.statusToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.temperatureUnitsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.celsiusToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fahrenheitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.kelvinToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.opticalPowerUnitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dBmToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mWToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ExtendedStatusCtrl = new Perception.Sheets.ProbeStatus.Status_Control.RemoteProbeStatusControl();
            this.showSettingsToolStripMenuItem =
            new System.Windows.Forms.ToolStripMenuItem(Perception.Sheets.Settings.Properties.Resources.IDS_MENU_SHOWSETTINGS, Perception.Sheets.Settings.Properties.Resources.IMG_TOOLBAR_MODE1);
            this.showAdvancedToolStripMenuItem =
                new System.Windows.Forms.ToolStripMenuItem(Perception.Sheets.Settings.Properties.Resources.IDS_MENU_SETTINGS_ADVANCED, Perception.Sheets.Settings.Properties.Resources.IMG_TOOLBAR_MODE2);
            this.showBasicToolStripMenuItem =
                new System.Windows.Forms.ToolStripMenuItem(Perception.Sheets.Settings.Properties.Resources.IDS_MENU_SETTINGS_BASIC, Perception.Sheets.Settings.Properties.Resources.IMG_TOOLBAR_MODE3);
            this.showAdvancedToolStripButtonItem =
                new System.Windows.Forms.ToolStripMenuItem(Perception.Sheets.Settings.Properties.Resources.IDS_MENU_SETTINGS_ADVANCED, Perception.Sheets.Settings.Properties.Resources.IMG_TOOLBAR_MODE2);
            this.showBasicToolStripButtonItem =
                new System.Windows.Forms.ToolStripMenuItem(Perception.Sheets.Settings.Properties.Resources.IDS_MENU_SETTINGS_BASIC, Perception.Sheets.Settings.Properties.Resources.IMG_TOOLBAR_MODE3);
            this.showHeaderToolStripMenuItem =
                new System.Windows.Forms.ToolStripMenuItem(Perception.Sheets.Settings.Properties.Resources.IDS_MENU_SHOWHEADER, Perception.Sheets.Settings.Properties.Resources.IMG_TOOLBAR_HEADER1);
            this.showImageOnlyToolStripMenuItem =
                new System.Windows.Forms.ToolStripMenuItem(Perception.Sheets.Settings.Properties.Resources.IDS_MENU_HEADER_IMAGE, Perception.Sheets.Settings.Properties.Resources.IMG_TOOLBAR_HEADER2);
            this.showTextOnlyToolStripMenuItem =
                new System.Windows.Forms.ToolStripMenuItem(Perception.Sheets.Settings.Properties.Resources.IDS_MENU_HEADER_TEXT, Perception.Sheets.Settings.Properties.Resources.IMG_TOOLBAR_HEADER3);
            this.showBothImageAndTextToolStripMenuItem =
                new System.Windows.Forms.ToolStripMenuItem(Perception.Sheets.Settings.Properties.Resources.IDS_MENU_HEADER_BOTH, Perception.Sheets.Settings.Properties.Resources.IMG_TOOLBAR_HEADER1);
            this.showImageOnlyToolStripButtonItem =
                new System.Windows.Forms.ToolStripMenuItem(Perception.Sheets.Settings.Properties.Resources.IDS_MENU_HEADER_IMAGE, Perception.Sheets.Settings.Properties.Resources.IMG_TOOLBAR_HEADER2);
            this.showTextOnlyToolStripButtonItem =
                new System.Windows.Forms.ToolStripMenuItem(Perception.Sheets.Settings.Properties.Resources.IDS_MENU_HEADER_TEXT, Perception.Sheets.Settings.Properties.Resources.IMG_TOOLBAR_HEADER3);
            this.showBothImageAndTextToolStripButtonItem =
                new System.Windows.Forms.ToolStripMenuItem(Perception.Sheets.Settings.Properties.Resources.IDS_MENU_HEADER_BOTH, Perception.Sheets.Settings.Properties.Resources.IMG_TOOLBAR_HEADER1);
            this.showHeaderToolStripButton = new ToolStripDropDownButton();
            this.showSettingsToolStripButton = new ToolStripDropDownButton();
            this.toolStripSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.toolStrip1.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.statusToolStripMenuItem});
            resources.ApplyResources(this.menuStrip1, "menuStrip1");
            this.menuStrip1.Name = "menuStrip1";
            // 
            // statusToolStripMenuItem
            // 
            this.statusToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.temperatureUnitsToolStripMenuItem,
            this.opticalPowerUnitToolStripMenuItem,
            this.toolStripSeparator,
            this.showHeaderToolStripMenuItem,
            this.showSettingsToolStripMenuItem});
            this.statusToolStripMenuItem.Name = "statusToolStripMenuItem";
            resources.ApplyResources(this.statusToolStripMenuItem, "statusToolStripMenuItem");
            // 
            // show settings
            this.showSettingsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.showBasicToolStripMenuItem,
                this.showAdvancedToolStripMenuItem});
            this.showSettingsToolStripMenuItem.Name = "showSettingsToolStripMenuItem";
            resources.ApplyResources(this.showSettingsToolStripMenuItem, "showSettingsToolStripMenuItem");

            this.showBasicToolStripMenuItem.Name = "showBasicToolStripMenuItem";
            resources.ApplyResources(this.showBasicToolStripMenuItem, "showBasicToolStripMenuItem");
            this.showBasicToolStripMenuItem.Click += new EventHandler(ShowBasicSettings_Click);

            this.showAdvancedToolStripMenuItem.Name = "showAdvancedToolStripMenuItem";
            resources.ApplyResources(this.showAdvancedToolStripMenuItem, "showAdvancedToolStripMenuItem");
            this.showAdvancedToolStripMenuItem.Click += new EventHandler(ShowAdvancedSettings_Click);

            //
            // show header
            this.showHeaderToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.showImageOnlyToolStripMenuItem,
            this.showTextOnlyToolStripMenuItem,
            this.showBothImageAndTextToolStripMenuItem});
            this.showHeaderToolStripMenuItem.Name = "showHeaderToolStripMenuItem";
            resources.ApplyResources(this.showHeaderToolStripMenuItem, "showHeaderToolStripMenuItem");

            this.showImageOnlyToolStripMenuItem.Name = "showImageOnlyToolStripMenuItem";
            resources.ApplyResources(this.showImageOnlyToolStripMenuItem, "showImageOnlyToolStripMenuItem");
            this.showImageOnlyToolStripMenuItem.Click += new EventHandler(ShowImage_Click);

            this.showTextOnlyToolStripMenuItem.Name = "showTextOnlyToolStripMenuItem";
            resources.ApplyResources(this.showTextOnlyToolStripMenuItem, "showTextOnlyToolStripMenuItem");
            this.showTextOnlyToolStripMenuItem.Click += new EventHandler(ShowText_Click);

            this.showBothImageAndTextToolStripMenuItem.Name = "showBothImageAndTextToolStripMenuItem";
            resources.ApplyResources(this.showBothImageAndTextToolStripMenuItem, "showBothImageAndTextToolStripMenuItem");
            this.showBothImageAndTextToolStripMenuItem.Click += new EventHandler(ShowBoth_Click);

            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.showHeaderToolStripButton,
            this.showSettingsToolStripButton});
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.Name = "toolStrip1";
            // 
            // showSettingsToolStripButton
            // 
            this.showSettingsToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.showSettingsToolStripButton.Image = Perception.Sheets.Settings.Properties.Resources.IMG_TOOLBAR_MODE1;
            resources.ApplyResources(this.showSettingsToolStripButton, "showSettingsToolStripButton");
            this.showSettingsToolStripButton.Name = "showSettingsToolStripButton";
            this.showSettingsToolStripButton.ToolTipText = Perception.Sheets.Settings.Properties.Resources.IDS_MENU_SHOWSETTINGS;
            this.showSettingsToolStripButton.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.showBasicToolStripButtonItem,
                this.showAdvancedToolStripButtonItem});

            this.showBasicToolStripButtonItem.Name = "showBasicToolStripButtonItem";
            resources.ApplyResources(this.showBasicToolStripButtonItem, "showBasicToolStripButtonItem");
            this.showBasicToolStripButtonItem.Click += new EventHandler(ShowBasicSettings_Click);

            this.showAdvancedToolStripButtonItem.Name = "showAdvancedToolStripButtonItem";
            resources.ApplyResources(this.showAdvancedToolStripButtonItem, "showAdvancedToolStripButtonItem");
            this.showAdvancedToolStripButtonItem.Click += new EventHandler(ShowAdvancedSettings_Click);
            //
            // showHeaderToolStripButton
            this.showHeaderToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.showHeaderToolStripButton.Image = Perception.Sheets.Settings.Properties.Resources.IMG_TOOLBAR_HEADER1;
            resources.ApplyResources(this.showHeaderToolStripButton, "showHeaderToolStripButton");
            this.showHeaderToolStripButton.Name = "showHeaderToolStripButton";
            this.showHeaderToolStripButton.ToolTipText = Perception.Sheets.Settings.Properties.Resources.IDS_MENU_SHOWHEADER;
            this.showHeaderToolStripButton.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.showImageOnlyToolStripButtonItem,
                this.showTextOnlyToolStripButtonItem,
                this.showBothImageAndTextToolStripButtonItem});

            this.showImageOnlyToolStripButtonItem.Name = "showImageOnlyToolStripButtonItem";
            resources.ApplyResources(this.showImageOnlyToolStripButtonItem, "showImageOnlyToolStripButtonItem");
            this.showImageOnlyToolStripButtonItem.Click += new EventHandler(ShowImage_Click);

            this.showTextOnlyToolStripButtonItem.Name = "showTextOnlyToolStripButtonItem";
            resources.ApplyResources(this.showTextOnlyToolStripButtonItem, "showTextOnlyToolStripButtonItem");
            this.showTextOnlyToolStripButtonItem.Click += new EventHandler(ShowText_Click);

            this.showBothImageAndTextToolStripButtonItem.Name = "showBothImageAndTextToolStripButtonItem";
            resources.ApplyResources(this.showBothImageAndTextToolStripButtonItem, "showBothImageAndTextToolStripButtonItem");
            this.showBothImageAndTextToolStripButtonItem.Click += new EventHandler(ShowBoth_Click);

            // 
            // temperatureUnitsToolStripMenuItem
            // 
            this.temperatureUnitsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.celsiusToolStripMenuItem,
            this.fahrenheitToolStripMenuItem,
            this.kelvinToolStripMenuItem});
            this.temperatureUnitsToolStripMenuItem.Name = "temperatureUnitsToolStripMenuItem";
            resources.ApplyResources(this.temperatureUnitsToolStripMenuItem, "temperatureUnitsToolStripMenuItem");
            // 
            // celsiusToolStripMenuItem
            // 
            this.celsiusToolStripMenuItem.Name = "celsiusToolStripMenuItem";
            resources.ApplyResources(this.celsiusToolStripMenuItem, "celsiusToolStripMenuItem");
            this.celsiusToolStripMenuItem.Click += new System.EventHandler(this.celsiusToolStripMenuItem_Click);
            // 
            // fahrenheitToolStripMenuItem
            // 
            this.fahrenheitToolStripMenuItem.Name = "fahrenheitToolStripMenuItem";
            resources.ApplyResources(this.fahrenheitToolStripMenuItem, "fahrenheitToolStripMenuItem");
            this.fahrenheitToolStripMenuItem.Click += new System.EventHandler(this.fahrenheitToolStripMenuItem_Click);
            // 
            // kelvinToolStripMenuItem
            // 
            this.kelvinToolStripMenuItem.Name = "kelvinToolStripMenuItem";
            resources.ApplyResources(this.kelvinToolStripMenuItem, "kelvinToolStripMenuItem");
            this.kelvinToolStripMenuItem.Click += new System.EventHandler(this.kelvinToolStripMenuItem_Click);

            this.opticalPowerUnitToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.dBmToolStripMenuItem,
            this.mWToolStripMenuItem});
            this.opticalPowerUnitToolStripMenuItem.Name = "opticalPowerUnitToolStripMenuItem";
            resources.ApplyResources(this.opticalPowerUnitToolStripMenuItem, "opticalPowerUnitToolStripMenuItem");
            // 
            // dBmToolStripMenuItem
            // 
            this.dBmToolStripMenuItem.Name = "dBmToolStripMenuItem";
            resources.ApplyResources(this.dBmToolStripMenuItem, "dBmToolStripMenuItem");
            this.dBmToolStripMenuItem.Click += new System.EventHandler(this.dBmToolStripMenuItem_Click);
            // 
            // mWToolStripMenuItem
            // 
            this.mWToolStripMenuItem.Name = "mWToolStripMenuItem";
            resources.ApplyResources(this.mWToolStripMenuItem, "mWToolStripMenuItem");
            this.mWToolStripMenuItem.Click += new System.EventHandler(this.mWToolStripMenuItem_Click);
            // 
            // ExtendedStatusCtrl
            // 
            this.ExtendedStatusCtrl.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.ExtendedStatusCtrl, "ExtendedStatusCtrl");
            this.ExtendedStatusCtrl.Name = "ExtendedStatusCtrl";
            // 
            // SheetControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.menuStrip1);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.ExtendedStatusCtrl);
            this.Name = "SheetControl";
            resources.ApplyResources(this, "$this");
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        /// <summary>
        /// Builds the icon once and caches it in a static field. GetHicon creates an unmanaged icon
        /// handle. Icon.FromHandle wraps that handle without owning it, so the wrapper is cloned to
        /// get an icon that owns its own copy. The wrapper is then disposed and the handle released
        /// with DestroyIcon.
        /// </summary>
        private static Icon GetSheetIcon()
        {
            if (_sheetIcon == null)
            {
                using (Bitmap iconImage = new Bitmap(Resources.SheetIcon))
                {
                    IntPtr hIcon = iconImage.GetHicon();
                    Icon icon = Icon.FromHandle(hIcon);
                    // The clone must be made before DestroyIcon runs, because the wrapper becomes
                    // invalid once its handle is destroyed.
                    _sheetIcon = (Icon)icon.Clone();
                    icon.Dispose();

                    User32.DestroyIcon(hIcon);
                }
            }
            return _sheetIcon;
        }

        private static Icon _sheetIcon = null;
    }
}
