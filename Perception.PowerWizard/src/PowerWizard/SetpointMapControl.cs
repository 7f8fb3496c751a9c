using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using System.Windows.Forms;
using Perception.Common;
using Perception.Common.ExtensionMethods;
using Perception.Components;
using Perception.Controls;
using Perception.Controls.Extended_Controls.Header;
using Perception.Controls.Context;
using Perception.Core.Extensions;
using Perception.Core.Property;
using Perception.Core.Serialization;
using Perception.Core.Types;
using Perception.Interfaces;
using Perception.Interfaces.Components;
using Perception.Interfaces.Help;
using Perception.Sheets;
using Perception.PowerWizard.Data;
using Perception.PowerWizard.Data.MeasurementMethods;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Properties;
using Perception.SetpointData;
using Perception.SetpointData.Interfaces;
using Perception.Serialization;
using Perception.Win32;
using System.Drawing;
using System.Windows.Forms.Integration;
using Perception.UserVariables;
using Perception.Core.ExtensionMethods;

namespace Perception.PowerWizard
{
    public partial class SetpointMapControl : SheetComponent, ISetpointMap, IPWSetpointMapSetup, IDeserializationCallback, IRestrictionsID_Callback_Setter, IPWDataProvidersRename
    {
        #region fields

        /// <summary>
        /// Supplies every setpoint collection; its "Setpoints" property change makes the control
        /// resolve the stored identifiers again and reload when the resolved collections differ.
        /// </summary>
        private ISetpointsCollectionManager _setpointsCollectionManager;
        /// <summary>
        /// Primary collection whose checked setpoints are plotted; its identifier is also kept in
        /// _setpointsIdentifier so it can be found again after serialization.
        /// </summary>
        private ISetpoints _setpoints;
        /// <summary>
        /// Second collection, used for plotting only when _plotter is a DifferentialPlot; in
        /// Standard mode its points are projected and then discarded.
        /// </summary>
        private ISetpoints _setpointsDiff;
        /// <summary>
        /// Setup sheet from which SetupControl reaches the hardware manager and the diagram that
        /// serves as data-provider source.
        /// </summary>
        private IeDriveSetupSheet _eDriveSetupSheet;
        
        /// <summary>
        /// Supplies the lists of available providers; while set, this control is registered with it
        /// for provider group rename callbacks.
        /// </summary>
        private IPWDataProvidersSource _dataProvidersSource;
        private IPWHardwareManager _powerWizardHardwareManager;

        /// <summary>
        /// Only its DataSources collection is observed; any change there refreshes the three axis
        /// providers.
        /// </summary>
        private IPWDataSourceManager _dataSourceManager;

        /// <summary>
        /// Recreated by CreatePlotter whenever the mode changes or a setup is cancelled or
        /// deserialized, so never cache this reference elsewhere.
        /// </summary>
        private ContourPlot _plotter;

        /// <summary>
        /// The Name of each provider is the key used to read a setpoint's value for that axis;
        /// GetMapSetpoint drops every point while any of the three is missing.
        /// </summary>
        private IPWDataProvider _xDataProvider;
        private IPWDataProvider _yDataProvider;
        private IPWDataProvider _zDataProvider;

        /// <summary>
        /// Axis limits and their UseFixed flags are copied to the plotter and serialized; defaults
        /// are 0 to 1000 for X and Y and 0 to 100 for Z.
        /// </summary>
        private double _fixedXMin;
        private double _fixedXMax = 1000.0;
        private double _fixedYMin;
        private double _fixedYMax = 1000.0;
        private double _fixedZMin;
        private double _fixedZMax = 100.0;
        private bool _showPoints;
        private bool _useFixedXValues;
        private bool _useFixedYValues;
        private bool _useFixedZValues;

        /// <summary>
        /// Isoline and label settings handed unchanged to the plotter, which decides what each
        /// number means.
        /// </summary>
        private int _isoLinesType = 1;
        private int _fixedIsoLines = 50;
        private int _labelLines = 1;
        private int _decimalsInLabels = 1;
        private int _spaceBetweenLabels = 144;
        private double _distanceIsoLines = 0.5;
        private bool _useLineLables = true;

        /// <summary>
        /// Custom colour bar for the plotter; while it is null or empty, the Colorbar getter
        /// reports the plotter's DefaultColorbar instead.
        /// </summary>
        private double[,] _colorBar;
        /// <summary>
        /// Kept, copied to the setup snapshot and serialized, but never passed to the plotter in
        /// this class.
        /// </summary>
        private List<Tuple<int, Color>> _gradientStops;

        /// <summary>
        /// Collections are stored by identifier rather than by reference so the choice survives
        /// serialization and can be looked up again through GetSetpointsByIdentifier.
        /// </summary>
        private string _setpointsIdentifier;
        private string _setpointsDiffIdentifier;

        /// <summary>
        /// Copied onto the setup drop-down each time it is opened; true unless changed from
        /// outside.
        /// </summary>
        internal bool SetpointsIdentifierEnabled { get; set; } = true;

        /// <summary>
        /// Chooses the plotter type in CreatePlotter and whether SetDescriptionUI also requires a
        /// second identifier.
        /// </summary>
        private SetpointMapMode _setpointsMode;

        /// <summary>
        /// Dialog caption built from UserName by SetChannelsDialogText and refreshed whenever the
        /// name changes.
        /// </summary>
        private string _setupFormCaption;

        /// <summary>
        /// Header model and view model bound to the WPF header inside elementHost1; both are
        /// disposed and cleared in OnDisposed.
        /// </summary>
        private HeaderModel _headerModel;
        private HeaderViewModel _headerViewModel;

        /// <summary>
        /// Unit text in parentheses, taken from the last setpoint that AddSetpoints processed, for
        /// example "(%)"; it stays empty if that setpoint had no unit.
        /// </summary>
        private string _zUnit;

        /// <summary>
        /// Drag state for moving lblDescription: set on left button down, used while the mouse
        /// moves, cleared on button up.
        /// </summary>
        private bool _capturingMoves;
        private int _xStartLocation;
        private int _yStartLocation;

        /// <summary>
        /// Markers inside the resource text that are cut out and used to place the clickable link
        /// range in SetDescriptionUI.
        /// </summary>
        private static string linkBegin = "<link>";
        private static string linkEnd = "</link>";

        // Serialization
        private const string serXDataProviderID = "SetpointMapControl.XDataProviderID";
        /// <summary>
        /// Keys under which Serialize writes and Deserialize reads each value; the two methods must
        /// use the same key for a value, so renaming one drops that value from stored data.
        /// </summary>
        private const string serYDataProviderID = "SetpointMapControl.YDataProviderID";
        private const string serZDataProviderID = "SetpointMapControl.ZDataProviderID";
        private const string serXDataProviderRenameID = "SetpointMapControl.XDataProviderRenameID";
        private const string serYDataProviderRenameID = "SetpointMapControl.YDataProviderRenameID";
        private const string serZDataProviderRenameID = "SetpointMapControl.ZDataProviderRenameID";
        private const string sereDriveSetupSheet = "SetpointMapControl.eDriveSetupSheet";
        private const string serUserName = "SetpointMapControl.UserName";
        /// <summary>
        /// Read by Deserialize only when no setup sheet was stored; Serialize does not write this
        /// key.
        /// </summary>
        private const string serDataProvidersSource = "SetpointMapControl.DataProvidersSource";
        private const string serFixedXMin = "SetpointMapControl.FixedXMin";
        private const string serFixedXMax = "SetpointMapControl.FixedXMax";
        private const string serFixedYMin = "SetpointMapControl.FixedYMin";
        private const string serFixedYMax = "SetpointMapControl.FixedYMax";
        private const string serFixedZMin = "SetpointMapControl.FixedZMin";
        private const string serFixedZMax = "SetpointMapControl.FixedZMax";
        private const string serUseFixedXValues = "SetpointMapControl.UseFixedXValues";
        private const string serUseFixedYValues = "SetpointMapControl.UseFixedYValues";
        private const string serUseFixedZValues = "SetpointMapControl.UseFixedZValues";
        private const string serShowPoints = "SetpointMapControl.ShowPoints";
        private const string serIsoLinesType = "SetpointMapControl.serIsoLinesType";
        private const string serFixedIsoLines = "SetpointMapControl.FixedIsoLines";
        private const string serDistanceIsoLines = "SetpointMapControl.DistanceIsoLines";
        private const string serUseLabelLines = "SetpointMapControl.UseLabelLines";
        private const string serLabelLines = "SetpointMapControl.LabelLines";
        private const string serDecimalsInLabels = "SetpointMapControl.DecimalsInLabels";
        private const string serSpaceBetweenLabels = "SetpointMapControl.SpaceBetweenLabels";
        /// <summary>
        /// The "Wpf" key holds the gradient stop list and the "Matlab" key holds the colour bar
        /// array.
        /// </summary>
        private const string serColormapWpf = "SetpointMapControl.ColormapWpf";
        private const string serColormapMatlab = "SetpointMapControl.ColormapMatlab";
        private const string serSetpointsIdentifier = "SetpointMapControl.SetpointsIdentifier";
        private const string serSetpointsDiffIdentifier = "SetpointMapControl.SetpointsDiffIdentifier";
        private const string serSetpointsMode = "SetpointMapControl.SetpointsMode";

        #endregion fields

        #region constructors

        #region public
        /// <summary>
        /// Also used by ShowSetpointMapSetupControl to build a temporary snapshot of the settings,
        /// which runs the full Construct path as well.
        /// </summary>
        public SetpointMapControl()
        {
            Construct();
        }

        /// <summary>
        /// UserName is assigned after Construct because the name-derived texts need tsmiDeleteMe
        /// and the other designer controls to exist.
        /// </summary>
        public SetpointMapControl(string userName)
        {
            Construct();
            UserName = userName;
        }

        #endregion public
        #region dispose

        /// <summary>
        /// Detaches from everything first: each Set call with null unhooks the current source
        /// before dropping it, so none of those objects keeps calling into a disposed control.
        /// </summary>
        protected override void OnDisposed(object sender, EventArgs e)
        {
            base.OnDisposed(sender, e);

            SetPowerWizardHardwareManager(null);

            SetDataSourceManager(null);

            SetSetpointsCollectionManager(null);
            SetSetpoints(null);
            SetDiffSetpoints(null);

            SetDataProvidersSource(null);

            SeteDriveSetupSheet(null);

            // The plotter is unhooked before it is disposed so no late Image or InvalidData event
            // reaches this control.
            UnhookPlotter(_plotter);

            UnHookUIControls();

            // Takes back the image registration made in OnHandleCreated before releasing the
            // plotter and header objects.
            IProgram program = ProgramProvider.Program;

            program?.ComponentManager.Remove(imgEfficiencyMap);
            _plotter?.Dispose();
            _plotter = null;

            _headerModel?.Dispose();
            _headerModel = null;

            _headerViewModel?.Dispose();
            _headerViewModel = null;

        }
        
        /// <summary>
        /// The plotter renders at the control's own size; Invalidate(true) repaints the child
        /// controls too, which is needed because ResizeRedraw is switched off in Construct.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            _plotter?.SetImageSize((ushort) Width, (ushort) Height);
            Invalidate(true);
        }

        /// <summary>
        /// Plot initialization runs here, on the thread that creates the handle, before the base
        /// handler.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            ContourPlot.InitializeOnUI();
            base.OnHandleCreated(e);
            
            IProgram program = ProgramProvider.Program;

