/*
 * Adapts a setpoint map setup object to a WPF dialog. The axis, data-source, contour, label and
 * setpoint properties read from or write to the wrapped IPWSetpointMapSetup, converting doubles to
 * and from text and pairing auto/fixed and radio-button flags, while the Enabled flags derive from
 * IsReadWrite. The view model listens to the setup's PropertyChanged events and re-raises
 * notifications for the UI properties that depend on each setup value, so edits made on the setup
 * reach the bindings. Two name tables supplied from outside, data sources through
 * SetDataSourceList and setpoints through SetSetpointsList, are the lookups the provider and
 * identifier setters resolve names through, so they need to be supplied before those setters are
 * used. The setpoint and diff combo lists are rebuilt in place by UpdateList so that each omits
 * the identifier chosen in the other, and setting GradientStops samples the stops into a 256-row
 * RGB colour bar stored on the setup.
 */
using Perception.Controls.Engine.Controls.PointMapChart;
using Perception.Core.Conversion;
using Perception.Core.Property;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Properties;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows;

namespace Perception.Sheets.PowerWizard.Controls.DropDownForms.SetpointMapSetup {
    public class SetpointmapSetupViewModel : PropertyChanged {
        /// <summary>
        /// Display labels for the three accepted label spacings; the number in each label matches
        /// its SpaceMap key.
        /// </summary>
        private const string SPACE_TIGHT = "Tight 72-pt";
        private const string SPACE_NORMAL = "Normal 96-pt";
        private const string SPACE_WIDE = "Wide 144-pt";

        /// <summary>
        /// The wrapped setup; it stays null after the parameterless constructor until MapSetup is
        /// assigned, which is why many getters test it first.
        /// </summary>
        private IPWSetpointMapSetup _mapSetup;
        /// <summary>
        /// Display name to provider lookup filled by SetDataSourceList; the X, Y and Z provider
        /// setters resolve names through it, and SetpointModeStandard probes it.
        /// </summary>
        private SortedList<string, IPWDataProvider> _sortedDataSourceList;
        private ObservableCollection<string> _dataSources;
        private string _xSourceTooltip;
        private string _ySourceTooltip;
        private string _zSourceTooltip;
        private string _xMinTooltip;
        private string _xMaxTooltip;
        private string _yMinTooltip;
        private string _yMaxTooltip;
        private string _zMinTooltip;
        private string _zMaxTooltip;
        /// <summary>
        /// Setpoint name to stored identifier lookup filled by SetSetpointsList; the identifier
        /// setters store the pair's value on the setup, while UpdateList compares the keys.
        /// </summary>
        private SortedList<string, string> _sortedSetpointsList;
        /// <summary>
        /// _setpoints and _setpointsDiff are separate collections edited in place by UpdateList, so
        /// bound combo boxes see item inserts and removals rather than a replaced list.
        /// </summary>
        private ObservableCollection<string> _setpoints;
        private ObservableCollection<string> _setpointsDiff;
        /// <summary>
        /// Starts true, so the dialog is editable until IsReadWrite is set to false.
        /// </summary>
        private bool _isReadWrite = true;
        private bool _setpointsIdentifierEnabled = true;

        /// <summary>
        /// Accepted label spacings; LabelSpace ignores any value that is not one of these keys,
        /// e.g. 100 is dropped while 96 is stored.
        /// </summary>
        public static Dictionary<int, string> SpaceMap = new Dictionary<int, string>() {
            { 72, SPACE_TIGHT },
            { 96, SPACE_NORMAL},
            { 144, SPACE_WIDE}
        };

        #region Constructor
        /// <summary>
        /// Leaves _mapSetup null until MapSetup is assigned; the getters that test for null return
        /// their defaults meanwhile.
        /// </summary>
        public SetpointmapSetupViewModel() {

        }
        /// <summary>
        /// Subscribes at once so setup changes raise notifications for the dependent properties;
        /// DisposeInternal removes the handler again.
        /// </summary>
        public SetpointmapSetupViewModel(IPWSetpointMapSetup mapSetup) {
            _mapSetup = mapSetup;
            HookPropertyChanged(_mapSetup, OnMapSetupPropertyChanged);
        }

        /// <summary>
        /// Unhooks only on explicit disposal, so the setup stops calling into this view model once
        /// it is disposed.
        /// </summary>
        protected override void DisposeInternal(bool disposing) {
            if (disposing) {
                UnhookPropertyChanged(_mapSetup, OnMapSetupPropertyChanged);
            }

            base.DisposeInternal(disposing);
        }

        /// <summary>
        /// A property of the Map Setup changed
        /// </summary>
        private void OnMapSetupPropertyChanged(object sender, PropertyChangedEventArgs e) {
            // Translates a setup property name into the view model properties derived from it;
            // names not listed here raise nothing. nameof(_mapSetup.X) yields just "X", which
            // matches the name the setup reports.
            switch (e.PropertyName) {
                // A mode change flips DataPointsEnabled, ShowDataPoints, the diff controls and the
                // radio pair, and it changes what SetpointsDiffIdentifier returns, so both combo
                // lists are rebuilt as well.
                case nameof(_mapSetup.SetpointsMode):
                    NotifyPropertyChanged(nameof(DataPointsEnabled));
                    NotifyPropertyChanged(nameof(ShowDataPoints));
                    NotifyPropertyChanged(nameof(SetpointsDiffVisibility));
                    NotifyPropertyChanged(nameof(SetpointsDiffEnabled));
                    NotifyPropertyChanged(nameof(SetpointModeDiffTooltip));
                    NotifyPropertyChanged(nameof(SetpointModeStandard));
                    NotifyPropertyChanged(nameof(SetpointModeDiff));
                    NotifyPropertyChanged(nameof(SetpointsDiffIdentifierUI));
                    UpdateSetpointsList();
                    UpdateDiffsList();
                    break;
                // The auto/fixed setters write only to the setup and notify nothing, so their
                // radio buttons and the min/max enabled flags refresh through this case.
                case nameof(_mapSetup.UseFixedXValues):
                    NotifyPropertyChanged(nameof(IsAutoXValues));
                    NotifyPropertyChanged(nameof(IsFixedXValues));
                    NotifyPropertyChanged(nameof(XMinEnabled));
                    NotifyPropertyChanged(nameof(XMaxEnabled));
                    break;
                case nameof(_mapSetup.UseFixedYValues):
                    NotifyPropertyChanged(nameof(IsAutoYValues));
                    NotifyPropertyChanged(nameof(IsFixedYValues));
                    NotifyPropertyChanged(nameof(YMinEnabled));
                    NotifyPropertyChanged(nameof(YMaxEnabled));
                    break;
                case nameof(_mapSetup.UseFixedZValues):
                    NotifyPropertyChanged(nameof(IsAutoZValues));
                    NotifyPropertyChanged(nameof(IsFixedZValues));
                    NotifyPropertyChanged(nameof(ZMinEnabled));
                    NotifyPropertyChanged(nameof(ZMaxEnabled));
                    break;
                // Either identifier change alters which name each combo list must omit, so both
                // lists are rebuilt.
                case nameof(_mapSetup.SetpointsDiffIdentifier):
                    NotifyPropertyChanged(nameof(SetpointsDiffIdentifierUI));
                    NotifyPropertyChanged(nameof(SetpointsDiffIdentifier));
                    UpdateSetpointsList();
                    UpdateDiffsList();
                    break;
                case nameof(_mapSetup.SetpointsIdentifier):
                    NotifyPropertyChanged(nameof(SetpointsDiffIdentifierUI));
                    NotifyPropertyChanged(nameof(SetpointsDiffIdentifier));
                    UpdateSetpointsList();
                    UpdateDiffsList();
                    break;
                case nameof(_mapSetup.Colorbar):
                    NotifyPropertyChanged(nameof(Colorbar));
                    break;
            }
        }
        #endregion //Constructor

