/*
 * Hosts a waveform display and a results table side by side in a split container, and ties both to
 * the program object passed to Initialize. The expected order is construction, then Initialize,
 * then Register; Register and UnRegister do nothing until a program is set. ConfigureUI rebuilds
 * the display traces for the selected test type and passes the setup on to the menu and the table.
 * Enter events record the last focused component, which GetDynamicToolBar uses to choose whose
 * toolbar to return. The splitter width is saved to XML and, after loading, is re-applied by two
 * chained timers and by resize events until it is cleared.
 */
using Perception.Common;
using Perception.Components;
using Perception.IEC62271;
using Perception.Interfaces;
using Perception.Components.Helpers;
using Perception.Core.ExtensionMethods;
using Perception.Controls;
using Perception.CSI.Support;
using Perception.UserKeys;
using Perception.XmlTools;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using TimeView;
using System.Xml;

namespace Perception.Sheets.TALNOREN.Formulas
{
    internal partial class TALNOREN_OperationForm : UserControl
    {
        #region Properties

        /// <summary>
        /// Null until Initialize, so Register and UnRegister return early before then; CleanUp sets
        /// it back to null.
        /// </summary>
        private IProgram _program;
        /// <summary>
        /// The control that most recently raised Enter; GetDynamicToolBar reads it and CleanUp
        /// disposes it.
        /// </summary>
        private Control _activeComponent;
        private TALNOREN_SheetControl _parentTALNORENSheetControl;
        internal TALNOREN_SheetControl ParentTALNORENSheetControl
        {
            get { return _parentTALNORENSheetControl; }
            set { _parentTALNORENSheetControl = value; }
        }
        #endregion

        #region Construction
        /// <summary>
        /// Review and acquisition modes are set only at run time, and the table gets a
        /// back-reference to this form so it can reach its owner.
        /// </summary>
        internal TALNOREN_OperationForm()
        {
            InitializeComponent();
            if (!DesignMode)
            {
                TALNOREN_Display.pDisplay.TimeDisplay.ReviewType = ReviewModeType.IRigByTest;
                TALNOREN_Display.pDisplay.AcquisitionView = AcquisitionView.IRigByTest;

                talnoRen_Table1.ParentTALNOREN_OperatingForm = this;
            }
        }