            // The image component is registered under a name made unique from a fixed base, so
            // several maps on the program get distinct names.
            if (program != null)
            {
                string userName = program.ComponentManager.CreateUniqueName("ePower Setpoint Map");
                imgEfficiencyMap.UserName = userName;

                program.ComponentManager.Add(imgEfficiencyMap);
            }
        }
        #endregion dispose
        #region private

        /// <summary>
        /// Order matters: designer controls first, then header binding, plotter, collection manager
        /// and initial selection, and only then UI texts and event hooks.
        /// </summary>
        private void Construct()
        {
            InitializeComponent();

            // The WPF header gets this control as its model source and the properties icon; the
            // view model is set as DataContext so the header binds to it.
            ComponentHeader customHeader = elementHost1.Child as ComponentHeader;
            _headerModel = new HeaderModel(this, this, this, this, null, Resources.SetpointMap_Properties_16x16);
            _headerViewModel = new HeaderViewModel(_headerModel, this, this, this);
            customHeader.DataContext = _headerViewModel;
            
            // Use double buffering and turns off the default paint
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.SupportsTransparentBackColor, true);
            // Redraw on resize is handled by OnSizeChanged, so the automatic full repaint is
            // turned off.
            SetStyle(ControlStyles.ResizeRedraw, false);
            // Stretching lets the plotter's bitmap fill the picture box even when the sizes differ
            // slightly.
            imgEfficiencyMap.pictureBox1.SizeMode = PictureBoxSizeMode.StretchImage;

            // The plotter must exist before SyncMatlabSettings, InitUI and SetDescriptionUI, which
            // read it without a null check.
            CreatePlotter();
            SyncMatlabSettings();
            HookPlotter(_plotter);

            // Set the setpoints collection manager
            SetSetpointsCollectionManager(SetpointsCollectionManager.Instance);
            // Selects the first available collection, if any, through the interface setter, which
            // also loads and plots it.
            SetIntialSetpoints();
            
            // InitUI clears the plot and sets the texts; SetupUI with nulls only rebuilds the
            // setpoints, because no hardware manager exists yet.
            InitUI();
            SetupUI(null, null);
            HookUIControls();
        }

        /// <summary>
        /// Copies every plotter setting held in fields onto the current plotter; called after each
        /// plotter creation and after a cancelled setup so the new instance matches the fields.
        /// </summary>
        private void SyncMatlabSettings()
        {
            if (_plotter == null)
            {
                return;
            }

            _plotter.UseFixedXValues = _useFixedXValues;
            _plotter.UseFixedYValues = _useFixedYValues;
            _plotter.UseFixedZValues = _useFixedZValues;

            _plotter.FixedXMin = _fixedXMin;
            _plotter.FixedXMax = _fixedXMax;
            _plotter.FixedYMin = _fixedYMin;
            _plotter.FixedYMax = _fixedYMax;
            _plotter.FixedZMin = _fixedZMin;
            _plotter.FixedZMax = _fixedZMax;

            _plotter.ShowPoints = _showPoints;
            _plotter.IsoLinesType = _isoLinesType;
            _plotter.FixedIsoLines = _fixedIsoLines;
            _plotter.DistanceIsoLines = _distanceIsoLines;
            _plotter.UseLineLabels = _useLineLables;
            _plotter.LabelLines = _labelLines;
            _plotter.DecimalsInLabels = _decimalsInLabels;
            _plotter.SpaceBetweenLabels = _spaceBetweenLabels;

            _plotter.Colorbar = _colorBar;
        }

        /// <summary>
        /// If the manager lists nothing, the identifier stays unset; if the first entry is null,
        /// the identifier is set to null, which equals the current null and causes no reload.
        /// </summary>
        private void SetIntialSetpoints()
        {
            IReadOnlyList<ISetpoints> sets = _setpointsCollectionManager.Setpoints;
            if (sets == null || sets.Count <= 0)
            {
                return;
            }
            
            ((IPWSetpointMapSetup)this).SetpointsIdentifier = sets[0]?.Identifier;
        }

        /// <summary>
        /// Unhook, store, hook: the old manager stops notifying before the new one starts, and
        /// passing null simply detaches.
        /// </summary>
        private void SetSetpointsCollectionManager(ISetpointsCollectionManager setpointsCollectionManager)
        {
            UnhookSetpointsCollectionManager(_setpointsCollectionManager);
            _setpointsCollectionManager = setpointsCollectionManager;
            HookSetpointsCollectionManager(_setpointsCollectionManager);
        }

        private void SetSetpoints(ISetpoints setpoints)
        {
            UnhookSetpoints(_setpoints);
            _setpoints = setpoints;
            HookSetpoints(_setpoints);
        }

        private void SetDiffSetpoints(ISetpoints setpoints)
        {
            UnhookDiffSetpoints(_setpointsDiff);
            _setpointsDiff = setpoints;
            HookDiffSetpoints(_setpointsDiff);
        }

        /// <summary>
        /// Besides the event hooks, registers this control for rename callbacks, which arrive in
        /// UpdateDataProvidersIdentifiers; unregister comes before the swap so the old source stops
        /// calling back.
        /// </summary>
        private void SetDataProvidersSource(IPWDataProvidersSource dataProvidersSource)
        {
            UnhookDataProvidersSource(_dataProvidersSource);
            _dataProvidersSource?.UnregisterDataProvidersRenameCallback(this);

            _dataProvidersSource = dataProvidersSource;
            
            HookDataProvidersSource(_dataProvidersSource);
            _dataProvidersSource?.RegisterDataProvidersRenameCallback(this);
        }

        private void SetDataSourceManager(IPWDataSourceManager dataSourceManager)
        {
            UnhookDataSourceManager(_dataSourceManager);
            _dataSourceManager = dataSourceManager;
            HookDataSourceManager(_dataSourceManager);
        }

        /// <summary>
        /// Rebuilds the plotted setpoints and, when a hardware manager is passed, forwards its
        /// acquisition state.
        /// </summary>
        private void SetupUI(IPWDataProvidersSource dataProvidersSource, IPWHardwareManager powerWizardHardwareManager)
        {
            UIInvokers.InvokeOnUI(this, () =>
            {
                InitSetpointsUI();

                if (powerWizardHardwareManager != null)
                {
                    SetAcquisitionStateUI(powerWizardHardwareManager.AcquisitionState);
                }
            });
        }

        /// <summary>
        /// Clears the plot and sets every name-derived text plus the description once, on the UI
        /// thread.
        /// </summary>
        private void InitUI()
        {
            UIInvokers.InvokeOnUI(this, () =>
            {
                RemoveAllSetpoints();

                SetContextDeleteMeText();
                SetChannelsDialogText();
                SetDescriptionUI();

                _headerModel.PropertiesText = Resources.IDS_EPOWER_SETUP_PROPERTIES;
            });
        }

        /// <summary>
        /// Only a change of IsChecked matters, because it decides whether GetMapSetpoint includes
        /// the point; the whole plot is rebuilt rather than one point changed.
        /// </summary>
        private void Setpoint_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            string propertyName = e.PropertyName;
            switch (propertyName)
            {
                case "IsChecked":
                    InitSetpointsUI();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Projects setpoints for the plot and sets the axis labels; units are read from each
        /// setpoint in turn, so the last setpoint in the list decides them.
        /// </summary>
        private void AddSetpoints(List<ISetpoint> setpoints)
        {
            // A missing provider gives an empty name, which skips its unit lookup and gives an
            // axis label of a single space.
            string xDataProvider = _xDataProvider != null ? _xDataProvider?.Name : string.Empty;
            string yDataProvider = _yDataProvider != null ? _yDataProvider?.Name : string.Empty;
            string zDataProvider = _zDataProvider != null ? _zDataProvider?.Name : string.Empty;

            string xUnit = string.Empty;
            string yUnit = string.Empty;
            string zUnit = string.Empty;

            List<ISetpoint> mapSetpoints = new List<ISetpoint>();
            foreach (ISetpoint setpoint in setpoints)
            {
                if (!string.IsNullOrEmpty(xDataProvider))
                {
                    // Example: provider "Speed" with unit "rpm" gives "(rpm)" and, further down,
                    // the label "Speed (rpm)"; an empty or missing unit gives "Speed " with a
                    // trailing space.
                    xUnit = setpoint[xDataProvider]?.Unit;
                    xUnit = string.IsNullOrEmpty(xUnit) ? string.Empty : $"({xUnit})";
                }

                if (!string.IsNullOrEmpty(yDataProvider))
                {
                    yUnit = setpoint[yDataProvider]?.Unit;
                    yUnit = string.IsNullOrEmpty(yUnit) ? string.Empty : $"({yUnit})";
                }

                if (!string.IsNullOrEmpty(zDataProvider))
                {
                    zUnit = setpoint[zDataProvider]?.Unit;
                    zUnit = string.IsNullOrEmpty(zUnit) ? string.Empty : $"({zUnit})";
                }
                
                ISetpoint setpointMap = GetMapSetpoint(setpoint);
                if (setpointMap != null)
                {
                    mapSetpoints.Add(setpointMap);
                }
            }

            // With an empty list no setpoint is read, so _zUnit becomes the empty string.
            _zUnit = zUnit;

            // Labels are set before the points are added; each label goes through LaTeX conversion
            // of special characters.
            if (_plotter != null)
            {
                string xLabel = $"{xDataProvider} {xUnit}";
                _plotter.XAxisLabel = SpecialCharactersAndNames.ReplaceSpecialCharactersWithLatexCode(xLabel);
                
                string yLabel = $"{yDataProvider} {yUnit}";
                _plotter.YAxisLabel = SpecialCharactersAndNames.ReplaceSpecialCharactersWithLatexCode(yLabel);
                
                string zLabel = $"{zDataProvider} {zUnit}";
                _plotter.ZAxisLabel = SpecialCharactersAndNames.ReplaceSpecialCharactersWithLatexCode(zLabel);
                
                _plotter?.AddSetpoints(mapSetpoints);
            }
        }

        /// <summary>
        /// Points of the second collection reach the plotter only when it is a DifferentialPlot; in
        /// Standard mode they are projected and dropped.
        /// </summary>
        private void AddDiffSetpoints(List<ISetpoint> setpoints)
        {
            List<ISetpoint> mapSetpoints = new List<ISetpoint>();

            foreach (ISetpoint setpoint in setpoints)
            {
                ISetpoint setpointMap = GetMapSetpoint(setpoint);
                if (setpointMap != null)
                {
                    mapSetpoints.Add(setpointMap);
                }
            }

            if (_plotter != null && _plotter is DifferentialPlot typePlotter)
            {
                typePlotter.AddDiffSetpoints(mapSetpoints);
            }
        }

        /// <summary>
        /// New projections are built for the removed setpoints, so the plotter receives objects
        /// other than those it got on add.
        /// </summary>
        private void RemoveSetpoints(List<ISetpoint> setpoints)
        {
            List<ISetpoint> mapSetpoints = new List<ISetpoint>();

            foreach (ISetpoint setpoint in setpoints)
            {
                ISetpoint setpointMap = GetMapSetpoint(setpoint);

                if (setpointMap != null)
                {
                    mapSetpoints.Add(setpointMap);
                }
            }

            _plotter?.RemoveSetpoints(mapSetpoints);
        }

        private void RemoveDiffSetpoints(List<ISetpoint> setpoints)
        {
            List<ISetpoint> mapSetpoints = new List<ISetpoint>();

            foreach (ISetpoint setpoint in setpoints)
            {
                ISetpoint setpointMap = GetMapSetpoint(setpoint);

                if (setpointMap != null)
                {
                    mapSetpoints.Add(setpointMap);
                }
            }

            if (_plotter != null && _plotter is DifferentialPlot typePlotter)
            {
                typePlotter.RemoveDiffSetpoints(mapSetpoints);
            }
        }

        /// <summary>
        /// Empties the plotter; InitSetpointsUI calls this before adding everything again.
        /// </summary>
        private void RemoveAllSetpoints()
        {
            _plotter?.RemoveAllSetpoints();
        }

        /// <summary>
        /// Chooses what the status label shows, in priority: plotter not initialized, then missing
        /// collection identifiers, then too few points or too little spread, then invalid data.
        /// </summary>
        private void SetDescriptionUI()
        {
            UIInvokers.InvokeOnUI(this, () =>
            {
                PWAcquisitionState acquisitionState = new PWAcquisitionState();
                if (_powerWizardHardwareManager != null)
                {
                    acquisitionState = _powerWizardHardwareManager.AcquisitionState;
                }
               
                // Text and links are reset first so a previous message or link never stays behind
                // when no case below applies.
                lblDescription.Links.Clear();
                lblDescription.Text = string.Empty;
                
                bool showLabel = false;

                if (!_plotter.MatlabInitialized)
                {
                    // Example with a text "Install <link>runtime</link> now": linkStart is 8,
                    // after cutting "<link>" the end marker is at 15, so the link covers 7
                    // characters, the word "runtime".
                    string matlabRuntimeNeeded = string.Format(Resources.IDS_SETPOINT_MAP_RUNTIME_NEEDED, Environment.NewLine);

                    int linkStart = matlabRuntimeNeeded.IndexOf(linkBegin);
                    matlabRuntimeNeeded = matlabRuntimeNeeded.Replace(linkBegin, string.Empty);
                    
                    int linkEndIndex = matlabRuntimeNeeded.IndexOf(linkEnd);
                    matlabRuntimeNeeded = matlabRuntimeNeeded.Replace(linkEnd, string.Empty);

                    lblDescription.Links.Clear();
                    lblDescription.Text = matlabRuntimeNeeded;

                    // Without markers the link starts at 0 and ends at Length - 1; a 20-character
                    // text gives a link of 19 characters, and Math.Max keeps the length at zero or
                    // more if the end comes before the start.
                    if (linkStart < 0)
                    {
                        linkStart = 0;
                    }
                    if (linkEndIndex < 0)
                    {
                        linkEndIndex = lblDescription.Text.Length - 1;
                    }

                    lblDescription.Links.Add(linkStart, Math.Max(0, linkEndIndex - linkStart));
                    lblDescription.Visible = true;
                    imgEfficiencyMap.Visible = false;

                    // Setup is disabled and the info table hidden while the plot cannot be drawn,
                    // and the method returns without checking setpoints.
                    PropertiesEnabled = false;
                    tlpInfo.Visible = false;
                    return;
                }
                
                bool validSetup = ValidSetup();

                // Once the plotter is ready, the info table shows the mode and the selected
                // collection names.
                PropertiesEnabled = true;
                tlpInfo.Visible = true;
               
                lblType.Text = GetType(_setpointsMode);
                lblTypeSetpointCollections.Text = GetSetpointCollections(_setpointsMode, _setpointsIdentifier, _setpointsDiffIdentifier);

                // Differential mode needs both identifiers; Standard mode needs only the primary
                // one.
                if (string.IsNullOrEmpty(_setpointsIdentifier) ||
                    (_setpointsMode == SetpointMapMode.Differential && 
                     string.IsNullOrEmpty(_setpointsDiffIdentifier)))
                {
                    lblDescription.Links.Clear();
                    string noSetpoints = Resources.IDS_SETPOINTS_NO_SETPOINTS_AVAILABLE;
                    // The hint to enable loading appears only when no identifier exists at all
                    // (null, not empty) and the setpoint manager is disabled; every other case
                    // asks the user to select a collection.
                    if (_setpointsIdentifier == null && 
                        !SetpointManager.Instance.Enabled)
                    {
                        noSetpoints = Resources.IDS_SETPOINTS_NO_SETPOINTS_AVAILABLE;
                        noSetpoints += Environment.NewLine;
                        noSetpoints += Resources.IDS_SETPOINTS_ENABLE_LOAD;
                    }
                    else
                    {
                        noSetpoints = Resources.IDS_SETPOINTS_NO_SETPOINTS_SELECTED;
                        noSetpoints += Environment.NewLine;
                        noSetpoints += Resources.IDS_SETPOINTS_SELECT;
                    }

                    lblDescription.Text = noSetpoints;

                    lblDescription.Visible = true;
                    imgEfficiencyMap.Visible = false;

                    return;
                }

                // From here the image is shown and the label only overlays a warning when one
                // applies.
                imgEfficiencyMap.Visible = true;

                // Fewer than two plotted points wins over EarlyReturn; InvalidData is checked on
                // its own afterwards and overwrites either text.
                if (_plotter.SetpointCount < 2)
                {
                    lblDescription.Links.Clear();
                    string setpointCountNotificiation = Resources.IDS_SETPOINT_MAP_NOT_ENOUGH_POINTS;
                    lblDescription.Text = setpointCountNotificiation;
                    showLabel = true;
                }
                else if (_plotter.EarlyReturn)
                {
                    lblDescription.Links.Clear();
                    string earlyReturnNotification = Resources.IDS_SETPOINT_MAP_NOT_ENOUGH_SPREAD;
                    lblDescription.Text = earlyReturnNotification;
                    showLabel = true;
                }

                if (_plotter.InvalidData)
                {
                    lblDescription.Links.Clear();
                    string dataNotificaiton = Resources.IDS_SETPOINT_MAP_NOT_ENOUGH_POINTS_SPREAD;
                    lblDescription.Text = dataNotificaiton;
                    showLabel = true;
                }

                // The label stays hidden when none of the warnings above applied.
                lblDescription.Visible = showLabel;

            });
        }

        /// <summary>
        /// Example: in Differential mode with "A" and "B" the info shows "A - B"; in Standard mode
        /// only "A".
        /// </summary>
        private string GetSetpointCollections(SetpointMapMode setpointsMode, string setpointsIdentifier, string setpointsDiffIdentifier)
        {
            if (setpointsMode == SetpointMapMode.Differential)
            {
                return setpointsIdentifier + " - " + setpointsDiffIdentifier;
            }
            else
            {
                return setpointsIdentifier;
            }
        }

        private string GetType(SetpointMapMode setpointsMode)
        {
            if (setpointsMode == SetpointMapMode.Differential)
            {
                return Resources.IDS_SETPOINT_MAP_TYPE_DIFF;
            }
            else
            {
                return Resources.IDS_SETPOINT_MAP_TYPE_STANDARD;
            }
        }

        /// <summary>
        /// Opens the modal setup dialog; the drop-down edits this control live through the
        /// interface setters, and a snapshot taken here is copied back if the user cancels.
        /// </summary>
        private void ShowSetpointMapSetupControl()
        {
            SetpointMapDropDownSetupControl dropDownControl = new SetpointMapDropDownSetupControl(this);
            dropDownControl.SetpointsIdentifierEnabled = SetpointsIdentifierEnabled;
            dropDownControl.Restrictions = Restrictions;

            // The snapshot is a full SetpointMapControl, so each assignment below runs that
            // instance's setters and their re-plotting as well.
            IPWSetpointMapSetup savedMapSetup = new SetpointMapControl();
            savedMapSetup.SetpointsIdentifier = ((IPWSetpointMapSetup)this).SetpointsIdentifier;
            savedMapSetup.SetpointsDiffIdentifier = ((IPWSetpointMapSetup)this).SetpointsDiffIdentifier;
            savedMapSetup.SetpointsMode = ((IPWSetpointMapSetup)this).SetpointsMode;
            savedMapSetup.XDataProvider = ((IPWSetpointMapSetup)this).XDataProvider;
            savedMapSetup.YDataProvider = ((IPWSetpointMapSetup)this).YDataProvider;
            savedMapSetup.ZDataProvider = ((IPWSetpointMapSetup)this).ZDataProvider;
            savedMapSetup.FixedXMin = ((IPWSetpointMapSetup)this).FixedXMin;
            savedMapSetup.FixedYMin = ((IPWSetpointMapSetup)this).FixedYMin;
            savedMapSetup.FixedZMin = ((IPWSetpointMapSetup)this).FixedZMin;
            savedMapSetup.FixedXMax = ((IPWSetpointMapSetup)this).FixedXMax;
            savedMapSetup.FixedYMax = ((IPWSetpointMapSetup)this).FixedYMax;
            savedMapSetup.FixedZMax = ((IPWSetpointMapSetup)this).FixedZMax;
            savedMapSetup.ShowPoints = ((IPWSetpointMapSetup)this).ShowPoints;
            savedMapSetup.UseFixedXValues = ((IPWSetpointMapSetup)this).UseFixedXValues;
            savedMapSetup.UseFixedYValues = ((IPWSetpointMapSetup)this).UseFixedYValues;
            savedMapSetup.UseFixedZValues = ((IPWSetpointMapSetup)this).UseFixedZValues;
            savedMapSetup.IsoLinesType = ((IPWSetpointMapSetup)this).IsoLinesType;
            savedMapSetup.FixedIsoLines = ((IPWSetpointMapSetup)this).FixedIsoLines;
            savedMapSetup.DistanceIsoLines = ((IPWSetpointMapSetup)this).DistanceIsoLines;
            savedMapSetup.UseLineLabels = ((IPWSetpointMapSetup)this).UseLineLabels;
            savedMapSetup.LabelLines = ((IPWSetpointMapSetup)this).LabelLines;
            savedMapSetup.DecimalsInLabels = ((IPWSetpointMapSetup)this).DecimalsInLabels;
            savedMapSetup.SpaceBetweenLabels = ((IPWSetpointMapSetup)this).SpaceBetweenLabels;
            // The Colorbar getter falls back to the default colour bar, so when no custom one was
            // set the snapshot, and a later cancel, hold the default array rather than null.
            savedMapSetup.Colorbar = ((IPWSetpointMapSetup)this).Colorbar;
            savedMapSetup.GradientStops = ((IPWSetpointMapSetup)this).GradientStops;
            
            // The dialog height is at least 700 while its width follows this control's minimum
            // width.
            SetupForm setupForm = new SetupForm
            {
                Text = _setupFormCaption,
                MinimumSize = new Size(MinimumSize.Width, 700)
            };

            setupForm.ShowHelp(ContextHelpTopicType.AvailableMeasurementMethods_UserDefinedColorMap);

            BaseDropDownControl.ShowOnWindow(dropDownControl, setupForm.SetupPanel);

            // Blocks until the dialog closes; the drop-down is hidden afterwards whatever the
            // result.
            DialogResult dialogResult = setupForm.ShowDialog();

            BaseDropDownControl.HideDropDownControl(dropDownControl, true);

            // Cancel restores the snapshot later on the UI queue, which also disposes it there;
            // any other result disposes the snapshot at once.
            if (dialogResult == DialogResult.Cancel)
            {
                OnSetupCancelled(savedMapSetup);
            }
            else
            {
                (savedMapSetup as IDisposable)?.Dispose();
            }

            dropDownControl?.Dispose();
        }

        /// <summary>
        /// Fields are written directly, bypassing the setters, so no per-property notification
        /// fires while the settings are restored.
        /// </summary>
        private void OnSetupCancelled(IPWSetpointMapSetup savedMapSetup)
        {
            UIInvokers.QueueOnUI(this, () =>
            {
                _setpointsIdentifier = savedMapSetup.SetpointsIdentifier;
                _setpointsDiffIdentifier = savedMapSetup.SetpointsDiffIdentifier;
                _setpointsMode = savedMapSetup.SetpointsMode;
                _xDataProvider = savedMapSetup.XDataProvider;
                _yDataProvider = savedMapSetup.YDataProvider;
                _zDataProvider = savedMapSetup.ZDataProvider;
                _fixedXMin = savedMapSetup.FixedXMin;
                _fixedYMin = savedMapSetup.FixedYMin;
                _fixedZMin = savedMapSetup.FixedZMin;
                _fixedXMax = savedMapSetup.FixedXMax;
                _fixedYMax = savedMapSetup.FixedYMax;
                _fixedZMax = savedMapSetup.FixedZMax;
                _showPoints = savedMapSetup.ShowPoints;
                _useFixedXValues = savedMapSetup.UseFixedXValues;
                _useFixedYValues = savedMapSetup.UseFixedYValues;
                _useFixedZValues = savedMapSetup.UseFixedZValues;
                _isoLinesType = savedMapSetup.IsoLinesType;
                _fixedIsoLines = savedMapSetup.FixedIsoLines;
                _distanceIsoLines = savedMapSetup.DistanceIsoLines;
                _useLineLables = savedMapSetup.UseLineLabels;
                _labelLines = savedMapSetup.LabelLines;
                _decimalsInLabels = savedMapSetup.DecimalsInLabels;
                _spaceBetweenLabels = savedMapSetup.SpaceBetweenLabels;
                _colorBar = savedMapSetup.Colorbar;
                _gradientStops = savedMapSetup.GradientStops;

                // Collections are resolved again by identifier; a collection that no longer exists
                // becomes null.
                SetSetpoints(GetSetpointsByIdentifier(_setpointsIdentifier));
                SetDiffSetpoints(GetSetpointsByIdentifier(_setpointsDiffIdentifier));
                SyncMatlabSettings();

                SetDescriptionUI();
                InitSetpointsUI();

                // The plotter is recreated last so a restored mode gets the matching plotter type,
                // and CreatePlotter also copies the restored settings to it.
                CreatePlotter();

                (savedMapSetup as IDisposable)?.Dispose();
            });
        }

        private void OnSetupRequested(object sender, EventArgs e)
        {
            ShowSetpointMapSetupControl();
        }

        private void OnRenameRequested(object sender, EventArgs e)
        {
            Rename();
        }

        /// <summary>
        /// Changes the name only when the dialog returns OK; the dialog is closed either way.
        /// </summary>
        private void Rename()
        {
            ControlRenameInputForm renameDialog = new ControlRenameInputForm(Resources.IDS_RENAME_SETPOINTMAP_CAPTION);

            renameDialog.ControlName = UserName;
            
            if (renameDialog.ShowDialog(this) == DialogResult.OK)
            {
                UserName = renameDialog.ControlName;
                Focus();
                Invalidate();
            }

            renameDialog.Close();
        }

        /// <summary>
        /// Queued on the UI: disposes the bitmap currently in the picture box before showing the
        /// plotter's Image, then refreshes the status label, since counts and validity may have
        /// changed.
        /// </summary>
        private void MatlabMapperNewImageReadyUI(object sender, EventArgs e)
        {
            UIInvokers.QueueOnUI(this, () =>
            {
                if (imgEfficiencyMap.pictureBox1.Image != null)
                {
                    imgEfficiencyMap.pictureBox1.Image.Dispose();
                    imgEfficiencyMap.pictureBox1.Image = null;
                }

                imgEfficiencyMap.pictureBox1.Image = _plotter.Image;
                SetDescriptionUI();

            });
        }

        /// <summary>
        /// Queued on the UI so the label update does not run on the plotter's calling thread.
        /// </summary>
        private void MatlabMapperInvalidDataFoundUI(object sender, EventArgs e)
        {
            UIInvokers.QueueOnUI(this, () =>
            {
                SetDescriptionUI();
            });
            
        }

        /// <summary>
        /// Returns a new setpoint with the same Time holding the three axis values tagged X, Y and
        /// Z, or null when the setpoint is null or unchecked, a provider is missing, or a value is
        /// missing.
        /// </summary>
        private ISetpoint GetMapSetpoint(ISetpoint setpoint)
        {
            if (setpoint == null)
            {
                return null;
            }

            if (!setpoint.IsChecked)
            {
                return null;
            }

            string xDataProvider = _xDataProvider?.Name;
            string yDataProvider = _yDataProvider?.Name;
            string zDataProvider = _zDataProvider?.Name;

            if (string.IsNullOrEmpty(xDataProvider)
                || string.IsNullOrEmpty(yDataProvider)
                || string.IsNullOrEmpty(zDataProvider))
            {
                return null;
            }

            // Values are looked up by provider Name; a setpoint lacking any of the three names is
            // left out of the plot.
            ISetpointSingleValue setpointAxx = setpoint[xDataProvider];
            ISetpointSingleValue setpointAyy = setpoint[yDataProvider];
            ISetpointSingleValue setpointAzz = setpoint[zDataProvider];

            if (setpointAxx == null || setpointAyy == null || setpointAzz == null)
            {
                return null;
            }

            Setpoint setpointAxxx = new Setpoint(setpoint.Time);

            setpointAxxx.AddValue(setpointAxx, SetpointValueType.X);
            setpointAxxx.AddValue(setpointAyy, SetpointValueType.Y);
            setpointAxxx.AddValue(setpointAzz, SetpointValueType.Z);

            return setpointAxxx;
        }

        /// <summary>
        /// Builds the list of providers selectable for the axes: async ones from the source, then
        /// signal ones, then async ones from the collection manager, with MU providers appended at
        /// the end.
        /// </summary>
        private IReadOnlyList<IPWDataProvider> GetAvailableMapPowerWizardDataProviders()
        {
            IReadOnlyList<IPWDataProvider> providers = _dataProvidersSource?.AvailableAsyncDataProviders;
            providers = DataProviderHelper.AddAvailableSignalDataProviders(_dataProvidersSource, providers);
            providers = DataProviderHelper.AddAvailableAsyncPowerWizardDataProviders(SetpointsCollectionManager.Instance, providers);

            IReadOnlyList<IPWDataProvider> muProviders =
                DataProviderHelper.AddAvailableMUDataProviders(_dataProvidersSource?.AvailableSignalDataProviders,
                    providers);

            // Either list may be null: with providers null and three MU providers the result is
            // those three; with both null it is null.
            if (muProviders != null)
            {
                if (providers != null)
                {
                    return new List<IPWDataProvider>(providers.Concat(muProviders));
                }

                return muProviders;
            }

            return providers;
        }

        /// <summary>
        /// Runs on an MTA task and waits; each axis provider is matched against the current list
        /// and written back through the interface setter, so a change re-plots and notifies.
        /// </summary>
        private void UpdatePowerWizardDataProviders()
        {
            TaskExtension.StartInMtaAndWait(Task.Factory, () =>
            {
                IReadOnlyList<IPWDataProvider> providers = GetAvailableMapPowerWizardDataProviders();
                IPWSetpointMapSetup mapSetup = this;

                mapSetup.XDataProvider = DataProviderHelper.UpdatePowerWizardDataProvider(mapSetup.XDataProvider, providers);
                mapSetup.YDataProvider = DataProviderHelper.UpdatePowerWizardDataProvider(mapSetup.YDataProvider, providers);
                mapSetup.ZDataProvider = DataProviderHelper.UpdatePowerWizardDataProvider(mapSetup.ZDataProvider, providers);
            });
        }

        /// <summary>
        /// Queued on the UI: clears the plot, hooks each setpoint of both collections for IsChecked
        /// changes, then adds them; a copy of each list is iterated instead of the live collection.
        /// </summary>
        private void InitSetpointsUI()
        {
            UIInvokers.QueueOnUI(this, () =>
            {
                RemoveAllSetpoints();

                if (_setpoints != null)
                {
                    List<ISetpoint> sets = new List<ISetpoint>(_setpoints.Setpoints);
                    foreach (ISetpoint s in sets)
                    {
                        (s as INotifyPropertyChanged)?.HookPropertyChanged(Setpoint_PropertyChanged);
                    }

                    AddSetpoints(sets);
                }

                if (_setpointsDiff != null)
                {
                    List<ISetpoint> sets = new List<ISetpoint>(_setpointsDiff.Setpoints);
                    foreach (ISetpoint s in sets)
                    {
                        (s as INotifyPropertyChanged)?.HookPropertyChanged(Setpoint_PropertyChanged);
                    }

                    AddDiffSetpoints(sets);
                }
            });
        }

        #endregion private

        #endregion constructors

        #region HOOK/HANDLER/CALLBACK

        #region serialize/deserialise

        /// <summary>
        /// Constructor to support deserialization
        /// </summary>
        protected SetpointMapControl(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // Construct runs first so defaults, controls and the plotter exist before stored
            // values overwrite the fields.
            Construct();

            ((ISetpointMap) this).Deserialize(info, context);
        }

        /// <summary>
        /// Base data is written first, then this control's values under its own keys.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            ((ISetpointMap) this).Serialize(info, context);
        }
        #endregion serialize/deserialise

        #region ISetpointMap Hook/Unhook 

        /// <summary>
        /// Deliberately empty: read-only mode changes nothing in this control.
        /// </summary>
        protected override void SetReadOnly()
        {
        }

        /// <summary>
        /// Only managers that implement INotifyPropertyChanged are observed; others are kept
        /// without notifications.
        /// </summary>
        private void HookSetpointsCollectionManager(ISetpointsCollectionManager setpointsCollectionManager)
        {
            INotifyPropertyChanged notifier = setpointsCollectionManager as INotifyPropertyChanged;
            if (notifier != null)
            {
                notifier.PropertyChanged += OnSetpointsCollectionManagerPropertyChanged;
            }
        }

        private void UnhookSetpointsCollectionManager(ISetpointsCollectionManager setpointsCollectionManager)
        {
            INotifyPropertyChanged notifier = setpointsCollectionManager as INotifyPropertyChanged;
            if (notifier != null)
            {
                notifier.PropertyChanged -= OnSetpointsCollectionManagerPropertyChanged;
            }
        }

        /// <summary>
        /// Listens to the collection for adds and removes and to each setpoint already in it for
        /// IsChecked changes.
        /// </summary>
        private void HookSetpoints(ISetpoints setpoints)
        {
            INotifyCollectionChanged collection = setpoints?.Setpoints;
            
            if (collection != null)
            {
                collection.CollectionChanged += OnSetpointsChanged;

                foreach (ISetpoint s in setpoints.Setpoints)
                {
                    (s as INotifyPropertyChanged)?.HookPropertyChanged(Setpoint_PropertyChanged);
                }
            }
        }

        private void UnhookSetpoints(ISetpoints setpoints)
        {
            INotifyCollectionChanged collection = setpoints?.Setpoints;
            
            if (collection != null)
            {
                collection.CollectionChanged -= OnSetpointsChanged;

                foreach (ISetpoint s in setpoints.Setpoints)
                {
                    (s as INotifyPropertyChanged)?.UnhookPropertyChanged(Setpoint_PropertyChanged);
                }
            }
        }

        /// <summary>
        /// Only collection changes are observed here; the setpoints of the second collection are
        /// hooked by InitSetpointsUI and the change handler.
        /// </summary>
        private void HookDiffSetpoints(ISetpoints setpoints)
        {
            INotifyCollectionChanged collection = setpoints?.Setpoints;
            if (collection != null)
            {
                collection.CollectionChanged += OnDiffSetpointsChanged;
            }
        }

        private void UnhookDiffSetpoints(ISetpoints setpoints)
        {
            INotifyCollectionChanged collection = setpoints?.Setpoints;
            if (collection != null)
            {
                collection.CollectionChanged -= OnDiffSetpointsChanged;
            }
        }

        /// <summary>
        /// Observes provider list changes and the source's own disposal, after which the source is
        /// dropped.
        /// </summary>
        private void HookDataProvidersSource(IPWDataProvidersSource dataProvidersSource)
        {
            INotifyPropertyChanged notifier = dataProvidersSource as INotifyPropertyChanged;
            if (notifier != null)
            {
                notifier.PropertyChanged += OnDataProvidersSourcePropertyChanged;
            }

            IPWDisposing disposing = dataProvidersSource as IPWDisposing;
            if (disposing != null)
            {
                disposing.Disposing += OnDataProvidersSourceDisposing;
            }
        }

        private void UnhookDataProvidersSource(IPWDataProvidersSource dataProvidersSource)
        {
            INotifyPropertyChanged notifier = dataProvidersSource as INotifyPropertyChanged;
            if (notifier != null)
            {
                notifier.PropertyChanged -= OnDataProvidersSourcePropertyChanged;
            }

            IPWDisposing disposing = dataProvidersSource as IPWDisposing;
            if (disposing != null)
            {
                disposing.Disposing -= OnDataProvidersSourceDisposing;
            }
        }

        /// <summary>
        /// ContourPlot is itself INotifyPropertyChanged; the null check covers a plotter that does
        /// not exist.
        /// </summary>
        private void HookPlotter(ContourPlot plotter)
        {
            INotifyPropertyChanged notifier = plotter;
            if (notifier != null)
            {
                notifier.PropertyChanged += OnPlotterPropertyChanged;
            }
        }

        private void UnhookPlotter(ContourPlot plotter)
        {
            INotifyPropertyChanged notifier = plotter;
            if (notifier != null)
            {
                notifier.PropertyChanged -= OnPlotterPropertyChanged;
            }
        }

        /// <summary>
        /// Menu items, the description link and menu opening are wired here and unwired in
        /// OnDisposed.
        /// </summary>
        private void HookUIControls()
        {
            tsmiDeleteMe.Click += tsmiDeleteMe_Click;
            tsmiProperties.Click += tsmiProperties_Click;
            lblDescription.LinkClicked += lblDescription_LinkClicked;

            contextMenuStrip.Opening += ContextMenuStrip_Opening;
        }

        private void UnHookUIControls()
        {
            tsmiDeleteMe.Click -= tsmiDeleteMe_Click;
            tsmiProperties.Click -= tsmiProperties_Click;
            lblDescription.LinkClicked -= lblDescription_LinkClicked;

            contextMenuStrip.Opening -= ContextMenuStrip_Opening;
        }
        #endregion ISetpointMap Hook/Unhook 
        #region Event handlers
        /// <summary>
        /// Observes the DataSources collection, not the manager itself.
        /// </summary>
        private void HookDataSourceManager(IPWDataSourceManager dataSourceManager)
        {
            INotifyCollectionChanged dataSources = dataSourceManager?.DataSources;
            if (dataSources != null)
            {
                dataSources.CollectionChanged += OnDataSourceManagerCollectionChanged;
            }
        }

        private void UnhookDataSourceManager(IPWDataSourceManager dataSourceManager)
        {
            INotifyCollectionChanged dataSources = dataSourceManager?.DataSources;
            if (dataSources != null)
            {
                dataSources.CollectionChanged -= OnDataSourceManagerCollectionChanged;
            }
        }

        /// <summary>
        /// On "Setpoints" a first collection is chosen if none was selected; the reload is skipped
        /// when both identifiers still resolve to the same objects.
        /// </summary>
        private void OnSetpointsCollectionManagerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            string propertyName = e.PropertyName;
            switch (propertyName)
            {
                case "Setpoints":
                    if (_setpointsIdentifier == null)
                    {
                        SetIntialSetpoints();
                    }

                    ISetpoints setpoints = GetSetpointsByIdentifier(_setpointsIdentifier);
                    ISetpoints setpointsDiff = GetSetpointsByIdentifier(_setpointsDiffIdentifier);

                    // Reference comparison: a collection replaced by a new object with the same
                    // identifier still triggers a reload.
                    if (ReferenceEquals(setpoints, _setpoints) && 
                        ReferenceEquals(setpointsDiff, _setpointsDiff))
                    {
                        break;
                    }

                    SetAndInitSetpoints(setpoints, setpointsDiff);

                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Only checked setpoints are added or removed here. Unchecked ones would be
        /// filtered out by GetMapSetpoint anyway. Every added setpoint is hooked.
        /// </summary>
        private void OnSetpointsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            NotifyCollectionChangedAction action = e.Action;
            switch (action)
            {
                // Every new item is hooked, checked or not, so checking it later rebuilds the plot
                // through Setpoint_PropertyChanged.
                case NotifyCollectionChangedAction.Add:
                    if (e?.NewItems != null)
                    {
                        List<ISetpoint> addedSetpoints = new List<ISetpoint>();
                        foreach (object obj in e.NewItems)
                        {
                            ISetpoint setpoint = obj as ISetpoint;
                            (setpoint as INotifyPropertyChanged)?.HookPropertyChanged(Setpoint_PropertyChanged);
                            if (setpoint != null && setpoint.IsChecked)
                            {
                                addedSetpoints.Add(setpoint);
                            }
                        }

                        if (addedSetpoints.Count > 0)
                        {
                            AddSetpoints(addedSetpoints);
                        }
                    }

                    break;
                // Replace is handled as a remove of the old items followed by an add of the new
                // ones.
                case NotifyCollectionChangedAction.Replace:
                    if (e?.OldItems != null)
                    {
                        List<ISetpoint> removedSetpoints = new List<ISetpoint>();
                        foreach (object obj in e.OldItems)
                        {
                            ISetpoint setpoint = obj as ISetpoint;
                            if (setpoint != null && setpoint.IsChecked)
                            {
                                removedSetpoints.Add(setpoint);
                                (setpoint as INotifyPropertyChanged)?.UnhookPropertyChanged(Setpoint_PropertyChanged);
                            }
                        }

                        if (removedSetpoints.Count > 0)
                        {
                            RemoveSetpoints(removedSetpoints);
                        }
                    }

                    if (e?.NewItems != null)
                    {
                        List<ISetpoint> addedSetpoints = new List<ISetpoint>();
                        foreach (object obj in e.NewItems)
                        {
                            ISetpoint setpoint = obj as ISetpoint;
                            (setpoint as INotifyPropertyChanged)?.HookPropertyChanged(Setpoint_PropertyChanged);
                            if (setpoint != null && setpoint.IsChecked)
                            {
                            addedSetpoints.Add(setpoint);
                            }
                            }

                        if (addedSetpoints.Count > 0)
                        {
                            AddSetpoints(addedSetpoints);
                        }
                    }

                    break;
                case NotifyCollectionChangedAction.Remove:
                    if (e?.OldItems != null)
                    {
                        List<ISetpoint> removedSetpoints = new List<ISetpoint>();
                        foreach (object obj in e.OldItems)
                        {
                            ISetpoint setpoint = obj as ISetpoint;
                            if (setpoint != null && setpoint.IsChecked)
                            {
                                removedSetpoints.Add(setpoint);
                                (setpoint as INotifyPropertyChanged)?.UnhookPropertyChanged(Setpoint_PropertyChanged);
                            }
                        }

                        if (removedSetpoints.Count > 0)
                        {
                            RemoveSetpoints(removedSetpoints);
                        }
                    }

                    break;
                // Move and Reset carry no usable item lists here, so the plot is rebuilt from
                // scratch and the axis providers are refreshed.
                case NotifyCollectionChangedAction.Move:
                case NotifyCollectionChangedAction.Reset:
                    {
                        InitSetpointsUI();

                        UpdatePowerWizardDataProviders();

                        break;
                    }
            }

            // The status label is refreshed after any change, since the point count decides its
            // warning.
            SetDescriptionUI();
        }
        /// <summary>
        /// Same handling as OnSetpointsChanged, but for the second collection, routed to the diff
        /// add and remove methods.
        /// </summary>
        private void OnDiffSetpointsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            NotifyCollectionChangedAction action = e.Action;
            switch (action)
            {
                case NotifyCollectionChangedAction.Add:
                    if (e?.NewItems != null)
                    {
                        List<ISetpoint> addedSetpoints = new List<ISetpoint>();
                        foreach (object obj in e.NewItems)
                        {
                            ISetpoint setpoint = obj as ISetpoint;
                            (setpoint as INotifyPropertyChanged)?.HookPropertyChanged(Setpoint_PropertyChanged);
                            if (setpoint != null && setpoint.IsChecked)
                            {
                                addedSetpoints.Add(setpoint);
                            }
                        }

                        if (addedSetpoints.Count > 0)
                        {
                            AddDiffSetpoints(addedSetpoints);
                        }
                    }

                    break;
                case NotifyCollectionChangedAction.Replace:
                    if (e?.OldItems != null)
                    {
                        List<ISetpoint> removedSetpoints = new List<ISetpoint>();
                        foreach (object obj in e.OldItems)
                        {
                            ISetpoint setpoint = obj as ISetpoint;
                            if (setpoint != null && setpoint.IsChecked)
                            {
                                removedSetpoints.Add(setpoint);
                                (setpoint as INotifyPropertyChanged)?.UnhookPropertyChanged(Setpoint_PropertyChanged);
                            }
                           }

                        if (removedSetpoints.Count > 0)
                        {
                            RemoveDiffSetpoints(removedSetpoints);
                        }
                    }
                    
                    if (e?.NewItems != null)
                    {
                        List<ISetpoint> addedSetpoints = new List<ISetpoint>();
                        foreach (object obj in e.NewItems)
                        {
                            ISetpoint setpoint = obj as ISetpoint;
                            (setpoint as INotifyPropertyChanged)?.HookPropertyChanged(Setpoint_PropertyChanged);
                            if (setpoint != null && setpoint.IsChecked)
                            {
                                addedSetpoints.Add(setpoint);
                            }
                        }

                        if (addedSetpoints.Count > 0)
                        {
                            AddDiffSetpoints(addedSetpoints);
                        }
                    }

                    break;
                case NotifyCollectionChangedAction.Remove:
                    if (e?.OldItems != null)
                    {
                        List<ISetpoint> removedSetpoints = new List<ISetpoint>();
                        foreach (object obj in e.OldItems)
                        {
                            ISetpoint setpoint = obj as ISetpoint;

                            if (setpoint != null && setpoint.IsChecked)
                            {
                                removedSetpoints.Add(setpoint);
                                (setpoint as INotifyPropertyChanged)?.UnhookPropertyChanged(Setpoint_PropertyChanged);
                            }
                        }

                        if (removedSetpoints.Count > 0)
                        {
                            RemoveDiffSetpoints(removedSetpoints);
                        }
                    }

                    break;
                case NotifyCollectionChangedAction.Move:
                case NotifyCollectionChangedAction.Reset:
                {
                    InitSetpointsUI();

                        UpdatePowerWizardDataProviders();

                    break;
                }
            }
            
            SetDescriptionUI();
        }

        /// <summary>
        /// Only a change of AvailableAsyncDataProviders matters, and it is ignored while
        /// UpdatePerformanceManager reports an action other than None.
        /// </summary>
        private void OnDataProvidersSourcePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            string propertyName = e.PropertyName;
            switch (propertyName)
            {
                case "AvailableAsyncDataProviders":
                {
                    if (UpdatePerformanceManager.CurrentAction != UpdatePerformanceManager.Action.None)
                        {
                            break;
                    }
                    
                    UpdatePowerWizardDataProviders();

                        break;
                    }
            }
        }

        /// <summary>
        /// Dropping the source also unhooks its events and unregisters the rename callback.
        /// </summary>
        private void OnDataProvidersSourceDisposing(object sender, EventArgs e)
        {
            SetDataProvidersSource(null);
        }
        
        /// <summary>
        /// Image swaps in the new bitmap, InvalidData refreshes the label, and DefaultColorbar is
        /// re-raised as Colorbar because the getter may return the default.
        /// </summary>
        private void OnPlotterPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            string propertyName = e.PropertyName;
            switch (propertyName)
            {
                case "Image":
                    MatlabMapperNewImageReadyUI(sender, e);
                    break;
                case "InvalidData":
                    MatlabMapperInvalidDataFoundUI(this, e);
                    break;
                case "DefaultColorbar":
                    NotifyPropertyChanged("Colorbar");
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Raises the delete request to the subscribers of DeleteRequested.
        /// </summary>
        private void tsmiDeleteMe_Click(object sender, EventArgs e)
        {
            FireDeleteRequested();
        }

        /// <summary>
        /// Handler for eDriveSetupSheet.PropertyChanged event.
        /// </summary>
        /// <param name="sender">The object that is sending this event.</param>
        /// <param name="e">Additional information pertaining to this event.</param>
        private void OneDriveSetupSheet_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            string propertyName = e.PropertyName;
            switch (propertyName)
            {
                case "PowerWizardSetup":
                    IPWSetup powerWizardSetup = _eDriveSetupSheet?.PowerWizardSetup as IPWSetup;
                    IPWDiagram diagram = powerWizardSetup?.Diagram;
                    IPWDataProvidersSource dataProvidersSource = diagram as IPWDataProvidersSource;
                    SetupControl(dataProvidersSource);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Reads the state from the sender, so only a sender that is a hardware manager is
        /// forwarded.
        /// </summary>
        private void OnPowerWizardHardwareManagerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            string propertyName = e.PropertyName;
            switch (propertyName)
            {
                case "AcquisitionState":
                    {
                        IPWHardwareManager hardwareManager = sender as IPWHardwareManager;
                        if (hardwareManager != null)
                        {
                            SetAcquisitionStateUI(hardwareManager.AcquisitionState);
                        }

                        break;
                    }
            }
        }

        private void tsmiProperties_Click(object sender, EventArgs e)
        {
            ShowSetpointMapSetupControl();
        }

        private void tsmiRename_Click(object sender, EventArgs e)
        {
            Rename();
        }

        /// <summary>
        /// Starts the fixed address through Process.Start; the clickable range was placed by
        /// SetDescriptionUI.
        /// </summary>
        private void lblDescription_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start("https://downloads.example/data/Support/PerceptionSetpointMapMatlab2024b.exe?sv=2023-01-03&st=2025-05-20T10%3A05%3A27Z&se=2045-12-31T22%3A59%3A00Z&sr=b&sp=r&sig=SAS_SIGNATURE_PLACEHOLDER");
        }
        
        /// <summary>
        /// A setup is valid only when all three axis providers are set.
        /// </summary>
        private bool ValidSetup()
        {
            if (_xDataProvider == null)
            {
                return false;
            }

            if (_yDataProvider == null)
            {
                return false;
            }

            if (_zDataProvider == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Availability and restrictions are recomputed each time the menu is about to open.
        /// </summary>
        private void ContextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            UpdateContextMenu();
        }

        /// <summary>
        /// Ignored while UpdatePerformanceManager reports an action other than None; otherwise the
        /// axis providers are matched against the new lists.
        /// </summary>
        private void OnDataSourceManagerCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (UpdatePerformanceManager.CurrentAction != UpdatePerformanceManager.Action.None)
            {
                return;
            }

            UpdatePowerWizardDataProviders();
        }

        #endregion Event handlers

        #endregion HOOK/HANDLER/CALLBACK

        #region ISheetComponent implementation

        #region event

        /// <summary>
        /// The context menu is attached to pnlMain only while someone listens for deletes: the
        /// first subscriber attaches it, removing the last detaches it.
        /// </summary>
        public override event EventHandler DeleteRequested
        {
            add
            {
                _deleteRequested += value;
                if (_deleteRequested?.GetInvocationList()?.Length == 1)
                {
                    pnlMain.ContextMenuStrip = contextMenuStrip;
                }
            }

            remove
            {
                _deleteRequested -= value;
                if (_deleteRequested?.GetInvocationList()?.Length == 0)
                {
                    pnlMain.ContextMenuStrip = null;
                }
            }
        }

        #endregion event

        #region protected

        /// <summary>
        /// Refreshes the delete menu text and the dialog caption, both of which embed the name.
        /// </summary>
        protected override void SetUserNameInternal(string newName)
        {
            SetContextDeleteMeText();
            SetChannelsDialogText();
        }

        #endregion protected

        #region public

        /// <summary>
        /// Returns null once disposed; otherwise clones each available menu item, adds a fresh
        /// separator for each separator, and skips any other item type.
        /// </summary>
        public override ToolStripItem[] GetDynamicMenu()
        {
            if (IsDisposed || Disposing)
            {
                return null;
            }

            UpdateContextMenu();
            
            // Set up restrictions ID's
            SetRestrictionIDs();
            
            List<ToolStripItem> items = new List<ToolStripItem>();
            for (int index = 0; index < contextMenuStrip.Items.Count; index++)
            {
                ClonableToolStripMenuItem selector = contextMenuStrip.Items[index] as ClonableToolStripMenuItem;
                
                if (selector == null)
                {
                    if (contextMenuStrip.Items[index] is ToolStripSeparator)
                    {
                        items.Add(new ToolStripSeparator());
                    }
                    continue;
                }

                if (!selector.Available)
                {
                    continue;
                }

                ToolStripItem toolStripItem = selector.Clone();
                items.Add(toolStripItem);
            }
            
            return items.ToArray();
        }

        /// <summary>
        /// Delete is enabled only when closing is allowed and the component is read-write;
        /// restrictions may then hide items regardless.
        /// </summary>
        private void UpdateContextMenu()
        {
            SetRestrictionIDs();

            tsmiDeleteMe.Enabled = CloseEnabled && IsReadWrite();
            tsmiProperties.Enabled = PropertiesEnabled;

            SetContextMenuRestrictions();
        }

        /// <summary>
        /// Tags hold each item's offset, which is added to the component's base restriction ID.
        /// </summary>
        private void SetRestrictionIDs()
        {
            tsmiDeleteMe.Tag = SetpointMapRestrictionsID.Delete;
            tsmiProperties.Tag = SetpointMapRestrictionsID.Properties;
        }

        public override void UpdateDynamicMenuStatus()
        {
            UpdateContextMenu();
        }
        #endregion public

        #endregion ISheetComponent implementation

        #region ISetpointMap Interface

        #region ISetpointMap Interface Methods and Properties

        /// <summary>
        /// Explicit interface entry that forwards to the private sheet overload.
        /// </summary>
        void ISetpointMap.SetupControl(IeDriveSetupSheet eDriveSetupSheet)
        {
            SetupControl(eDriveSetupSheet);
        }

        /// <summary>
        /// Saves this control and its properties to an existing SerializationInfo object.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        void ISetpointMap.Serialize(SerializationInfo info, StreamingContext context)
        {
            // Stores collections as identifiers and providers as IDs, plus the setup sheet object
            // itself, rather than the live collection and provider objects.
            info.AddValue(serUserName, UserName);

            info.AddValue(serSetpointsIdentifier, _setpointsIdentifier);
            info.AddValue(serSetpointsDiffIdentifier, _setpointsDiffIdentifier);
            info.AddValue(serSetpointsMode, _setpointsMode);

            // The rename ID stays empty unless the provider implements IPWRenameIdProvider; both
            // IDs are read back together in Deserialize.
            string xProviderIndentifier = _xDataProvider?.ID;
            string xProviderIndentifierRename = "";
            IPWRenameIdProvider renameXDataProvider = _xDataProvider as IPWRenameIdProvider;
            if (renameXDataProvider != null)
            {
                xProviderIndentifierRename = renameXDataProvider.ID;
            }

            string yProviderIndentifier = _yDataProvider?.ID;
            string yProviderIndentifierRename = "";
            IPWRenameIdProvider renameYDataProvider = _yDataProvider as IPWRenameIdProvider;
            if (renameYDataProvider != null)
            {
                yProviderIndentifierRename = renameYDataProvider.ID;
            }

            string zProviderIndentifier = _zDataProvider?.ID;
            string zProviderIndentifierRename = "";
            IPWRenameIdProvider renameZDataProvider = _zDataProvider as IPWRenameIdProvider;
            if (renameZDataProvider != null)
            {
                zProviderIndentifierRename = renameZDataProvider.ID;
            }
            
            info.AddValue(serXDataProviderID, xProviderIndentifier);
            info.AddValue(serYDataProviderID, yProviderIndentifier);
            info.AddValue(serZDataProviderID, zProviderIndentifier);

            info.AddValue(serXDataProviderRenameID, xProviderIndentifierRename);
            info.AddValue(serYDataProviderRenameID, yProviderIndentifierRename);
            info.AddValue(serZDataProviderRenameID, zProviderIndentifierRename);
            
            info.AddValue(serFixedXMin, _fixedXMin);
            info.AddValue(serFixedXMax, _fixedXMax);
            info.AddValue(serFixedYMin, _fixedYMin);
            info.AddValue(serFixedYMax, _fixedYMax);
            info.AddValue(serFixedZMin, _fixedZMin);
            info.AddValue(serFixedZMax, _fixedZMax);
            info.AddValue(serUseFixedXValues, _useFixedXValues);
            info.AddValue(serUseFixedYValues, _useFixedYValues);
            info.AddValue(serUseFixedZValues, _useFixedZValues);
            info.AddValue(serShowPoints, _showPoints);
            info.AddValue(serIsoLinesType, _isoLinesType);
            info.AddValue(serFixedIsoLines, _fixedIsoLines);
            info.AddValue(serDistanceIsoLines, _distanceIsoLines);
            info.AddValue(serUseLabelLines, _useLineLables);
            info.AddValue(serLabelLines, _labelLines);
            info.AddValue(serDecimalsInLabels, _decimalsInLabels);
            info.AddValue(serSpaceBetweenLabels, _spaceBetweenLabels);
            info.AddValue(serColormapWpf, _gradientStops);
            info.AddValue(serColormapMatlab, _colorBar);


            // The setup sheet goes in as an object, so it is serialized as part of this object
            // graph.
            info.AddValue(sereDriveSetupSheet, _eDriveSetupSheet);
        }

        /// <summary>
        /// Loads this control and its properties from an existing SerializationInfo object.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        void ISetpointMap.Deserialize(SerializationInfo info, StreamingContext context)
        {
            // Each read passes the current field as the second argument, so a field keeps its
            // default when that key is not present.
            string userName = info.GetValue(serUserName, m_strUserName);
            UserName = userName;

            // Stored as identifiers, so local restrictions will work.
            _setpointsIdentifier = info.GetValue(serSetpointsIdentifier, _setpointsIdentifier);
            _setpointsDiffIdentifier = info.GetValue(serSetpointsDiffIdentifier, _setpointsDiffIdentifier);
            _setpointsMode = info.GetValue(serSetpointsMode, _setpointsMode);

            string xProviderIndentifier = info.GetValue(serXDataProviderID, string.Empty);
            string xProviderIndentifierRename = info.GetValue(serXDataProviderRenameID, string.Empty);
            // The provider is found from both IDs, so an axis can survive its provider being
            // renamed.
            _xDataProvider =
                DataProviderHelper.GetDataProviderByOrgAndRenameId(xProviderIndentifier, xProviderIndentifierRename);

            string yProviderIndentifier = info.GetValue(serYDataProviderID, string.Empty);
            string yProviderIndentifierRename = info.GetValue(serYDataProviderRenameID, string.Empty);
            _yDataProvider =
                DataProviderHelper.GetDataProviderByOrgAndRenameId(yProviderIndentifier, yProviderIndentifierRename);

            string zProviderIndentifier = info.GetValue(serZDataProviderID, string.Empty);
            string zProviderIndentifierRename = info.GetValue(serZDataProviderRenameID, string.Empty);
            _zDataProvider =
                DataProviderHelper.GetDataProviderByOrgAndRenameId(zProviderIndentifier, zProviderIndentifierRename);

            _fixedXMin = info.GetValue(serFixedXMin, _fixedXMin);
            _fixedXMax = info.GetValue(serFixedXMax, _fixedXMax);
            _fixedYMin = info.GetValue(serFixedYMin, _fixedYMin);
            _fixedYMax = info.GetValue(serFixedYMax, _fixedYMax);
            _fixedZMin = info.GetValue(serFixedZMin, _fixedZMin);
            _fixedZMax = info.GetValue(serFixedZMax, _fixedZMax);

            _useFixedXValues = info.GetValue(serUseFixedXValues, _useFixedXValues);
            _useFixedYValues = info.GetValue(serUseFixedYValues, _useFixedYValues);
            _useFixedZValues = info.GetValue(serUseFixedZValues, _useFixedZValues);

            _isoLinesType = info.GetValue(serIsoLinesType, _isoLinesType);
            _fixedIsoLines = info.GetValue(serFixedIsoLines, _fixedIsoLines);
            _distanceIsoLines = info.GetValue(serDistanceIsoLines, _distanceIsoLines);
            _useLineLables = info.GetValue(serUseLabelLines, _useLineLables);
            _labelLines = info.GetValue(serLabelLines, _labelLines);
            _decimalsInLabels = info.GetValue(serDecimalsInLabels, _decimalsInLabels);
            _spaceBetweenLabels= info.GetValue(serSpaceBetweenLabels, _spaceBetweenLabels);

            _gradientStops = info.GetValue(serColormapWpf, _gradientStops);
            _colorBar = info.GetValue(serColormapMatlab, _colorBar);

            _showPoints = info.GetValue(serShowPoints, _showPoints);

            // Collections are resolved and loaded before the plotter is recreated, and
            // CreatePlotter copies the restored settings to it.
            ISetpoints setpoints = GetSetpointsByIdentifier(_setpointsIdentifier);
            ISetpoints setpointsDiff = GetSetpointsByIdentifier(_setpointsDiffIdentifier);
            SetAndInitSetpoints(setpoints, setpointsDiff);

            CreatePlotter();

            IeDriveSetupSheet geDriveSetupSheet = info.GetValue(sereDriveSetupSheet, _eDriveSetupSheet);

            // With no sheet stored, a stored diagram's setup is disposed.
            if (geDriveSetupSheet == null)
            {
                IPWDataProvidersSource dataProvidersSource = info.GetValue(serDataProvidersSource, _dataProvidersSource);
                if (dataProvidersSource is IPWDiagram diagram && diagram.PowerWizardSetup != null)
                {
                    diagram.PowerWizardSetup.Dispose();
                }
            }
            
            // With no stored sheet this runs with null, which clears the hardware manager and
            // provider source; OnDeserialization sets them up later.
            SetupControl(geDriveSetupSheet);
        }

        /// <summary>
        /// Implementation of IDeserializationCallback.  Called by .NET at the conclusion of deserializing this
        /// object.  We use this method to post-process the deserialized object and convert its values to
        /// real, usage objects.
        /// </summary>
        /// <param name="sender"></param>
        void IDeserializationCallback.OnDeserialization(object sender)
        {
            // If no sheet came from the stream, the first sheet of that type in the program is
            // used, or none.
            if (_eDriveSetupSheet == null)
            {
                _eDriveSetupSheet = GeteDriveSetupSheet();
            }

            SetupControl(_eDriveSetupSheet);
        }
        #endregion ISetpointMap Interface Methods and Properties
        #endregion ISetpointMap Interface 

        #region private methods

        /// <summary>
        /// Returns the first setup sheet of the program, or null when there is none.
        /// </summary>
        private IeDriveSetupSheet GeteDriveSetupSheet()
        {
            ReadOnlyCollection<IeDriveSetupSheet> sheets =
                                ProgramProvider.Program.SheetManager.GetAllOfType<IeDriveSetupSheet>();

            return sheets.Count > 0 ? sheets[0] : null;
        }

        /// <summary>
        /// Base ID comes from the restrictions callback, or 0 when there is no program, manager or
        /// callback, or the callback returns a negative value.
        /// </summary>
        private void SetContextMenuRestrictions()
        {
            IProgram program = ProgramProvider.Program;
            bool bDefinerMode = false;

            IRestrictionsManager localRestrictionsManager = null;
            IRestrictionsID_Callback restrictionsID_Callback = RestrictionsID_Callback;

            if (program != null)
            {
                bDefinerMode = program.DefinerMode;
                localRestrictionsManager = program.RestrictionsManager;
            }

            bool bContainsRestrictions = false;
            int nBaseID = -1;

            if (localRestrictionsManager != null && restrictionsID_Callback != null)
            {
                bContainsRestrictions = localRestrictionsManager.ContainsRestrictions;
                nBaseID = restrictionsID_Callback.GetRestrictionsID(this);
            }

            // Set base ID to 0 if "none" was found.
            if (nBaseID < 0)
            {
                nBaseID = 0;
            }

            // Recursivly set menu restrictions
            SetRecursiveMenuRestrictions(contextMenuStrip.Items, bDefinerMode, localRestrictionsManager,
                                        bContainsRestrictions, nBaseID);

            // Remove unwanted ToolStripSeparators
            RemoveUnwantedToolStripSeparators(contextMenuStrip.Items);
        }

        /// <summary>
        /// A separator is kept only when the group directly before it and the group directly after
        /// it each hold at least one available item; submenus are processed first.
        /// </summary>
        private void RemoveUnwantedToolStripSeparators(ToolStripItemCollection toolStripItemCollection)
        {
            // Sanity check
            if (toolStripItemCollection == null)
                return;

            // Determine if Separators are needed, and hide them if not needed.
            bool wasPreviousItemAvailable = false;
            bool isLastItemAvailable = false;
            ToolStripSeparator lastSeparator = null;

            // Example: [A shown, sep1, B hidden, sep2, C shown]: at sep2, sep1 gets true and
            // false, so hidden; at the end, sep2 gets false and true, so hidden; A and C end up
            // with no separator.
            for (int i = 0; i < toolStripItemCollection.Count; i++)
            {
                ToolStripItem toolStripItem = toolStripItemCollection[i];

                // Modify all children
                ToolStripMenuItem toolStripMenuItem = toolStripItem as ToolStripMenuItem;
                if (toolStripMenuItem != null)
                {
                    RemoveUnwantedToolStripSeparators(toolStripMenuItem.DropDownItems);
                }

                ToolStripSeparator toolStripSeparator = toolStripItem as ToolStripSeparator;
                if (toolStripSeparator != null)
                {
                    if (lastSeparator != null)
                    {
                        lastSeparator.Available = (isLastItemAvailable && wasPreviousItemAvailable);
                    }

                    lastSeparator = toolStripSeparator;
                    wasPreviousItemAvailable = isLastItemAvailable;
                    isLastItemAvailable = false;
                }
                else
                {
                    isLastItemAvailable |= toolStripItem.Available;
                }
            }

            // Hide last separator if needed.
            if (lastSeparator != null)
            {
                lastSeparator.Available = (isLastItemAvailable && wasPreviousItemAvailable);
            }
        }

        /// <summary>
        /// Recursievley Sets each item in the tree to enabled or not, and visible or not
        /// </summary>
        /// <param name="toolStripItemCollection">Collection to set restricions for</param>
        /// <param name="bDefinerMode">This value determines if the system is in "architect modus"</param>
        /// <param name="localRestrictionsManager">The current RestrictionsManager</param>
        /// <param name="bContainsRestrictions">Determines if the RestrictionsManager contains any restrictions</param>
        /// <param name="nBaseID">This value will be added with ToolStripItems restrictionID to create the unique ID</param>
        private void SetRecursiveMenuRestrictions(ToolStripItemCollection toolStripItemCollection,
            bool bDefinerMode, IRestrictionsManager localRestrictionsManager, bool bContainsRestrictions, int nBaseID)
        {
            // Sanity check
            if (toolStripItemCollection == null)
                return;

            // Only items with a Tag are restricted; in definer mode restricted items stay visible
            // but get a light grey background.
            foreach (ToolStripItem toolStripItem in toolStripItemCollection)
            {
                // Modify all children
                ToolStripMenuItem toolStripMenuItem = toolStripItem as ToolStripMenuItem;
                if (toolStripMenuItem != null)
                {
                    SetRecursiveMenuRestrictions(toolStripMenuItem.DropDownItems, bDefinerMode,
                                                                localRestrictionsManager, bContainsRestrictions, nBaseID);
                }

                // Look for restrictions so they can be applied
                if (toolStripItem.Tag != null)
                {
                    bool bContainsToolStripItemRestrictions =
                        localRestrictionsManager.GetRestriction(nBaseID + (int)toolStripItem.Tag) ==
                                                                                        RestrictionsType.Enabled;

                    // Is the item available or not
                    bool bAvailable = bContainsToolStripItemRestrictions || bDefinerMode;
                    toolStripItem.Available = bAvailable;

                    // Is the item blocked status
                    toolStripItem.BackColor = bContainsToolStripItemRestrictions ?
                        System.Drawing.Color.Transparent :
                        System.Drawing.Color.LightGray;
                }
            }
        }

        /// <summary>
        /// Doubling "&amp;" keeps it from being read as a menu mnemonic: "A&amp;B" is shown as
        /// "A&amp;B", not "AB" with B underlined.
        /// </summary>
        private void SetChannelsDialogText()
        {
            string userName = UserName?.Replace("&", "&&");
            _setupFormCaption = string.Format(Resources.IDS_SETUP_PROPERTIES_CAPTION, userName);
        }

        private void SetContextDeleteMeText()
        {
            string userName = UserName?.Replace("&", "&&");
            tsmiDeleteMe.Text = string.Format(Resources.IDS_CONTEXTMENU_DELETE, userName);
        }
        #endregion private methods

        #region public methods

        /// <summary>
        /// Callback that supplies the base restriction ID in SetContextMenuRestrictions; hidden
        /// from the property grid.
        /// </summary>
        [Browsable(false)]
        public IRestrictionsID_Callback RestrictionsID_Callback { get; set; }

        public static string GetDefaultUserName()
        {
            return Resources.IDS_DEFAULT_SETPOINTMAP_NAME;
        }

        #endregion public methods

        #region IAsyncEfficiencyMap Implementation
        #region IAsyncEfficiencyMap Public Properties
        /// <summary>
        /// Setting a different provider refreshes the label, rebuilds the plotted points with the
        /// new key and raises the change; the same reference is ignored.
        /// </summary>
        IPWDataProvider IPWSetpointMapSetup.XDataProvider
        {
            get { return _xDataProvider; }
            set
            {
                if (_xDataProvider == value) return;
                _xDataProvider = value;

                SetDescriptionUI();
                InitSetpointsUI();

                NotifyPropertyChanged("XDataProvider");
            }
        }

        IPWDataProvider IPWSetpointMapSetup.YDataProvider
        {
            get { return _yDataProvider; }
            set
            {
                if (_yDataProvider == value) return;
                _yDataProvider = value;

                SetDescriptionUI();
                InitSetpointsUI();

                NotifyPropertyChanged("YDataProvider");
            }
        }

        IPWDataProvider IPWSetpointMapSetup.ZDataProvider
        {
            get { return _zDataProvider; }
            set
            {
                if (_zDataProvider == value) return;
                _zDataProvider = value;

                SetDescriptionUI();
                InitSetpointsUI();

                NotifyPropertyChanged("ZDataProvider");
            }
        }

        /// <summary>
        /// Each numeric and flag setter below follows one pattern: ignore an equal value, write
        /// field and plotter, refresh label and points, notify; the plotter must exist.
        /// </summary>
        double IPWSetpointMapSetup.FixedXMin
        {
            get { return _fixedXMin; }
            set
            {
                // Doubles are compared exactly, so 0.1 + 0.2 counts as different from 0.3 and
                // triggers a full update.
                if (value == _fixedXMin)
                {
                    return;
                }

                _fixedXMin = value;
                _plotter.FixedXMin = value;

                SetDescriptionUI();
                InitSetpointsUI();

                NotifyPropertyChanged("FixedXMin");
            }
        }

        double IPWSetpointMapSetup.FixedXMax
        {
            get { return _fixedXMax; }
            set
            {
                if (value == _fixedXMax)
                {
                    return;
                }

                _fixedXMax = value;
                _plotter.FixedXMax = value;

                SetDescriptionUI();
                InitSetpointsUI();

                NotifyPropertyChanged("FixedXMax");
            }
        }

        double IPWSetpointMapSetup.FixedYMin
        {
            get { return _fixedYMin;}
            set
            {
                if (value == _fixedYMin)
                {
                    return;
                }

                _fixedYMin = value;
                _plotter.FixedYMin = value;

                SetDescriptionUI();
                InitSetpointsUI();

                NotifyPropertyChanged("FixedYMin");
            }
        }

        double IPWSetpointMapSetup.FixedYMax
        {
            get { return _fixedYMax; }
            set
            {
                if (value == _fixedYMax)
                {
                    return;
                }

                _fixedYMax = value;
                _plotter.FixedYMax = value;

                SetDescriptionUI();
                InitSetpointsUI();

                NotifyPropertyChanged("FixedYMax");
            }
        }

        double IPWSetpointMapSetup.FixedZMin
        {
            get { return _fixedZMin; }
            set
            {
                if (value == _fixedZMin)
                {
                    return;
                }

                _fixedZMin = value;
                _plotter.FixedZMin = value;

                SetDescriptionUI();
                InitSetpointsUI();

                NotifyPropertyChanged("FixedZMin");
            }
        }

        double IPWSetpointMapSetup.FixedZMax
        {
            get { return _fixedZMax; }
            set
            {
                if (value == _fixedZMax)
                {
                    return;
                }

                _fixedZMax = value;
                _plotter.FixedZMax = value;

                SetDescriptionUI();
                InitSetpointsUI();

                NotifyPropertyChanged("FixedZMax");
            }
        }

        /// <summary>
        /// Plotter-only settings still rebuild the points, so the plotter receives the full point
        /// set again after each change.
        /// </summary>
        bool IPWSetpointMapSetup.ShowPoints
        {
            get { return _showPoints; }
            set
            {
                if (value == _showPoints)
                {
                    return;
                }

                _showPoints = value;
                _plotter.ShowPoints = value;

                SetDescriptionUI();
                InitSetpointsUI();

                NotifyPropertyChanged("ShowPoints");
            }
        }

        Boolean IPWSetpointMapSetup.UseFixedXValues
        {
            get { return _useFixedXValues; }
            set
            {
                if (value == _useFixedXValues)
                {
                    return;
                }

                _useFixedXValues = value;
                _plotter.UseFixedXValues = value;

                SetDescriptionUI();
                InitSetpointsUI();

                NotifyPropertyChanged("UseFixedXValues");
            }
        }

        Boolean IPWSetpointMapSetup.UseFixedYValues
        {
            get { return _useFixedYValues; }
            set
            {
                if (value == _useFixedYValues)
                {
                    return;
                }

                _useFixedYValues = value;
                _plotter.UseFixedYValues = value;

                SetDescriptionUI();
                InitSetpointsUI();

                NotifyPropertyChanged("UseFixedYValues");
            }
        }

        Boolean IPWSetpointMapSetup.UseFixedZValues
        {
            get { return _useFixedZValues; }
            set
            {
                if (value == _useFixedZValues)
                {
                    return;
                }

                _useFixedZValues = value;
                _plotter.UseFixedZValues = value;

                SetDescriptionUI();
                InitSetpointsUI();

                NotifyPropertyChanged("UseFixedZValues");
            }
        }

        int IPWSetpointMapSetup.IsoLinesType
        {
            get { return _isoLinesType; }
            set
            {
                if (value == _isoLinesType)
                {
                    return;
                }

                _isoLinesType = value;
                _plotter.IsoLinesType = value;

                SetDescriptionUI();
                InitSetpointsUI();

                NotifyPropertyChanged("IsoLinesType");
            }
        }

        int IPWSetpointMapSetup.FixedIsoLines
        {
            get { return _fixedIsoLines; }
            set
            {
                if (value == _fixedIsoLines)
                {
                    return;
                }

                _fixedIsoLines = value;
                _plotter.FixedIsoLines = value;

                SetDescriptionUI();
                InitSetpointsUI();

                NotifyPropertyChanged("FixedIsoLines");
            }
        }

        double IPWSetpointMapSetup.DistanceIsoLines
        {
            get { return _distanceIsoLines; }
            set
            {
                if (value == _distanceIsoLines)
                {
                    return;
                }

                _distanceIsoLines = value;
                _plotter.DistanceIsoLines = value;

                SetDescriptionUI();
                InitSetpointsUI();

                NotifyPropertyChanged("DistanceIsoLines");
            }
        }

        bool IPWSetpointMapSetup.UseLineLabels
        {
            get { return _useLineLables; }
            set
            {
                if (value == _useLineLables)
                {
                    return;
                }

                _useLineLables = value;
                _plotter.UseLineLabels = value;

                SetDescriptionUI();
                InitSetpointsUI();

                NotifyPropertyChanged("UseLineLabels");
            }
        }

        int IPWSetpointMapSetup.LabelLines
        {
            get { return _labelLines; }
            set
            {
                if (value == _labelLines)
                {
                    return;
                }

                _labelLines = value;
                _plotter.LabelLines = value;

                SetDescriptionUI();
                InitSetpointsUI();

                NotifyPropertyChanged("LabelLines");
            }
        }
        
        int IPWSetpointMapSetup.DecimalsInLabels
        {
            get { return _decimalsInLabels; }
            set
            {
                if (value == _decimalsInLabels)
                {
                    return;
                }

                _decimalsInLabels = value;
                _plotter.DecimalsInLabels = value;

                SetDescriptionUI();
                InitSetpointsUI();

                NotifyPropertyChanged("DecimalsInLabels");
            }
        }

        int IPWSetpointMapSetup.SpaceBetweenLabels
        {
            get { return _spaceBetweenLabels; }
            set
            {
                if (value == _spaceBetweenLabels)
                {
                    return;
                }

                _spaceBetweenLabels = value;
                _plotter.SpaceBetweenLabels = value;

                SetDescriptionUI();
                InitSetpointsUI();

                NotifyPropertyChanged("SpaceBetweenLabels");
            }
        }

        /// <summary>
        /// The getter falls back to the plotter's default when no custom colour bar is set, so
        /// callers always see a usable array.
        /// </summary>
        double[,] IPWSetpointMapSetup.Colorbar
        {
            get
            {
                if (_colorBar == null || _colorBar.Length == 0)
                {
                    return _plotter.DefaultColorbar;
                }
                else
                {
                    return _colorBar;
                }
            }

            set
            {
                // Compared by reference: changing the contents of the current array in place is
                // not detected.
                if (value == _colorBar)
                {
                    return;
                }

                _colorBar = value;
                _plotter.Colorbar = value;

                SetDescriptionUI();
                InitSetpointsUI();

                NotifyPropertyChanged("Colorbar");
            }
        }

        /// <summary>
        /// Gradient stops are only stored: no plotter update, re-plot or notification.
        /// </summary>
        List<Tuple<int, Color>> IPWSetpointMapSetup.GradientStops
        {
            get { return _gradientStops; }
            set
            {
                if (_gradientStops == value)
                {
                    return;
                }

                _gradientStops = value;
            }
        }

        /// <summary>
        /// Normally written by AddSetpoints; this setter only stores the value.
        /// </summary>
        string IPWSetpointMapSetup.ZUnit
        {
            get { return _zUnit; }
            set
            {
                if (_zUnit == value)
                {
                    return;
                }

                _zUnit = value;
            }
        }

        IPWDataProvidersSetup IPWSetpointMapSetup.DataProvidersSetup => (IPWDataProvidersSetup)this;
        
        /// <summary>
        /// Resolving an unknown identifier gives a null collection; the identifier is kept as given
        /// so a later "Setpoints" change can find it.
        /// </summary>
        string IPWSetpointMapSetup.SetpointsIdentifier
        {
            get { return _setpointsIdentifier; }
            set
            {
                if (String.Equals(_setpointsIdentifier, value))
                {
                    return;
                }

                _setpointsIdentifier = value;

                SetAndInitSetpoints(GetSetpointsByIdentifier(_setpointsIdentifier), _setpointsDiff);

                NotifyPropertyChanged("SetpointsIdentifier");
            }
        }

        /// <summary>
        /// Keeps the primary collection as it is and reloads with the newly resolved second
        /// collection.
        /// </summary>
        string IPWSetpointMapSetup.SetpointsDiffIdentifier
        {
            get { return _setpointsDiffIdentifier; }
            set
            {
                if (String.Equals(_setpointsDiffIdentifier, value))
                {
                    return;
                }

                _setpointsDiffIdentifier = value;

                SetAndInitSetpoints(_setpoints, GetSetpointsByIdentifier(_setpointsDiffIdentifier));

                NotifyPropertyChanged("SetpointsDiffIdentifier");
            }
        }

        /// <summary>
        /// The plotter is replaced first so the reload sends the second collection to a
        /// DifferentialPlot when needed.
        /// </summary>
        SetpointMapMode IPWSetpointMapSetup.SetpointsMode
        {
            get { return _setpointsMode; }
            set
            {
                if (_setpointsMode == value)
                {
                    return;
                }

                _setpointsMode = value;
                CreatePlotter();
                
                SetAndInitSetpoints(_setpoints, GetSetpointsByIdentifier(_setpointsDiffIdentifier));
                
                NotifyPropertyChanged("SetpointsMode");
            }
        }
        #endregion IAsyncEfficiencyMap Public Properties

        /// <summary>
        /// Disposes and unhooks the old plotter, creates one for the current mode, then sizes,
        /// syncs and hooks it; callers must re-add points afterwards.
        /// </summary>
        private void CreatePlotter()
        {
            UnhookPlotter(_plotter);
            _plotter?.Dispose();
            if (_setpointsMode == SetpointMapMode.Standard)
            {
                _plotter = new ContourPlot();
            }
            else if (_setpointsMode == SetpointMapMode.Differential)
            {
                _plotter = new DifferentialPlot();
            }
            _plotter?.SetImageSize((ushort) Width, (ushort) Height);
            SyncMatlabSettings();
            HookPlotter(_plotter);
        }
        
        /// <summary>
        /// Centers the description label in pnlMain with width capped at 396 and height scaled
        /// inversely to width; panels of 20 pixels or less are skipped, which keeps the width
        /// positive for the division.
        /// </summary>
        private void SetpointMapControl_Resize(object sender, EventArgs e)
        {
            if (pnlMain.Width <= 20 ||
                pnlMain.Height <= 20)
            {
                return;
            }

            const int standardWidth = 396;
            const int standardHeight = 160;

            // Example: a 300 by 200 panel gives width 280, height min(180, 63360 / 280 = 226) =
            // 180, left 10, top 10; a 600 by 400 panel gives 396 by 160 at left 102, top 120.
            lblDescription.Width = Math.Min(pnlMain.Width - 20, standardWidth);
            lblDescription.Height = Math.Min(pnlMain.Height - 20, (standardHeight * standardWidth / lblDescription.Width));

            lblDescription.Left = (pnlMain.Width - lblDescription.Width) / 2;
            lblDescription.Top = (pnlMain.Height - lblDescription.Height) / 2;



        }
        #endregion IAsyncEfficiencyMap Implementation

        #region Implementation
        #region private methods

        /// <summary>
        /// Walks from the sheet to its setup, taking the hardware manager and the diagram as
        /// data-provider source; a null sheet clears all of these.
        /// </summary>
        private void SetupControl(IeDriveSetupSheet eDriveSetupSheet)
        {
            SeteDriveSetupSheet(eDriveSetupSheet);
            IPWSetup powerWizardSetup = eDriveSetupSheet?.PowerWizardSetup as IPWSetup;
            
            IPWHardwareManager powerWizardHardwareManager = powerWizardSetup?.PowerWizardHardwareManager;
            SetPowerWizardHardwareManager(powerWizardHardwareManager);

            IPWDiagram diagram = powerWizardSetup?.Diagram;
            IPWDataProvidersSource dataProvidersSource = diagram as IPWDataProvidersSource;
            
            SetupControl(dataProvidersSource);
        }

        /// <summary>
        /// Source first, then providers matched against its lists, then the setpoints rebuilt with
        /// the new hardware state.
        /// </summary>
        private void SetupControl(IPWDataProvidersSource dataProvidersSource)
        {
            SetDataProvidersSource(dataProvidersSource);

            UpdatePowerWizardDataProviders();
            SetupUI(_dataProvidersSource, _powerWizardHardwareManager);
        }

        /// <summary>
        /// Same unhook, store, hook pattern as the other Set methods.
        /// </summary>
        private void SeteDriveSetupSheet(IeDriveSetupSheet eDriveSetupSheet)
        {
            UnhookeDriveSetupSheet(_eDriveSetupSheet);
            _eDriveSetupSheet = eDriveSetupSheet;
            HookeDriveSetupSheet(_eDriveSetupSheet);
        }

        private void HookeDriveSetupSheet(IeDriveSetupSheet eDriveSetupSheet)
        {
            INotifyPropertyChanged notifier = eDriveSetupSheet as INotifyPropertyChanged;
            if (notifier != null)
            {
                notifier.PropertyChanged += OneDriveSetupSheet_PropertyChanged;
            }
        }

        private void UnhookeDriveSetupSheet(IeDriveSetupSheet eDriveSetupSheet)
        {
            INotifyPropertyChanged notifier = eDriveSetupSheet as INotifyPropertyChanged;
            if (notifier != null)
            {
                notifier.PropertyChanged -= OneDriveSetupSheet_PropertyChanged;
            }
        }

        private void SetPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            UnhookPowerWizardHardwareManager(_powerWizardHardwareManager);
            _powerWizardHardwareManager = powerWizardHardwareManager;
            HookPowerWizardHardwareManager(_powerWizardHardwareManager);
        }

        private void HookPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            INotifyPropertyChanged notifier = powerWizardHardwareManager as INotifyPropertyChanged;
            if (notifier != null)
            {
                notifier.PropertyChanged += OnPowerWizardHardwareManagerPropertyChanged;
            }
        }

        private void UnhookPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            INotifyPropertyChanged notifier = powerWizardHardwareManager as INotifyPropertyChanged;
            if (notifier != null)
            {
                notifier.PropertyChanged -= OnPowerWizardHardwareManagerPropertyChanged;
            }
        }

        private void SetAcquisitionStateUI(PWAcquisitionState value)
        {
            UIInvokers.InvokeOnUI(this, () =>
            {

            });
        }

        /// <summary>
        /// Identifiers are overwritten only for non-null collections, so a missing collection keeps
        /// its last identifier for later lookup.
        /// </summary>
        internal void SetAndInitSetpoints(ISetpoints setpoints, ISetpoints setpointsDiff)
        {
            SetSetpoints(setpoints);
            if (setpoints != null)
            {
                _setpointsIdentifier = setpoints.Identifier;
            }

            SetDiffSetpoints(setpointsDiff);
            if (setpointsDiff != null)
            {
                _setpointsDiffIdentifier = setpointsDiff.Identifier;
            }

            // Plot rebuild, label refresh and provider matching follow so the new collections show
            // at once.
            InitSetpointsUI();
            SetDescriptionUI();
            UpdatePowerWizardDataProviders();
        }
        /// <summary>
        /// Linear search with case-sensitive ordinal comparison, returning the first match; returns
        /// null when the manager or list is missing or empty, or no identifier matches.
        /// </summary>
        private ISetpoints GetSetpointsByIdentifier(string setpointsIdentifier)
        {
            IReadOnlyList<ISetpoints> sets = _setpointsCollectionManager?.Setpoints;
            if (sets != null && sets.Count > 0)
            {
                foreach (var set in sets)
                {
                    if (String.Equals(set.Identifier, setpointsIdentifier))
                    {
                        return set;
                    }
                }
            }

            return null;
        }

        #endregion private methods

        /// <summary>
        /// Records the grab point in label coordinates; only the left button starts a drag.
        /// </summary>
        private void lblDescription_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
            {
                return;
            }

            _capturingMoves = true;
            _xStartLocation = e.Location.X;
            _yStartLocation = e.Location.Y;
        }

        private void lblDescription_MouseMove(object sender, MouseEventArgs e)
        {
            if (!_capturingMoves)
            {
                return;
            }

            // Offsets are relative to the grab point; after the label moves, that screen point is
            // again at the grab position, so a grab at (10,5) moved to (14,5) shifts the label 4
            // pixels right.
            int xOffset = e.X - _xStartLocation;
            int yOffset = e.Y - _yStartLocation;

            lblDescription.Location = new Point(lblDescription.Location.X + xOffset, lblDescription.Location.Y + yOffset);
        }

        /// <summary>
        /// Ends the drag; the label keeps its new position until the next resize recenters it.
        /// </summary>
        private void lblDescription_MouseUp(object sender, MouseEventArgs e)
        {
            if (_capturingMoves)
            {
                _capturingMoves = false;
            }
        }

        /// <summary>
        /// Opening the properties shows the same modal setup dialog as the context menu.
        /// </summary>
        public override void OpenProperties()
        {
            ShowSetpointMapSetupControl();
        }

        /// <summary>
        /// Clears keyboard focus inside the WPF header's focus scope, then focuses this control so
        /// keys go to it.
        /// </summary>
        private void OnImageMouseClick(object sender, MouseEventArgs e)
        {
            System.Windows.Input.FocusManager.SetFocusedElement(
                System.Windows.Input.FocusManager.GetFocusScope(elementHost1.Child),
                null);
            Focus();
        }

        /// <summary>
        /// Forwards a provider group rename to each axis provider so their identifiers follow the
        /// new group name.
        /// </summary>
        void IPWDataProvidersRename.UpdateDataProvidersIdentifiers(string previousGroupName, string groupName)
        {
            DataProviderHelper.UpdatePowerWizardDataProviderGroup(_xDataProvider, previousGroupName, groupName);
            DataProviderHelper.UpdatePowerWizardDataProviderGroup(_yDataProvider, previousGroupName, groupName);
            DataProviderHelper.UpdatePowerWizardDataProviderGroup(_zDataProvider, previousGroupName, groupName);
        }

        /// <summary>
        /// Shows or hides the panel holding the type and collection info table.
        /// </summary>
        internal bool InfoVisible
        {
            get { return pnlInfo.Visible; }
            set { pnlInfo.Visible = value; }
        }
        #endregion Implementation
    }
}