        #region MapSetup Property
        /// <summary>
        /// The setup used to configure the map
        /// </summary>
        public IPWSetpointMapSetup MapSetup {
            get { return _mapSetup; }
            set {
                // Assigning the same setup again does nothing, which avoids hooking the handler
                // twice.
                if (_mapSetup == value) {
                    return;
                }

                // Unhook before hooking so that the old setup no longer raises events here; all
                // dependent properties are re-notified and the setpoint lists refreshed.
                UnhookPropertyChanged(_mapSetup, OnMapSetupPropertyChanged);
                _mapSetup = value;
                HookPropertyChanged(_mapSetup, OnMapSetupPropertyChanged);

                UpdateSetpointsList();
                UpdateDiffsList();
                NotifyPropertyChanged(nameof(MapSetup));
                // An empty property name tells WPF bindings that every property may have changed,
                // so all values are re-read from the new setup.
                NotifyPropertyChanged(string.Empty);
            }
        }
        #endregion //MapSetup Property

        #region Axis Properties
        /// <summary>
        /// Shows the setup's fixed X minimum as text, or empty text without a setup.
        /// </summary>
        public string FixedXMin {
            get { 
                if(_mapSetup != null) {
                    return _mapSetup.FixedXMin.ConvertDoubleToString();
                }
                return string.Empty;
            }
            set {
                // Comparing with the formatted current value skips the write when the text
                // round-trips unchanged.
                if(FixedXMin == value) {
                    return;
                }
                // Text that converts to NaN is not stored; the notification below is still raised,
                // so a bound field re-reads and shows the value the setup kept.
                double dValue = value.ConvertStringToDouble();
                if(_mapSetup != null && !Double.IsNaN(dValue)) {
                    _mapSetup.FixedXMin = dValue;
                }
                NotifyPropertyChanged(nameof(FixedXMin));
            }
        }

        /// <summary>
        /// Same parse-and-store pattern as FixedXMin, for the Y minimum.
        /// </summary>
        public string FixedYMin {
            get {
                if(_mapSetup != null) {
                    return _mapSetup.FixedYMin.ConvertDoubleToString();
                }
                return string.Empty;
            }

            set {
                if(FixedYMin == value) {
                    return;
                }
                double dValue = value.ConvertStringToDouble();
                if(_mapSetup != null && !Double.IsNaN(dValue)) {
                    _mapSetup.FixedYMin = dValue;
                }
                NotifyPropertyChanged(nameof(FixedYMin));
            }
        }

        /// <summary>
        /// Same parse-and-store pattern as FixedXMin, for the Z minimum.
        /// </summary>
        public string FixedZMin {
            get {
                if(_mapSetup != null) {
                    return _mapSetup.FixedZMin.ConvertDoubleToString();
                }
                return string.Empty;
            }

            set {
                if(FixedZMin == value) {
                    return;
                }
                double dValue = value.ConvertStringToDouble();
                if(_mapSetup != null && !Double.IsNaN(dValue)) {
                    _mapSetup.FixedZMin = dValue;
                }
                NotifyPropertyChanged(nameof(FixedZMin));
            }
        }

        /// <summary>
        /// Same parse-and-store pattern as FixedXMin; the setter does not compare the maximum with
        /// the minimum.
        /// </summary>
        public string FixedXMax {
            get {
                if(_mapSetup != null) {
                    return _mapSetup.FixedXMax.ConvertDoubleToString();
                }
                return string.Empty;
            }

            set {
                if(FixedXMax == value) {
                    return;
                }
                double dValue = value.ConvertStringToDouble();
                if(_mapSetup != null && !Double.IsNaN(dValue)) {
                    _mapSetup.FixedXMax = dValue;
                }
                NotifyPropertyChanged(nameof(FixedXMax));
            }
        }

        public string FixedYMax {
            get {
                if(_mapSetup != null) {
                    return _mapSetup.FixedYMax.ConvertDoubleToString();
                }
                return string.Empty;
            }

            set {
                if(FixedYMax == value) {
                    return;
                }
                double dValue = value.ConvertStringToDouble();
                if(_mapSetup != null && !Double.IsNaN(dValue)) {
                    _mapSetup.FixedYMax = dValue;
                }
                NotifyPropertyChanged(nameof(FixedYMax));
            }
        }

        public string FixedZMax {
            get {
                if(_mapSetup != null) {
                    return _mapSetup.FixedZMax.ConvertDoubleToString();
                }
                return string.Empty;
            }

            set {
                if(FixedZMax == value) {
                    return;
                }
                double dValue = value.ConvertStringToDouble();
                if(_mapSetup != null && !Double.IsNaN(dValue)) {
                    _mapSetup.FixedZMax = dValue;
                }
                NotifyPropertyChanged(nameof(FixedZMax));
            }
        }

