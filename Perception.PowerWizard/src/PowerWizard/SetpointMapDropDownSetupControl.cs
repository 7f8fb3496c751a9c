/*
 * Hosts a WPF setpoint-map editor inside a WinForms drop-down through an ElementHost, and drives
 * it through a view model built around the IPWSetpointMapSetup passed to the constructor.
 * InitSettings fills the view model with the sorted setpoint-set names and with the data sources
 * those sets offer. It then subscribes so that changing either identifier in the view rebuilds the
 * data-source list. Data sources come from SetpointsCollectionManager.Instance: the value names of
 * the main set and of the diff set become data providers, and when both sets yield some, only
 * providers present in both are kept. Restrictions and SetpointsIdentifierEnabled push the
 * read-only state into the view model.
 */
using Perception.Core.Extensions;
using Perception.Core.Property;
using Perception.PowerWizard.Data;
using Perception.PowerWizard.Interfaces;
using Perception.SetpointData;
using Perception.SetpointData.Interfaces;
using Perception.Win32;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Forms.Integration;

namespace Perception.PowerWizard
{
    internal class SetpointMapDropDownSetupControl : BaseDropDownControl, IRestrictions
    {
        IPWSetpointMapSetup _setpointMapSetup;
        Sheets.PowerWizard.Controls.DropDownForms.SetpointMapSetup.SetpointmapSetupViewModel _setupViewModel = new Sheets.PowerWizard.Controls.DropDownForms.SetpointMapSetup.SetpointmapSetupViewModel();
        RestrictionsType m_Restrictions;
        private bool _setpointsIdentifierEnabled = true;
        private IContainer components;
        private ToolTip toolTip;
        private ElementHost elementHost1;
        private Sheets.PowerWizard.Controls.DropDownForms.SetpointMapSetup.SetpointmapSetup setpointmapSetup;
        /// <summary>
        /// Passes a null setup; the members that read _setpointMapSetup through ?. then behave as
        /// if no identifiers were set.
        /// </summary>
        public SetpointMapDropDownSetupControl() : this(null) { }

        public SetpointMapDropDownSetupControl(IPWSetpointMapSetup setpointMapSetup)
        {
            InitializeComponent();
            _setpointMapSetup = setpointMapSetup;
            _setupViewModel = new Sheets.PowerWizard.Controls.DropDownForms.SetpointMapSetup.SetpointmapSetupViewModel(setpointMapSetup);
            InitUI();
            // When the control is disposed, the view model is disposed with it.
            Disposed += OnDisposed;
        }

        /// <summary>
        /// Clearing the field makes the ?. calls in SetDataSourceList and SetSetpointsList skip the
        /// view model once it is disposed.
        /// </summary>
        private void OnDisposed(object sender, EventArgs e)
        {
            _setupViewModel?.Dispose();
            _setupViewModel = null;
        }