        /// <summary>
        /// base.DesignMode depends on the control's site, which is not yet set while the
        /// constructor runs, so the LicenseManager check is what lets the constructor detect the
        /// designer.
        /// </summary>
        protected bool DesignMode
        {
            get
            {
                if (base.DesignMode)
                {
                    return true;
                }
                if (System.ComponentModel.LicenseManager.UsageMode == LicenseUsageMode.Designtime)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Stores the program and passes it to the menu and the table; this must run before
        /// Register can do anything.
        /// </summary>
        internal void Initialize(IProgram iProgram)
        {
            _program = iProgram;
            mainMenu1.Initialize(iProgram);
            talnoRen_Table1.Initialize(iProgram);
        }

        #endregion

        #region Register/unregister

        /// <summary>
        /// Adds the display's inner component to the program's component manager, then lets the
        /// table register its own parts; UnRegister undoes this in the same order.
        /// </summary>
        internal void Register()
        {
            if (_program == null)
                return;

            _program.ComponentManager.Add(TALNOREN_Display.pDisplay);
            talnoRen_Table1.Register();
        }

        internal void UnRegister()
        {
            if (_program == null)
                return;

            _program.ComponentManager.Remove(TALNOREN_Display.pDisplay);
            talnoRen_Table1.UnRegister();
        }

        #endregion

        #region Acquisition State Changed
        /// <summary>
        /// Hands the work to InvokeOnUI so the menu and display are changed on the control's UI
        /// thread.
        /// </summary>
        internal void AcquisitionStateChanged(object sender, int Running, int OneShot, int Stopping, int Paused, int Idle)
        {
            this.InvokeOnUI(new Action(() =>
            {
                DoAcquisitionStateChanged(sender, Running, OneShot, Stopping, Paused, Idle);
            }));
        }

        private void DoAcquisitionStateChanged(object sender, int Running, int OneShot, int Stopping, int Paused, int Idle)
        {
            mainMenu1.AcquisitionStateChanged(this, Running, OneShot, Stopping, Paused, Idle);
            // If pDisplay is not an IDisplay, sheetComponent is null and the null-conditional call
            // skips the state update.
            var sheetComponent = TALNOREN_Display.pDisplay as IDisplay;

            ((IComponentAcquisitionState)sheetComponent)?.SetAcquisitionState(Running, OneShot, Stopping, Paused, Idle);
        }
        #endregion

        #region DynamicToolBar
        /// <summary>
        /// Maps the active control to the sheet component that supplies toolbar items: a display
        /// wrapper gives its pDisplay, the table gives its table1, and any other ISheetComponent is
        /// used as is. Returns null when nothing is active or the type matches none of these.
        /// </summary>
        internal ToolStripItem[] GetDynamicToolBar()
        {
            if (_activeComponent == null)
                return null;

            ISheetComponent sheetComponent;

            // The wrapper types are checked before the general ISheetComponent test, so that their
            // inner component provides the toolbar.
            if (_activeComponent is PerceptionDisplay)
            {
                var Display = _activeComponent as PerceptionDisplay;
                sheetComponent = Display.pDisplay;
            }
            else if (_activeComponent is TALNOREN_Table)
            {
                var table = _activeComponent as TALNOREN_Table;
                sheetComponent = table.table1;
            }
            else if (_activeComponent is ISheetComponent)
                sheetComponent = (ISheetComponent)_activeComponent;
            else
                return null;

            return sheetComponent.GetDynamicToolBar();
        }

        #endregion

        #region ComponentEnter
        /// <summary>
        /// Shared Enter handler for the menu, the display and the table's panel; a sender that is
        /// not a Control leaves _activeComponent null, so the rebuilt menu then gets no dynamic
        /// toolbar.
        /// </summary>
        private void ComponentEnter(object sender, EventArgs e)
        {
            _activeComponent = sender as Control;
            if (_parentTALNORENSheetControl != null)
                _parentTALNORENSheetControl.OnRebuildDynamicMenuRequested(new EventArgs());
        }

        /// <summary>
        /// Records the table itself, whatever the sender, so GetDynamicToolBar takes the table
        /// branch.
        /// </summary>
        private void talnoRen_Table1_Enter(object sender, EventArgs e)
        {
            _activeComponent = talnoRen_Table1;
            if (_parentTALNORENSheetControl != null)
                _parentTALNORENSheetControl.OnRebuildDynamicMenuRequested(new EventArgs());
        }
        #endregion

        #region Configure display and menu

        /// <summary>
        /// The display is rebuilt before the menu and table receive the setup; resize only affects
        /// the menu's user-key panel.
        /// </summary>
        internal void ConfigureUI(TALNORENSetup talnoRenSetup, bool resize = false)
        {
            ConfigureDisplay(talnoRenSetup);
            ConfigureMainMenu(talnoRenSetup, resize);
        }

        /// <summary>
        /// Passes the same setup to the table as well as the menu, so both follow one
        /// configuration.
        /// </summary>
        private void ConfigureMainMenu(TALNORENSetup talnoRenSetup, bool resize = false)
        {
            mainMenu1.SetSetup(talnoRenSetup);
            talnoRen_Table1.SetSetup(talnoRenSetup);

            if (resize)
                mainMenu1.SetUserkeyPanelSize();
        }

        /// <summary>
        /// When ModifyDisplay is false, the existing layout is kept untouched. Otherwise the
        /// display is cleared first; the power-factor test types then leave it empty because they
        /// add no traces.
        /// </summary>
        private void ConfigureDisplay(TALNORENSetup talnoRenSetup)
        {
            if (!talnoRenSetup.CommonSetup.ModifyDisplay)
                return;

            DisplayHelper.ClearDisplay(TALNOREN_Display.pDisplay);

            switch (talnoRenSetup.CommonSetup.TestType)
            {
                case TALNOREN_MeasurementType.OCO:
                    ConfigureDisplayOCO(talnoRenSetup);
                    break;

                case TALNOREN_MeasurementType.NoLoad:
                    ConfigureDisplayNoLoad(talnoRenSetup);
                    break;

                case TALNOREN_MeasurementType.SymmetricalPowerFactor:
                case TALNOREN_MeasurementType.AsymmetricalPowerFactor:
                    break;
            }
        }

        /// <summary>
        /// Ucs1 is placed as the first trace. If that fails and returns null, no other pane is
        /// added. Three-phase setups add Ucs2 and Ucs3 in a pane each, travel gets its own pane,
        /// and the open and close control signals share one pane. A three-phase setup with both
        /// options on therefore adds four panes after the first trace.
        /// </summary>
        private void ConfigureDisplayNoLoad(TALNORENSetup talnoRenSetup)
        {
            DTrace trace = DisplayHelper.AddTrace(TALNOREN_Display.pDisplay, 1, 1, talnoRenSetup.TALNORENSwitchGearNoLoad.Ucs1);
            if (trace == null)
                return;
            trace.TraceProp.ShowZeroLine = true;

            DPane pane;
            if (!talnoRenSetup.CommonSetup.SinglePhase)
            {
                pane = DisplayHelper.AddPane(TALNOREN_Display.pDisplay, 1);
                Helper.AddTraceToPane(pane, talnoRenSetup.TALNORENSwitchGearNoLoad.Ucs2, true);

                pane = DisplayHelper.AddPane(TALNOREN_Display.pDisplay, 1);
                Helper.AddTraceToPane(pane, talnoRenSetup.TALNORENSwitchGearNoLoad.Ucs3, true);
            }

            if (talnoRenSetup.CommonSetup.UseTravelSignal)
            {
                pane = DisplayHelper.AddPane(TALNOREN_Display.pDisplay, 1);
                Helper.AddTraceToPane(pane, talnoRenSetup.TALNORENSwitchGearNoLoad.Travel, true);
            }

            //Configure the Controlling Travel signals
            if (talnoRenSetup.CommonSetup.UseOpenCloseControllingTravelSignal)
            {
                pane = DisplayHelper.AddPane(TALNOREN_Display.pDisplay, 1);
                Helper.AddTraceToPane(pane, talnoRenSetup.TALNORENSwitchGearNoLoad.ItrOpen, true);
                Helper.AddTraceToPane(pane, talnoRenSetup.TALNORENSwitchGearNoLoad.ItrClose, true);
            }

        }

        /// <summary>
        /// I1 goes first; if it fails, nothing else is added. With DisplayGroupVoltagesCurrents, I2
        /// and I3 join I1's pane and U2 and U3 join U1's pane. Without it, each of them gets its
        /// own pane. A three-phase setup with travel and control signals off adds one pane when
        /// grouped (U1's) and five when ungrouped.
        /// </summary>
        private void ConfigureDisplayOCO(TALNORENSetup talnoRenSetup)
        {
            DTrace trace = DisplayHelper.AddTrace(TALNOREN_Display.pDisplay, 1, 1, talnoRenSetup.TALNORENSwitchGearOCO.I1);
            if (trace == null)
                return;
            trace.TraceProp.ShowZeroLine = true;

            DPane pane;
            if (!talnoRenSetup.CommonSetup.SinglePhase)
            {
                if (talnoRenSetup.TALNORENSwitchGearOCO.DisplayGroupVoltagesCurrents)
                {
                    pane = trace.Pane;
                    Helper.AddTraceToPane(pane, talnoRenSetup.TALNORENSwitchGearOCO.I2, true);
                    Helper.AddTraceToPane(pane, talnoRenSetup.TALNORENSwitchGearOCO.I3, true);
                }
                else
                {
                    pane = DisplayHelper.AddPane(TALNOREN_Display.pDisplay, 1);
                    Helper.AddTraceToPane(pane, talnoRenSetup.TALNORENSwitchGearOCO.I2, true);

                    pane = DisplayHelper.AddPane(TALNOREN_Display.pDisplay, 1);
                    Helper.AddTraceToPane(pane, talnoRenSetup.TALNORENSwitchGearOCO.I3, true);
                }
            }

            pane = DisplayHelper.AddPane(TALNOREN_Display.pDisplay, 1);
            Helper.AddTraceToPane(pane, talnoRenSetup.TALNORENSwitchGearOCO.U1, true);

            // pane still refers to U1's pane at this point, which the grouped branch relies on to
            // add U2 and U3 beside it.
            if (!talnoRenSetup.CommonSetup.SinglePhase)
            {
                if (talnoRenSetup.TALNORENSwitchGearOCO.DisplayGroupVoltagesCurrents)
                {
                    Helper.AddTraceToPane(pane, talnoRenSetup.TALNORENSwitchGearOCO.U2, true);
                    Helper.AddTraceToPane(pane, talnoRenSetup.TALNORENSwitchGearOCO.U3, true);
                }
                else
                {
                    pane = DisplayHelper.AddPane(TALNOREN_Display.pDisplay, 1);
                    Helper.AddTraceToPane(pane, talnoRenSetup.TALNORENSwitchGearOCO.U2, true);

                    pane = DisplayHelper.AddPane(TALNOREN_Display.pDisplay, 1);
                    Helper.AddTraceToPane(pane, talnoRenSetup.TALNORENSwitchGearOCO.U3, true);
                }
            }

            if (talnoRenSetup.CommonSetup.UseTravelSignal)
            {
                pane = DisplayHelper.AddPane(TALNOREN_Display.pDisplay, 1);
                Helper.AddTraceToPane(pane, talnoRenSetup.TALNORENSwitchGearOCO.Travel, true);
            }

            // configure the controlling travel signals
            if (talnoRenSetup.CommonSetup.UseOpenCloseControllingTravelSignal)
            {
                pane = DisplayHelper.AddPane(TALNOREN_Display.pDisplay, 1);
                Helper.AddTraceToPane(pane, talnoRenSetup.TALNORENSwitchGearOCO.ItrOpen, true);
                Helper.AddTraceToPane(pane, talnoRenSetup.TALNORENSwitchGearOCO.ItrClose, true);
            }
        }

        #endregion

        #region Persistency
        /// <summary>
        /// Loads the display, then the menu and table, then the splitter; the node names here match
        /// those written by SaveToXml.
        /// </summary>
        internal void LoadFromXml(XmlNode xmlNode)
        {
            PersistencyHelperFunctions.LoadDisplayFromXmlNode("DISPLAY1", TALNOREN_Display.pDisplay, xmlNode);

            mainMenu1.LoadFromXml(xmlNode);
            talnoRen_Table1.LoadFromXml(xmlNode);

            XmlNode xmlSplitter = XmlHelper.GetNode(xmlNode, "Splitter");
            LoadSplitContainerFromXml(xmlSplitter);
        }

        /// <summary>
        /// Splitter width waiting to be applied; -1 or any value not above zero means nothing is
        /// pending, and SetSplitContainer then does nothing.
        /// </summary>
        private int _splitterPanel2Width = -1;
        private void LoadSplitContainerFromXml(XmlNode xmlNode)
        {
            // The current Panel2 width is given as the fallback value. The width is applied later
            // by timer1 rather than here, which starts the two-step timer sequence.
            _splitterPanel2Width = XmlHelper.GetElement(xmlNode, "SplitterPanel2Width", splitContainer1.Panel2.Width);
            timer1.Enabled = true;
        }

        /// <summary>
        /// Writes in the same order and under the same names ("DISPLAY1", "Splitter") that
        /// LoadFromXml reads.
        /// </summary>
        internal void SaveToXml(XmlDocument xmlDoc, XmlNode xmlNode)
        {
            PersistencyHelperFunctions.AddDisplayToXmlDoc("DISPLAY1", TALNOREN_Display.pDisplay, xmlDoc, xmlNode);

            mainMenu1.SaveToXml(xmlDoc, xmlNode);
            talnoRen_Table1.SaveToXml(xmlDoc, xmlNode);

            XmlNode xmlSplitter = XmlHelper.CreateNode(xmlDoc, xmlNode, "Splitter");
            SaveSplitContainerToXml(xmlDoc, xmlSplitter);
        }
        private bool SaveSplitContainerToXml(XmlDocument xmlDoc, XmlNode xmlParent)
        {
            XmlHelper.CreateAndFillElement(xmlDoc, xmlParent, "SplitterPanel2Width", (double)splitContainer1.Panel2.Width);
            return true;
        }
        #endregion

        #region Designer
        /// <summary>
        /// Puts the splitter so that Panel2 keeps the pending width, but never lets Panel1 go below
        /// its minimum. Example: a container 1000 wide with 300 pending gives 1000 - 4 - 300 = 696;
        /// a container 320 wide gives 16, which is raised to Panel1MinSize.
        /// </summary>
        private void SetSplitContainer()
        {
            if (_splitterPanel2Width > 0)
            {
                int x = splitContainer1.Width - 4 - _splitterPanel2Width;
                if (x < splitContainer1.Panel1MinSize)
                    x = splitContainer1.Panel1MinSize;

                splitContainer1.SplitterDistance = x;
            }
        }

        /// <summary>
        /// One-shot: disables itself, applies the width once, then starts timer2 (5000 ms interval)
        /// for a second application.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            timer1.Enabled = false;
            SetSplitContainer();
            timer2.Enabled = true;
        }

        /// <summary>
        /// Applies the width a last time, then clears it, so later resizes stop moving the splitter
        /// and FixedPanel.Panel2 keeps the width from then on.
        /// </summary>
        private void timer2_Tick(object sender, EventArgs e)
        {
            timer2.Enabled = false;
            SetSplitContainer();
            _splitterPanel2Width = -1;
        }

        /// <summary>
        /// Re-applies the pending width on every resize until timer2 clears it.
        /// </summary>
        private void splitContainer1_Resize(object sender, EventArgs e)
        {
            SetSplitContainer();
        }
        #endregion

        internal PerceptionDisplay Display { get { return TALNOREN_Display; } }

        internal void SetActiveDisplay()
        {
            TALNOREN_Display.Focus();
        }

        /// <summary>
        /// Lets the menu adjust its own internal split whenever its size changes.
        /// </summary>
        private void mainMenu1_SizeChanged(object sender, EventArgs e)
        {
            mainMenu1.SetSplitContainer();
        }

        #region Dispose
        /// <summary>
        /// Runs once, guarded by _bDistroyed. Each disposal sits in its own try block that swallows
        /// exceptions, so a failure with the active component does not stop the parent sheet
        /// control from being disposed.
        /// </summary>
        public void CleanUp()
        {
            if (_bDistroyed)
                return;

            try
            {
                _program = null;

                if (_activeComponent != null)
                {
                    _activeComponent.Dispose();
                    _activeComponent = null;
                }
            }
            catch { }

            try
            {
                if (_parentTALNORENSheetControl != null)
                {
                    _parentTALNORENSheetControl.Dispose();
                    _parentTALNORENSheetControl = null;
                }
            }
            catch { }
            _bDistroyed = true;
        }

        private bool _bDistroyed;

        /// <summary>
        /// CleanUp runs whether or not disposing is true, but the container holding the timers is
        /// disposed only when disposing is true.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            CleanUp();

            // Clean up any resources being used.
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }

            base.Dispose(disposing);
        }
        #endregion
    }
}