        /// <summary>
        /// Without a setup IsAutoXValues reads false, so IsFixedXValues reads true.
        /// </summary>
        public bool IsAutoXValues {
            get {
                if(_mapSetup == null) {
                    return false;
                }

                return !_mapSetup.UseFixedXValues;
            }

            set {
                if(_mapSetup == null) {
                    return;
                }
                // No notification is raised here; both radio buttons and the min/max flags refresh
                // through OnMapSetupPropertyChanged when the setup reports UseFixedXValues.
                _mapSetup.UseFixedXValues = !value;
            }
        }

        /// <summary>
        /// The fixed radio button is the negation of the auto one, so setting either writes the
        /// same setup flag.
        /// </summary>
        public bool IsFixedXValues {
            get { return !IsAutoXValues; }
            set { IsAutoXValues = !value; }
        }

        /// <summary>
        /// Same pattern as IsAutoXValues, over UseFixedYValues.
        /// </summary>
        public bool IsAutoYValues {
            get {
                if(_mapSetup == null) {
                    return false;
                }

                return !_mapSetup.UseFixedYValues;
            }

            set {
                if(_mapSetup == null) {
                    return;
                }
                _mapSetup.UseFixedYValues = !value;
            }
        }

        public bool IsFixedYValues {
            get { return !IsAutoYValues; }
            set { IsAutoYValues = !value; }
        }

        /// <summary>
        /// Same pattern as IsAutoXValues, over UseFixedZValues.
        /// </summary>
        public bool IsAutoZValues {
            get {
                if(_mapSetup == null) {
                    return false;
                }

                return !_mapSetup.UseFixedZValues;
            }

            set {
                if(_mapSetup == null) {
                    return;
                }
                _mapSetup.UseFixedZValues = !value;
            }
        }

        public bool IsFixedZValues {
            get { return !IsAutoZValues; }
            set { IsAutoZValues = !value; }
        }
        #endregion //Axis Properties

        #region Data Source Properties
        /// <summary>
        /// Sets the source to show on the chart
        /// </summary>
        public void SetDataSourceList(SortedList<string, IPWDataProvider> dataSources) {
            // The keys become the combo list, and the whole sorted list is kept so that a chosen
            // name can be resolved to its provider.
            var sources = dataSources.Keys;
            if (sources == null) {
                return;
            }

            _sortedDataSourceList = dataSources;
            // A new collection replaces the old one; the DataSources setter notifies only when the
            // reference differs.
            DataSources = new ObservableCollection<string>(sources);
        }

        /// <summary>
        /// List of data source names
        /// </summary>
        public ObservableCollection<string> DataSources {
            get { return _dataSources; }
            set {
                if(_dataSources == value) {
                    return;
                }
                _dataSources = value;
                NotifyPropertyChanged(nameof(DataSources));
            }
        }

        /// <summary>
        /// The source used to generate X values
        /// </summary>
        public string XDataProvider {
            // Shows the provider's name; null when there is no setup or no provider assigned.
            get { return _mapSetup?.XDataProvider?.Name; }
            set {
                if(XDataProvider == value) { 
                    return;
                }

                // Only names present in the list from SetDataSourceList are stored, so that method
                // needs to have run first; an unknown name leaves the provider as it was but still
                // notifies, so the combo box shows the current name again.
                if(_mapSetup != null && value != null && _sortedDataSourceList.ContainsKey(value)) {
                    _mapSetup.XDataProvider = _sortedDataSourceList[value];
                }
                NotifyPropertyChanged(nameof(XDataProvider));
            }
        }

        /// <summary>
        /// The source used to generate Y values
        /// </summary>
        public string YDataProvider {
            get { return _mapSetup?.YDataProvider?.Name; }
            set {
                if(YDataProvider == value) { 
                    return;
                }

                // Same lookup rule as XDataProvider.
                if(_mapSetup != null && value != null && _sortedDataSourceList.ContainsKey(value)) {
                    _mapSetup.YDataProvider = _sortedDataSourceList[value];
                }
                NotifyPropertyChanged(nameof(YDataProvider));
            }
        }

        /// <summary>
        /// The source Used to generate Z values
        /// </summary>
        public string ZDataProvider {
            get { return _mapSetup?.ZDataProvider?.Name; }
            set {
                if(ZDataProvider == value) { 
                    return;
                }

                // Same lookup rule as XDataProvider.
                if(_mapSetup != null && value != null && _sortedDataSourceList.ContainsKey(value)) {
                    _mapSetup.ZDataProvider = _sortedDataSourceList[value];
                }
                NotifyPropertyChanged(nameof(ZDataProvider));
            }
        }

        /// <summary>
        /// The tooltip for the X Source
        /// </summary>
        public string XSourceTooltip {
            // Plain stored text, set from outside; assigning an equal string raises nothing.
            get { return _xSourceTooltip; }
            set {
                if (_xSourceTooltip == value) {
                    return;
                }
                _xSourceTooltip = value;
                NotifyPropertyChanged(nameof(XSourceTooltip));
            }
        }

        /// <summary>
        /// The tooltip for the Y Source
        /// </summary>
        public string YSourceTooltip {
            get { return _ySourceTooltip; }
            set {
                if (_ySourceTooltip == value) {
                    return;
                }
                _ySourceTooltip = value;
                NotifyPropertyChanged(nameof(YSourceTooltip));
            }
        }

        /// <summary>
        /// The tooltip for the Z Source
        /// </summary>
        public string ZSourceTooltip {
            get { return _zSourceTooltip; }
            set {
                if (_zSourceTooltip == value) {
                    return;
                }
                _zSourceTooltip = value;
                NotifyPropertyChanged(nameof(ZSourceTooltip));
            }
        }

        /// <summary>
        /// The Tooltip for the X Min
        /// </summary>
        public string XMinTooltip {
            get { return _xMinTooltip; }
            set {
                if (_xMinTooltip == value) {
                    return;
                }
                _xMinTooltip = value;
                NotifyPropertyChanged(nameof(XMinTooltip));
            }
        }

        /// <summary>
        /// The Tooltip for the X Max
        /// </summary>
        public string XMaxTooltip {
            get { return _xMaxTooltip; }
            set {
                if (_xMaxTooltip == value) {
                    return;
                }
                _xMaxTooltip = value;
                NotifyPropertyChanged(nameof(XMaxTooltip));
            }
        }