        /// <summary>
        /// Modifier bits are masked off first, so Shift+Delete or Ctrl+Delete also reach the WPF
        /// view; returning true marks the key as handled so the base class never sees it.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            var key = keyData & Keys.KeyCode;
            if (key == Keys.Delete)
            {
                setpointmapSetup.OnDeleteKeyDown();
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// Keeps the hosted WPF view's Visibility in step with the WinForms Visible flag; the null
        /// check covers calls made while setpointmapSetup is not yet assigned.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (setpointmapSetup != null)
            {
                setpointmapSetup.Visibility = Visible ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        /// <summary>
        /// The setpoints list is filled before the data sources, and the change handler is hooked
        /// only after both lists are filled.
        /// </summary>
        protected override void InitSettings()
        {
            base.InitSettings();
            SetSetpointsList();
            SetDataSourceList();
            setpointmapSetup.DataContext = _setupViewModel;
            _setupViewModel.HookPropertyChanged(SetpointsDiffIdentifierUIPropertyChanged);
        }
        /// <summary>
        /// Assigns each listed property onto the setup object this control already holds, so the
        /// view model built around that object keeps working on it; _setpointMapSetup must not be
        /// null here.
        /// </summary>
        internal void RestoreState(IPWSetpointMapSetup setpointMapSetup)
        {
            _setpointMapSetup.SetpointsIdentifier = setpointMapSetup.SetpointsIdentifier;
            _setpointMapSetup.SetpointsDiffIdentifier = setpointMapSetup.SetpointsDiffIdentifier;
            _setpointMapSetup.SetpointsMode = setpointMapSetup.SetpointsMode;
            _setpointMapSetup.XDataProvider = setpointMapSetup.XDataProvider;
            _setpointMapSetup.YDataProvider = setpointMapSetup.YDataProvider;
            _setpointMapSetup.ZDataProvider = setpointMapSetup.ZDataProvider;
            _setpointMapSetup.FixedXMin = setpointMapSetup.FixedXMin;
            _setpointMapSetup.FixedYMin = setpointMapSetup.FixedYMin;
            _setpointMapSetup.FixedZMin = setpointMapSetup.FixedZMin;
            _setpointMapSetup.FixedXMax = setpointMapSetup.FixedXMax;
            _setpointMapSetup.FixedYMax = setpointMapSetup.FixedYMax;
            _setpointMapSetup.FixedZMax = setpointMapSetup.FixedZMax;
            _setpointMapSetup.UseFixedXValues = setpointMapSetup.UseFixedXValues;
            _setpointMapSetup.UseFixedYValues = setpointMapSetup.UseFixedYValues;
            _setpointMapSetup.UseFixedZValues = setpointMapSetup.UseFixedZValues;
            _setpointMapSetup.ShowPoints = setpointMapSetup.ShowPoints;
            _setpointMapSetup.IsoLinesType = setpointMapSetup.IsoLinesType;
            _setpointMapSetup.FixedIsoLines = setpointMapSetup.FixedIsoLines;
            _setpointMapSetup.DistanceIsoLines = setpointMapSetup.DistanceIsoLines;
            _setpointMapSetup.ZUnit = setpointMapSetup.ZUnit;
            _setpointMapSetup.UseLineLabels = setpointMapSetup.UseLineLabels;
            _setpointMapSetup.LabelLines = setpointMapSetup.LabelLines;
            _setpointMapSetup.DecimalsInLabels = setpointMapSetup.DecimalsInLabels;
            _setpointMapSetup.SpaceBetweenLabels = setpointMapSetup.SpaceBetweenLabels;
            _setpointMapSetup.Colorbar = setpointMapSetup.Colorbar;
            _setpointMapSetup.GradientStops = setpointMapSetup.GradientStops;
        }
        /// <summary>
        /// Intersects the two sets by provider ID and keeps the main set's instances. For example,
        /// main A,B,C and diff B,C,D give B,C. If only one set yields providers, its list is
        /// returned as is; if neither does, the result is null. An identifier that names no loaded
        /// set counts the same as an empty one.
        /// </summary>
        IReadOnlyList<IPWDataProvider> GetMapDataProviders()
        {
            List<IPWDataProvider> XYDataProviders = new List<IPWDataProvider>();
            List<IPWDataProvider> availableDiffDataProviders = new List<IPWDataProvider>();
            if (!string.IsNullOrEmpty(_setpointMapSetup?.SetpointsIdentifier))
            {
                XYDataProviders = GetProvidersForSetPointIdentifier(_setpointMapSetup.SetpointsIdentifier);
            }
            if (!string.IsNullOrEmpty(_setpointMapSetup?.SetpointsDiffIdentifier))
            {
                availableDiffDataProviders = GetProvidersForSetPointIdentifier(_setpointMapSetup.SetpointsDiffIdentifier);
            }
            if (XYDataProviders.Count > 0 && availableDiffDataProviders.Count > 0)
                return XYDataProviders.Where(x => availableDiffDataProviders.Any(y => y.ID == x.ID)).ToList();
            if (XYDataProviders.Count <= 0)
                return (availableDiffDataProviders.Count <= 0) ? null : availableDiffDataProviders;
            return XYDataProviders;
        }
        /// <summary>
        /// Items that already are IPWDataProvider are used as they are, and other items are wrapped
        /// from their ToString text. Later duplicates under DataProviderComparor(false) are
        /// dropped, so the first one wins. An unknown identifier gives an empty list.
        /// </summary>
        List<IPWDataProvider> GetProvidersForSetPointIdentifier(string setpointsIdentifier)
        {
            List<IPWDataProvider> dataProviders = new List<IPWDataProvider>();
            ISetpoints setpoints = GetSetpointsByIdentifier(setpointsIdentifier);
            if (setpoints != null)
            {
                IReadOnlyList<object> valueNames = setpoints.ValueNamesProvider.Items;
                foreach (object o in valueNames)
                {
                    IPWDataProvider dataProvider = o as IPWDataProvider;
                    dataProvider = dataProvider ?? new SetpointValueDataProvider(o.ToString(), string.Empty);
                    if (!dataProviders.Contains(dataProvider, new DataProviderComparor(false)))
                    {
                        dataProviders.Add(dataProvider);
                    }
                }
            }
            return dataProviders;
        }
        /// <summary>
        /// string.Equals here is an ordinal, case-sensitive match; the first set with that
        /// identifier wins, and null means no loaded set has it.
        /// </summary>
        ISetpoints GetSetpointsByIdentifier(string setpointsIdentifier)
        {
            IReadOnlyList<ISetpoints> setpointSets = SetpointsCollectionManager.Instance.Setpoints;
            foreach (ISetpoints setpointsSet in setpointSets)
            {
                if (string.Equals(setpointsSet.Identifier, setpointsIdentifier))
                {
                    return setpointsSet;
                }
            }
            return null;
        }
        /// <summary>
        /// DataContext is set here so the bindings and these tooltips are live before InitSettings
        /// runs.
        /// </summary>
        private void InitUI()
        {
            setpointmapSetup.DataContext = _setupViewModel;
            _setupViewModel.XSourceTooltip = Properties.Resources.IDS_TOOLTIP_SETPOINT_MAP_X;
            _setupViewModel.YSourceTooltip = Properties.Resources.IDS_TOOLTIP_SETPOINT_MAP_Y;
            _setupViewModel.ZSourceTooltip = Properties.Resources.IDS_TOOLTIP_SETPOINT_MAP_Z;
            _setupViewModel.XMinTooltip = Properties.Resources.IDS_TOOLTIP_SETPOINT_MAP_FIXEDXMIN;
            _setupViewModel.YMinTooltip = Properties.Resources.IDS_TOOLTIP_SETPOINT_MAP_FIXEDYMIN;
            _setupViewModel.ZMinTooltip = Properties.Resources.IDS_TOOLTIP_SETPOINT_MAP_FIXEDZMIN;
            _setupViewModel.XMaxTooltip = Properties.Resources.IDS_TOOLTIP_SETPOINT_MAP_FIXEDXMAX;
            _setupViewModel.YMaxTooltip = Properties.Resources.IDS_TOOLTIP_SETPOINT_MAP_FIXEDYMAX;
            _setupViewModel.ZMaxTooltip = Properties.Resources.IDS_TOOLTIP_SETPOINT_MAP_FIXEDZMAX;
        }

        /// <summary>
        /// A missing provider is flagged in the alarm red; any other provider gets the normal
        /// control colour.
        /// </summary>
        Color GetLabelColor(IPWDataProvider dataProvider)
        {
            if (dataProvider == null) return Common.Helpers.ColorHelper.SELDAVIK_ALARM_RED;
            return System.Drawing.SystemColors.Control;
        }

        /// <summary>
        /// Both flags are pushed together whenever either source changes, so the view always gets
        /// the current pair.
        /// </summary>
        void SetReadOnly()
        {
            _setupViewModel.IsReadWrite = IsReadWrite();
            _setupViewModel.SetpointsIdentifierEnabled = SetpointsIdentifierEnabled;
        }
        private void SetpointsDiffIdentifierUIPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(_setupViewModel.SetpointsDiffIdentifier) || e.PropertyName == nameof(_setupViewModel.SetpointsIdentifier))
            {
                SetDataSourceList();
            }
        }
        /// <summary>
        /// Only RestrictionsType.ReadOnly makes the view read-only; every other value counts as
        /// read-write.
        /// </summary>
        bool IsReadWrite() => !(m_Restrictions == RestrictionsType.ReadOnly);
        /// <summary>
        /// Providers are keyed by Name in a ConcurrentDictionary because Parallel.ForEach adds from
        /// several threads. TryAdd keeps one provider per name, and which of several same-named
        /// providers survives depends on thread timing. SortedList then orders the providers by
        /// name, so Torque, Speed, Speed becomes Speed, Torque. A null list from
        /// GetMapDataProviders gives an empty list.
        /// </summary>
        private void SetDataSourceList()
        {
            IReadOnlyList<IPWDataProvider> dataProviders = GetMapDataProviders();
            ConcurrentDictionary<string, IPWDataProvider> validDataProviders = new ConcurrentDictionary<string, IPWDataProvider>();
            if (dataProviders != null)
            {
                Task.Factory.StartInMtaAndWait(() =>
                {
                    Parallel.ForEach(dataProviders, (dataProvider) =>
                    {
                        string hash = dataProvider.Name;
                        validDataProviders.TryAdd(hash, dataProvider);
                    });
                });
            }
            SortedList<string, IPWDataProvider> sortedDataProviders = new SortedList<string, IPWDataProvider>(validDataProviders);
            _setupViewModel?.SetDataSourceList(sortedDataProviders);
        }
        /// <summary>
        /// The "none" entry maps the localized text to an empty identifier. identifierExists starts
        /// true when there is no current identifier, so nothing extra is added in that case.
        /// Otherwise an identifier that no loaded set has is still listed so the selection
        /// survives: with sets A and B and current C, the keys become none, A, B, C in sorted
        /// order.
        /// </summary>
        private void SetSetpointsList()
        {
            string currentSetpointsIdentifier = _setpointMapSetup?.SetpointsIdentifier;
            IReadOnlyList<ISetpoints> setpointSetIdentifiers = SetpointsCollectionManager.Instance.Setpoints;
            SortedList<string, string> orderedList = new SortedList<string, string>();
            orderedList.Add(Properties.Resources.IDS_NONE, string.Empty);
            bool identifierExists = string.IsNullOrEmpty(currentSetpointsIdentifier);
            foreach (ISetpoints setpoints in setpointSetIdentifiers)
            {
                // SortedList.Add throws on a duplicate key, so a set whose identifier is already
                // listed, or a set named like the "none" text, is not added again.
                if (!orderedList.ContainsKey(setpoints.Identifier))
                    orderedList.Add(setpoints.Identifier, setpoints.Identifier);
                // The match is checked even for sets skipped as duplicates, so a repeated
                // identifier still counts as existing.
                identifierExists |= string.Equals(setpoints.Identifier, currentSetpointsIdentifier);
            }
            if (!identifierExists)
            {
                orderedList.Add(currentSetpointsIdentifier, currentSetpointsIdentifier);
            }
            _setupViewModel?.SetSetpointsList(orderedList);
        }