        /// <summary>
        /// The Tooltip for the Y Min
        /// </summary>
        public string YMinTooltip {
            get { return _yMinTooltip; }
            set {
                if (_yMinTooltip == value) {
                    return;
                }
                _yMinTooltip = value;
                NotifyPropertyChanged(nameof(YMinTooltip));
            }
        }

        /// <summary>
        /// The Tooltip for the Y Max
        /// </summary>
        public string YMaxTooltip {
            get { return _yMaxTooltip; }
            set {
                if (_yMaxTooltip == value) {
                    return;
                }
                _yMaxTooltip = value;
                NotifyPropertyChanged(nameof(YMaxTooltip));
            }
        }

        /// <summary>
        /// The Tooltip for the Z Min
        /// </summary>
        public string ZMinTooltip {
            get { return _zMinTooltip; }
            set {
                if (_zMinTooltip == value) {
                    return;
                }
                _zMinTooltip = value;
                NotifyPropertyChanged(nameof(ZMinTooltip));
            }
        }

        /// <summary>
        /// The Tooltip for the Z Max
        /// </summary>
        public string ZMaxTooltip {
            get { return _zMaxTooltip; }
            set {
                if (_zMaxTooltip == value) {
                    return;
                }
                _zMaxTooltip = value;
                NotifyPropertyChanged(nameof(ZMaxTooltip));
            }
        }
        #endregion //Data Source Properties

        #region Enabled Properties
        //Sections Enabled
        public bool SetpointsEnabled {
            // Each section flag mirrors IsReadWrite; SetReadOnly re-raises them when it changes.
            get {
                return IsReadWrite;
            }
        }

        public bool XSourceEnabled {
            get {
                return IsReadWrite;
            }
        }

        public bool YSourceEnabled {
            get {
                return IsReadWrite;
            }
        }

        public bool ZSourceEnabled {
            get {
                return IsReadWrite;
            }
        }

        public bool XFixedEnabled {
            get {
                return IsReadWrite;
            }
        }

        public bool XAutoEnabled {
            get {
                return IsReadWrite;
            }
        }

        public bool YFixedEnabled {
            get {
                return IsReadWrite;
            }
        }

        public bool YAutoEnabled {
            get {
                return IsReadWrite;
            }
        }

        public bool ZFixedEnabled {
            get {
                return IsReadWrite;
            }
        }

        public bool ZAutoEnabled {
            get {
                return IsReadWrite;
            }
        }

        /// <summary>
        /// Min and max boxes need both a fixed range and write access, e.g. a fixed X range with
        /// IsReadWrite false gives false.
        /// </summary>
        public bool XMinEnabled {
            get {
                return IsFixedXValues && IsReadWrite;
            }
        }

        public bool YMinEnabled {
            get {
                return IsFixedYValues && IsReadWrite;
            }
        }

        public bool ZMinEnabled {
            get {
                return IsFixedZValues && IsReadWrite;
            }
        }

        public bool XMaxEnabled {
            get {
                return IsFixedXValues && IsReadWrite;
            }
        }

        public bool YMaxEnabled {
            get {
                return IsFixedYValues && IsReadWrite;
            }
        }

        public bool ZMaxEnabled {
            get {
                return IsFixedZValues && IsReadWrite;
            }
        }

        public bool LineAutoEnabled {
            get {
                return IsReadWrite;
            }
        }

        public bool LineFixedEnabled {
            get {
                return IsReadWrite;
            }
        }

        public bool LineDistanceEnabled {
            get {
                return IsReadWrite;
            }
        }

        /// <summary>
        /// Fixed number of contour lines, passed straight to the setup with no range check here.
        /// </summary>
        public int LineFixedValue {
            get { return _mapSetup.FixedIsoLines; }
            set { 
                if(LineFixedValue == value) {
                    return;
                }
                if(_mapSetup != null) {
                    _mapSetup.FixedIsoLines = value;
                }
                NotifyPropertyChanged(nameof(LineFixedValue));
            }
        }

        public string LineDistanceValue {
            // Contour spacing shown as text; the setter uses the same NaN-rejecting conversion as
            // the axis limits.
            get { return _mapSetup.DistanceIsoLines.ConvertDoubleToString(); }
            set {
                if (LineDistanceValue == value) {
                    return;
                }
                double dValue = value.ConvertStringToDouble();
                if (_mapSetup != null && !Double.IsNaN(dValue)) {
                    _mapSetup.DistanceIsoLines = dValue;
                }
                NotifyPropertyChanged(nameof(LineDistanceValue));
            }
        }

        /// <summary>
        /// The unit used to describe the Line distance line numeric textbox
        /// </summary>
        public string LineDistanceUnits {
            // Reads and writes the setup's ZUnit, so the spacing is shown in the Z unit, and
            // changing it here changes the Z unit.
            get { return _mapSetup.ZUnit; }
            set { 
                if(LineDistanceUnits == value) {
                    return;
                }
                _mapSetup.ZUnit = value;
                NotifyPropertyChanged(nameof(LineDistanceUnits));
            }
        }

        /// <summary>
        /// Whether or not the Line Fixed Value property is enabled
        /// </summary>
        public bool LinefixedValueEnabled {
            // Needs the Fixed contour mode; IsContourFixed's setter re-raises this flag.
            get {
                return IsContourFixed && IsReadWrite;
            }
        }

        /// <summary>
        /// Whether or not the Line distance value property is enabled
        /// </summary>
        public bool LineDistanceValueEnabled {
            // Needs the Distance contour mode; IsContourDistance's setter re-raises this flag.
            get { 
                return IsContourDistance && IsReadWrite;
            }
        }

        /// <summary>
        /// Whether or not Label Off is enabled
        /// </summary>
        public bool LabelOffEnabled {
            get { 
                return IsReadWrite;
            }
        }

        /// <summary>
        /// Whether or not Label On is enabled
        /// </summary>
        public bool LabelOnEnabled {
            get {
                return IsReadWrite;
            }
        }

        /// <summary>
        /// Label line count passed straight to the setup; LabelLinesEnabled gates the control on
        /// labels being on.
        /// </summary>
        public int LabelLines {
            get {
                return _mapSetup.LabelLines;
            }
            set {
                if(LabelLines == value) {
                    return;
                }
                if(_mapSetup != null) {
                    _mapSetup.LabelLines = value;
                }
                NotifyPropertyChanged(nameof(LabelLines));
            }
        }

        public bool LabelLinesEnabled {
            get {
                return IsLabelOn && IsReadWrite;
            }
        }

        /// <summary>
        /// Decimal count for line labels, passed straight to the setup with no range check here.
        /// </summary>
        public int LabelDecimals {
            get {
                return _mapSetup.DecimalsInLabels;
            }
            set {
                if (LabelDecimals == value) {
                    return;
                }
                if(_mapSetup != null) {
                    _mapSetup.DecimalsInLabels = value;
                }
                NotifyPropertyChanged(nameof(LabelDecimals));
            }
        }

        public bool LabelDecimalsEnabled {
            get {
                return IsReadWrite;
            }
        }

        public bool LabelSpaceEnabled {
            get {
                return IsReadWrite;
            }
        }

        public bool ColorMapEnabled {
            get {
                return IsReadWrite;
            }
        }
        #endregion //Enabled Properties

        #region Accccessor Properties
        /// <summary>
        /// Mutually exclusive radio button property
        /// </summary>
        public bool IsContourAuto {
            // The three contour properties act as one radio group over IsoLinesType; each getter
            // is true only for its matching type.
            get {
                return _mapSetup.IsoLinesType == IsoLinesType.Auto;
            }

            set {
                if(IsContourAuto == value) {
                    return;
                }
                // Only a true value writes the type; false, which a radio button reports when a
                // sibling is checked, just re-raises the notification.
                if(_mapSetup != null && value) {
                    _mapSetup.IsoLinesType = IsoLinesType.Auto;
                }
                NotifyPropertyChanged(nameof(IsContourAuto));
            }
        }

        /// <summary>
        /// Mutually exclusive radio button property
        /// </summary>
        public bool IsContourFixed {
            get {
                return _mapSetup.IsoLinesType == IsoLinesType.Fixed;
            }

            set {
                if (IsContourFixed == value) {
                    return;
                }

                if(_mapSetup != null && value) {
                    _mapSetup.IsoLinesType = IsoLinesType.Fixed;
                }
                NotifyPropertyChanged(nameof(IsContourFixed));
                // Re-raised because the fixed line count box is enabled only in this mode.
                NotifyPropertyChanged(nameof(LinefixedValueEnabled));
            }
        }

        /// <summary>
        /// Mutually exclusive radio button property
        /// </summary>
        public bool IsContourDistance {
            get { 
                return _mapSetup.IsoLinesType == IsoLinesType.Distance;
            }
            set {
                if (IsContourDistance == value) {
                    return;
                }

                if(_mapSetup != null && value) {
                    _mapSetup.IsoLinesType = IsoLinesType.Distance;
                }
                NotifyPropertyChanged(nameof(IsContourDistance));
                // Re-raised because the distance box is enabled only in this mode.
                NotifyPropertyChanged(nameof(LineDistanceValueEnabled));
            }
        }

        /// <summary>
        /// Labels off is the inverse of UseLineLabels; without a setup IsLabelOff reads false, so
        /// IsLabelOn reads true.
        /// </summary>
        public bool IsLabelOff {
            get {
                if(_mapSetup == null) {
                    return false;
                }

                return !_mapSetup.UseLineLabels;
            }

            set {
                if (IsLabelOff == value) {
                    return;
                }
                if(_mapSetup != null) {
                    _mapSetup.UseLineLabels = !value;
                }
                // IsLabelOn and LabelLinesEnabled are raised too, since both derive from
                // UseLineLabels; IsLabelOn's setter relies on this because it raises nothing
                // itself.
                NotifyPropertyChanged(nameof(IsLabelOff));
                NotifyPropertyChanged(nameof(LabelLinesEnabled));
                NotifyPropertyChanged(nameof(IsLabelOn));
            }
        }

        public bool IsLabelOn {
            get {
                return !IsLabelOff;
            }

            set {
                IsLabelOff = !value;
            }
        }

        /// <summary>
        /// A new list of the SpaceMap keys for the spacing picker on each read.
        /// </summary>
        public List<int> LabelSpaces {
            get { 
                return SpaceMap.Keys.ToList();
            }
        }

        public int LabelSpace {
            get {
                // Defaults to 10 without a setup; that value is not a SpaceMap key.
                return _mapSetup?.SpaceBetweenLabels ?? 10;
            }

            set {
                // Rejected values return before notifying, so the picker keeps showing its own
                // selection.
                if(LabelSpace == value || !SpaceMap.ContainsKey(value)) {
                    return;
                }

                if(_mapSetup != null) {
                    _mapSetup.SpaceBetweenLabels = value;
                }
                NotifyPropertyChanged(nameof(LabelSpace));
            }
        }

        /// <summary>
        /// Rows of red, green and blue fractions from 0 to 1 as built by
        /// OnGradientStopsListChanged; OnMapSetupPropertyChanged re-raises it when the setup
        /// changes it.
        /// </summary>
        public double[,] Colorbar {
            get { 
                return _mapSetup.Colorbar;
            }
            set {
                // Compared by reference, so a new array with the same contents is still stored and
                // notified.
                if(Colorbar == value) {
                    return;
                }
                _mapSetup.Colorbar = value;
                NotifyPropertyChanged(nameof(Colorbar));
            }
        }

        /// <summary>
        /// List of (position, colour) pairs; positions are scaled by 2.56 when sampled, so 0 to 100
        /// spans the 256 colour bar rows.
        /// </summary>
        public List<Tuple<int, Color>> GradientStops {
            get { return _mapSetup.GradientStops; }
            set {
                if(GradientStops == value) {
                    return;
                }
                // The new list is stored first, so the colour bar is built from the value being
                // assigned.
                if(_mapSetup != null) {
                    _mapSetup.GradientStops = value;
                    // The colour bar is replaced by a fresh sampling, or by null when the new list
                    // is empty.
                    double[,] colorbar = OnGradientStopsListChanged();
                    _mapSetup.Colorbar = colorbar;
                }
                NotifyPropertyChanged(nameof(GradientStops));
                NotifyPropertyChanged(nameof(Colorbar));
            }
        }