        /// <summary>
        /// Unhooking happens here, before base.Dispose raises Disposed, where OnDisposed then
        /// disposes the view model.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                components?.Dispose();
                _setupViewModel.UnhookPropertyChanged(SetpointsDiffIdentifierUIPropertyChanged);
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SetpointMapDropDownSetupControl));
            toolTip = new ToolTip(components);
            elementHost1 = new ElementHost();
            setpointmapSetup = new Sheets.PowerWizard.Controls.DropDownForms.SetpointMapSetup.SetpointmapSetup();
            SuspendLayout();
            resources.ApplyResources(elementHost1, "elementHost1");
            elementHost1.Name = "elementHost1";
            elementHost1.Child = setpointmapSetup;
            AutoScaleMode = AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            Controls.Add(elementHost1);
            Name = "SetpointMapDropDownSetupControl";
            ResumeLayout(false);
        }

        /// <summary>
        /// Setting the same value returns early; a new value recomputes the read-only state at
        /// once.
        /// </summary>
        public RestrictionsType Restrictions
        {
            get => m_Restrictions;
            set
            {
                if (m_Restrictions == value)
                    return;
                m_Restrictions = value;
                SetReadOnly();
            }
        }
        /// <summary>
        /// Same pattern as Restrictions: only a real change pushes the state into the view model.
        /// </summary>
        internal bool SetpointsIdentifierEnabled
        {
            get => _setpointsIdentifierEnabled;
            set
            {
                if (_setpointsIdentifierEnabled == value)
                    return;
                _setpointsIdentifierEnabled = value;
                SetReadOnly();
            }
        }
    }
}