        /// <summary>
        /// Diff maps always read false, whatever ShowPoints holds; in DiffMap mode assigning true
        /// still stores true on the setup, yet this getter keeps returning false.
        /// </summary>
        public bool ShowDataPoints {
            get {
                if(_mapSetup != null) {
                    if(_mapSetup.SetpointsMode == SetpointMapMode.DiffMap) { 
                        return false;
                    }
                    return _mapSetup.ShowPoints;
                }

                return false;
            }

            set {
                if(ShowDataPoints == value) {
                    return;
                }

                if(_mapSetup != null) {
                    _mapSetup.ShowPoints = value;
                }
                NotifyPropertyChanged(nameof(ShowDataPoints));
            }
        }

        /// <summary>
        /// True only in StandardMap mode; false without a setup, since a null mode never equals
        /// StandardMap.
        /// </summary>
        public bool DataPointsEnabled {
            get {
                return _mapSetup?.SetpointsMode == SetpointMapMode.StandardMap;
            }
        }

        public bool IsReadWrite {
            get {
                return _isReadWrite;
            }
            set {
                if(_isReadWrite == value) {
                    return;
                }
                _isReadWrite = value;
                // SetReadOnly re-raises the dependent enabled flags; IsReadWrite itself is not
                // re-raised.
                SetReadOnly();
            }
        }

        /// <summary>
        /// Kept apart from IsReadWrite and not raised by SetReadOnly.
        /// </summary>
        public bool SetpointsIdentifierEnabled {
            get {
                return _setpointsIdentifierEnabled;
            }
            set {
                if(_setpointsIdentifierEnabled == value) {
                    return;
                }
                _setpointsIdentifierEnabled = value;
                NotifyPropertyChanged(nameof(SetpointsIdentifierEnabled));
            }
        }

        #endregion
        #region Setpoints Public Properties

        /// <summary>
        /// Sets the setpoint to show on the chart
        /// </summary>
        public void SetSetpointsList(SortedList<string, string> setpoints) {
            // Setpoint names map to the identifiers stored on the setup.
            var sources = setpoints.Keys;
            if (sources == null) {
                return;
            }

            // The lookup is stored before Setpoints is assigned, because that setter rebuilds the
            // diff list with UpdateList, which returns at once while the lookup is null.
            _sortedSetpointsList = setpoints;
            Setpoints = new ObservableCollection<string>(sources);
            // Then the main list is rebuilt to omit the current diff identifier and to include the
            // current setpoint identifier.
            UpdateSetpointsList();
        }

        /// <summary>
        /// List of setpoint names
        /// </summary>
        public ObservableCollection<string> Setpoints {
            get { return _setpoints; }
            set {
                if (_setpoints == value) {
                    return;
                }
                _setpoints = value;
                // The diff list starts as a separate copy of the new list and is then trimmed by
                // UpdateList, so removals on one list leave the other alone.
                SetpointsDiff = new ObservableCollection<string>(_setpoints);
                UpdateDiffsList();
                NotifyPropertyChanged(nameof(Setpoints));
                // SetpointsDiffEnabled counts the diff list, and the diff tooltip depends on that
                // flag.
                NotifyPropertyChanged(nameof(SetpointsDiffEnabled));
                NotifyPropertyChanged(nameof(SetpointModeDiffTooltip));
            }
        }

        public ObservableCollection<string> SetpointsDiff {
            get { return _setpointsDiff; }
            set {
                if (_setpointsDiff == value) {
                    return;
                }
                // The SetpointsDiff notification comes from UpdateDiffsList, which also refreshes
                // the diff text and enabled flag.
                _setpointsDiff = value;
                UpdateDiffsList();
            }
        }

        /// <summary>
        /// Brings list in line with the sorted setpoint names without replacing it: each key except
        /// identifier is inserted, if missing, at the index of its place among the sorted keys;
        /// identifier and names not in the lookup are then removed, except setpointsDiffIdentifier,
        /// which is inserted after the sorted entries when missing and never removed. Example: keys
        /// A, B, C, list empty, identifier C, kept A: A goes to 0, B to 1, C is scheduled and
        /// offset ends at 3; A is present, so the result is A, B.
        /// </summary>
        private void UpdateList(ObservableCollection<string> list, string identifier, string setpointsDiffIdentifier) {
            int offset = 0;
            List<string> doNotRemoveList = new List<string>();

            // Specify User Specified Setpoints At The Top For Easy Access
            if(_sortedSetpointsList == null) {
                return;
            }

            // offset advances for every key, including the omitted identifier, so it tracks the
            // key's position in the sorted order.
            foreach (var kvp in _sortedSetpointsList) {
                
                if (kvp.Key == identifier) {
                    doNotRemoveList.Add(kvp.Key);
                }
                else if (!list.Contains(kvp.Key)) {
                    list.Insert(offset, kvp.Key);
                }
                offset++;
            }

            // Entries not in the lookup are only collected here and removed after the loops, since
            // changing an ObservableCollection while enumerating it throws.
            foreach (string sp in list) {
                if (!_sortedSetpointsList.ContainsKey(sp)) {
                    doNotRemoveList.Add(sp);
                }
            }

            // Always add Setpoints Diff Identifier after the setpoints
            if (!string.IsNullOrEmpty(setpointsDiffIdentifier) && !list.Contains(setpointsDiffIdentifier)) {
                // offset now equals the number of sorted keys, so the kept name lands after them.
                list.Insert(offset, setpointsDiffIdentifier);
            }

            // Remove anything that shouldn't be there from list
            foreach(string sp in doNotRemoveList) {
                if (sp != setpointsDiffIdentifier) {
                    list.Remove(sp);
                }
            }
        }

        /// <summary>
        /// The main list omits the diff identifier and keeps the setpoint identifier.
        /// </summary>
        private void UpdateSetpointsList() {
            UpdateList(_setpoints, SetpointsDiffIdentifier, SetpointsIdentifier);
        }

        /// <summary>
        /// The diff list does the reverse: it omits the setpoint identifier and keeps the diff
        /// identifier. The notifications follow because the in-place edits raise nothing for
        /// SetpointsDiff, its display text or its enabled flag.
        /// </summary>
        private void UpdateDiffsList() {
            UpdateList(_setpointsDiff, SetpointsIdentifier, SetpointsDiffIdentifier);
            NotifyPropertyChanged(nameof(SetpointsDiff));
            NotifyPropertyChanged(nameof(SetpointsDiffIdentifierUI));
            NotifyPropertyChanged(nameof(SetpointsDiffEnabled));
        }

        /// <summary>
        /// The setpoint used to generate Z values
        /// </summary>
        public string SetpointsIdentifier {
            // Reads IDS_NONE without a setup; a null identifier on the setup reads as empty text.
            get { return (_mapSetup != null ? _mapSetup.SetpointsIdentifier : Resources.IDS_NONE) ?? string.Empty; }
            set {
                string setpointIdentifier = value;
                // Empty is mapped to the IDS_NONE key, so clearing works only if the lookup has an
                // entry under that text; a null value is still rejected by the test below, and
                // names not in the lookup are ignored. The setup receives the pair's value, not
                // the name, and no notification is raised here.
                if(string.IsNullOrEmpty(setpointIdentifier)) {
                    setpointIdentifier = Resources.IDS_NONE;
                }
                if (_mapSetup != null && value != null && _sortedSetpointsList.ContainsKey(setpointIdentifier)) {
                    _mapSetup.SetpointsIdentifier = _sortedSetpointsList[setpointIdentifier];
                }
            }
        }

        public string SetpointsIdentifierUI {
            get {
                // Shows IDS_NONE in place of an empty identifier; choosing IDS_NONE turns back
                // into empty, which the setter above maps to the IDS_NONE lookup entry.
                if (string.IsNullOrEmpty(SetpointsIdentifier)) {
                    return Resources.IDS_NONE;
                }
                return SetpointsIdentifier;
            }
            set {
                if (string.Equals(value, Resources.IDS_NONE)) {
                    SetpointsIdentifier = string.Empty;
                    NotifyPropertyChanged(nameof(SetpointsIdentifier));
                    return;
                }
                SetpointsIdentifier = value;
                NotifyPropertyChanged(nameof(SetpointsIdentifier));
            }
        }

        /// <summary>
        /// The setpoint used for the diff map
        /// </summary>
        public string SetpointsDiffIdentifier {
            // Outside DiffMap mode this reads empty even if the setup holds a diff identifier, so
            // UpdateList keeps nothing extra for it and SetpointsDiffIdentifierUI shows IDS_NONE.
            get { return (_mapSetup != null ? (_mapSetup.SetpointsMode == SetpointMapMode.DiffMap ? _mapSetup.SetpointsDiffIdentifier : null) : Resources.IDS_NONE) ?? string.Empty; }
            set {
                // Same mapping and checks as SetpointsIdentifier's setter, writing the setup's
                // diff identifier.
                string setpointIdentifier = value;
                if (string.IsNullOrEmpty(setpointIdentifier)) {
                    setpointIdentifier = Resources.IDS_NONE;
                }
                if (_mapSetup != null && value != null && _sortedSetpointsList.ContainsKey(setpointIdentifier)) {
                    _mapSetup.SetpointsDiffIdentifier = _sortedSetpointsList[setpointIdentifier];
                }
            }
        }

        public string SetpointsDiffIdentifierUI {
            get {
                // Shows IDS_NONE whenever SetpointsDiffIdentifier reads empty, which includes
                // every mode other than DiffMap.
                if (string.IsNullOrEmpty(SetpointsDiffIdentifier)) {
                    return Resources.IDS_NONE;
                }
                return SetpointsDiffIdentifier;
            }
            set {
                if (string.Equals(value, Resources.IDS_NONE)) {
                    SetpointsDiffIdentifier = string.Empty;
                    NotifyPropertyChanged(nameof(SetpointsIdentifier));
                    return;
                }
                SetpointsDiffIdentifier = value;
                NotifyPropertyChanged(nameof(SetpointsDiffIdentifier));
            }
        }

        /// <summary>
        /// If at least 2 setpoints are included, allow the user to plot a diff map from that
        /// </summary>
        public bool SetpointsDiffEnabled {
            get {
                if (_setpointsDiff == null) {
                    return false;
                }
                // Counts the diff list, less one when no setpoint identifier is chosen. Example:
                // three entries and no identifier give 2, enabled; two entries and no identifier
                // give 1, disabled; two entries with an identifier give 2, enabled.
                int count = string.IsNullOrEmpty(SetpointsIdentifier) ? _setpointsDiff.Count - 1 : _setpointsDiff.Count;
                if(count >= 2) {
                    return true;
                }

                return false;
            }
        }

        public Visibility SetpointsDiffVisibility {
            get { 
                // Collapsed without a setup, since a null mode never equals DiffMap.
                return _mapSetup?.SetpointsMode == SetpointMapMode.DiffMap ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public string SetpointModeDiffTooltip {
            get {
                // The tooltip follows SetpointsDiffEnabled, so it changes whenever the diff list
                // count does.
                if(SetpointsDiffEnabled) {
                    return Resources.IDS_TOOLTIP_SETPOINT_MAP_TYPE_DIFF;
                }
                else {
                    return Resources.IDS_TOOLTIP_SETPOINT_MAP_TYPE_DIFF_DISABLED;
                }
            }
        }

        /// <summary>
        /// Mutually exclusive radio button property
        /// </summary>
        public bool SetpointModeStandard {
            get {
                return _mapSetup?.SetpointsMode == SetpointMapMode.StandardMap;
            }
            set {
                // Only a true value acts, as in the other radio groups; false neither writes nor
                // notifies.
                if (_mapSetup != null && value) {
                    _mapSetup.SetpointsMode = SetpointMapMode.StandardMap;
                    // The mode is already StandardMap here, so SetpointsDiffIdentifierUI reads
                    // IDS_NONE and the diff identifier is cleared unless the data source list has
                    // a key equal to that text; clearing goes through the setter, which looks up
                    // the IDS_NONE setpoint entry.
                    if (!_sortedDataSourceList.ContainsKey(SetpointsDiffIdentifierUI)) {
                        SetpointsDiffIdentifier = string.Empty;
                    }
                    NotifyPropertyChanged(nameof(SetpointModeStandard));
                    NotifyPropertyChanged(nameof(SetpointsDiffVisibility));
                    NotifyPropertyChanged(nameof(DataPointsEnabled));
                    NotifyPropertyChanged(nameof(SetpointModeDiff));
                }
            }
        }

        /// <summary>
        /// Mutually exclusive radio button property
        /// </summary>
        public bool SetpointModeDiff {
            get {
                return _mapSetup?.SetpointsMode == SetpointMapMode.DiffMap;
            }
            set {
                if (_mapSetup != null && value) {
                    // A diff identifier equal to the setpoint identifier is cleared before
                    // switching, so the diff map does not start with both set to the same
                    // setpoint; the raw setup values are compared because SetpointsDiffIdentifier
                    // reads empty until the mode is DiffMap.
                    if(_mapSetup.SetpointsIdentifier == _mapSetup.SetpointsDiffIdentifier) {
                        SetpointsDiffIdentifier = string.Empty;
                    }
                    // The combo lists and diff flags are then refreshed through
                    // OnMapSetupPropertyChanged when the setup reports the SetpointsMode change.
                    _mapSetup.SetpointsMode = SetpointMapMode.DiffMap;
                    NotifyPropertyChanged(nameof(SetpointModeDiff));
                    NotifyPropertyChanged(nameof(SetpointsDiffVisibility));
                    NotifyPropertyChanged(nameof(DataPointsEnabled));
                    NotifyPropertyChanged(nameof(SetpointModeStandard));
                }
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Raises each IsReadWrite-dependent enabled flag by name; a new flag derived from
        /// IsReadWrite needs adding here, or its control keeps its old state after IsReadWrite
        /// changes.
        /// </summary>
        private void SetReadOnly() {
            NotifyPropertyChanged("SetpointsEnabled");
            NotifyPropertyChanged("XSourceEnabled");
            NotifyPropertyChanged("YSourceEnabled");
            NotifyPropertyChanged("ZSourceEnabled");
            NotifyPropertyChanged("XFixedEnabled");
            NotifyPropertyChanged("YFixedEnabled");
            NotifyPropertyChanged("ZFixedEnabled");
            NotifyPropertyChanged("XAutoEnabled");
            NotifyPropertyChanged("YAutoEnabled");
            NotifyPropertyChanged("ZAutoEnabled");
            NotifyPropertyChanged("XMinEnabled");
            NotifyPropertyChanged("YMinEnabled");
            NotifyPropertyChanged("ZMinEnabled");
            NotifyPropertyChanged("XMaxEnabled");
            NotifyPropertyChanged("YMaxEnabled");
            NotifyPropertyChanged("ZMaxEnabled");
            NotifyPropertyChanged("LineAutoEnabled");
            NotifyPropertyChanged("LineFixedEnabled");
            NotifyPropertyChanged("LineDistanceEnabled");
            NotifyPropertyChanged("LabelOnEnabled");
            NotifyPropertyChanged("LabelOffEnabled");
            NotifyPropertyChanged("LinefixedValueEnabled");
            NotifyPropertyChanged("LineDistanceValueEnabled");
            NotifyPropertyChanged("LabelLinesEnabled");
            NotifyPropertyChanged("LabelDecimalsEnabled");
            NotifyPropertyChanged("LabelSpaceEnabled");
            NotifyPropertyChanged("ColorMapEnabled");
        }
        #endregion //Private Methods

        #region Private Methods
        /// <summary>
        /// Samples the stops into 256 colour bar rows: each position is multiplied by 2.56 and
        /// truncated, e.g. 50 becomes 128 and 100 becomes 256, then rows 0 to 255 are coloured by
        /// GetColorByOffset and stored as R, G and B divided by 255, so alpha is dropped. A missing
        /// or empty list returns null, which the GradientStops setter stores as the colour bar.
        /// </summary>
        private double[,] OnGradientStopsListChanged() {
            if (GradientStops == null || GradientStops.Count == 0) {
                return null;
            }

            // Reads GradientStops, which by now is the list just assigned; the scaled positions go
            // into a new array so the setup's list keeps its own positions.
            var _stops = GradientStops.ToArray();
            var stops = new Tuple<int, Color>[_stops.Length];

            for (int i = 0; i < _stops.Length; i++) {
                double offset = 2.56 * _stops[i].Item1;
                stops[i] = new Tuple<int, Color>((int)offset, _stops[i].Item2);
            }

            List<Color> colors = new List<Color>();
            for (int i = 0; i < 256; i++) {
                colors.Add(GetColorByOffset(stops, i));
            }


            double[,] colorbar = new double[colors.Count, 3];

            for (int i = 0; i < colors.Count; i++) {
                colorbar[i, 0] = colors[i].R / (double)255;
                colorbar[i, 1] = colors[i].G / (double)255;
                colorbar[i, 2] = colors[i].B / (double)255;
            }

            return colorbar;
        }

        /// <summary>
        /// Linearly blends the two stops around offset, taking the stops as ascending by position.
        /// Example: stops (0, black) and (128, white) at offset 64 give a fraction of 0.5 and
        /// channels of 127, since the byte cast truncates 127.5.
        /// </summary>
        private Color GetColorByOffset(Tuple<int, Color>[] stops, double offset) {
            if (stops.Length == 0) {
                // The caller already returns null for an empty list, so white is reached only by
                // other callers.
                return Color.White;
            }
            // Offsets at or below 0 take the first stop and at or above 256 the last, whatever
            // positions those stops hold.
            if (offset <= 0) {
                return stops[0].Item2;
            }
            if (offset >= 256) {
                return stops[stops.Length - 1].Item2;
            }

            Tuple<int, Color> left = stops[0];
            Tuple<int, Color> right = stops[stops.Length - 1];

            // right becomes the first stop at or past offset and left the last stop before it.
            // When the first stop already reaches offset, or no stop does, both refer to the same
            // tuple and its colour is returned unblended, e.g. offset 200 with a last stop at 128
            // returns that stop's colour.
            for (int i = 0; i < stops.Length; i++) {
                if (stops[i].Item1 >= offset) {
                    right = stops[i];
                    break;
                }
                left = stops[i];
            }

            if (left == right) {
                return left.Item2;
            }

            // The fraction is rounded to two decimals, so blends move in 1% steps between two
            // stops.
            offset = Math.Round((offset - left.Item1) / (right.Item1 - left.Item1), 2);

            // Each channel is computed as a number and cast to byte, which truncates the
            // fractional part.
            byte A = (byte)((right.Item2.A - left.Item2.A) * offset + left.Item2.A);
            byte R = (byte)((right.Item2.R - left.Item2.R) * offset + left.Item2.R);
            byte G = (byte)((right.Item2.G - left.Item2.G) * offset + left.Item2.G);
            byte B = (byte)((right.Item2.B - left.Item2.B) * offset + left.Item2.B);

            return Color.FromArgb(A, R, G, B);
        }
        #endregion //Private Methods
    }
}
