/*
 * LiveControl shows one selected model object, which can be a block, an efficiency block, a
 * diagram or a measurement point, in three views: a display, a spectral display and a meter,
 * arranged in two nested split containers. Each Setup…LiveProperties entry point first clears the
 * other kinds of object, then hooks the new object's PropertyChanged and Disposing events. It then
 * passes the object's data slicer and setup interfaces to the slicer overload of SetupControl.
 * That overload configures all three views, stores the data-provider source, the layout setup and
 * the frozen state, and applies panel visibility and splitter positions. Splitter positions are
 * kept as percentages of splitContainer1's width and synced both ways. Each handler unhooks the
 * opposite direction while it writes, so a change does not loop back.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Perception.Common.ExtensionMethods;
using Perception.Components;
using Perception.Controls;
using Perception.PowerWizard.Interfaces;
using Perception.Win32;
using Perception.Core.ExtensionMethods;

namespace Perception.PowerWizard
{
    internal partial class LiveControl : UserControl
    {
        /// <summary>
        /// Only one of _block, _efficiencyBlock, _diagram and _measurementPoint is meant to be set
        /// at a time. Every Setup…LiveProperties method nulls the other three through their setters
        /// so their event subscriptions are dropped.
        /// </summary>
        private IPWBlock _block;

        private IPWDiagram _diagram;

        private IPWEfficiencyBlock _efficiencyBlock;

        private IPWMeasurementPoint _measurementPoint;

        /// <summary>
        /// Taken from _measurementPoint.MeasurementMethod, not passed in. It is hooked separately
        /// so that a DataSlicer change on the method can rebuild the views.
        /// </summary>
        private IPWMeasurementMethod _measurementMethod;

        /// <summary>
        /// Kept only so the measurement point and measurement method handlers can repeat
        /// SetupControl with the same frozen state when they rebuild the views.
        /// </summary>
        private IPWFrozen _powerWizardFrozen;

        private IPWLiveLayoutSetup _powerWizardLiveLayoutSetup;

        private IPWDataProvidersSource _dataProvidersSource;

        private ISheetComponent _previousActiveComponent;

        /// <summary>
        /// Holds the last layout flags applied by SetVisibilityUI. Panels are only collapsed or
        /// resized when the incoming flags differ from this value, so a setup whose flags equal
        /// Default leaves the designer layout untouched on first use.
        /// </summary>
        private PWLiveLayoutSetupType _liveLayoutSetupType = PWLiveLayoutSetupType.Default;

        /// <summary>
        /// Set by OnSplitter1Moving during a drag of the first splitter and cleared by
        /// OnSplitter1Moved. While it is set, OnSplitter2Moved ignores the side-effect moves of the
        /// inner splitter.
        /// </summary>
        private bool _splitter1Moving;

        public LiveControl()
        {
            InitializeComponent();
            // ResizeRedraw is turned off, so resizing alone does not repaint the whole control;
            // SetVisibilityUI invalidates explicitly instead.
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.SupportsTransparentBackColor, true);
            SetStyle(ControlStyles.ResizeRedraw, false);

            Disposed += OnDisposed;

            // Splitter handlers are attached here and detached again in OnDisposed.
            // SetSplitterDistanceUI also detaches them for the duration of its programmatic moves.
            HookSplitContainers();
            // The builder results are discarded; only the construction calls on meter and display
            // are needed.
            _ = new ComponentBuilder(meter).WithRestrictions().WithOptions(false, false);
            _ = new ComponentBuilder(display).WithRestrictions().WithOptions(false, false);
            meter.LinkVisible = false;
            meter.ShowLinkSetting = false;

            ((SheetComponent)meter).Enter += ComponentEnter;
            // All three views share ComponentEnter, which tracks which one is active. The meter is
            // cast so that its Enter event is the one declared on SheetComponent, and OnDisposed
            // unsubscribes it through the same cast.
            display.Enter += ComponentEnter;
            spectralDisplay.Enter += ComponentEnter;
        }

        private void OnDisposed(object sender, EventArgs e)
        {
            // Every source subscription is released, and the components are set up with nothing.
            // The cast picks the data-slicer overload of SetupControl.
            UnhookSplitContainers();
            SetMeasurementPoint(null);
            SetMeasurementMethod(null);
            SetBlock(null);
            SetEfficiencyBlock(null);
            SetDiagram(null);
            SetupControl((IPWDataSlicer)null, null, null, null, null, null, null);

            ((SheetComponent)meter).Enter -= ComponentEnter;
            display.Enter -= ComponentEnter;
            spectralDisplay.Enter -= ComponentEnter;
            _previousActiveComponent = null;
        }

        /// <summary>
        /// The block is stored before SetupControl runs, so the data slicer is read from the hooked
        /// _block. The control is enabled only when block is non-null.
        /// </summary>
        internal void SetupBlockLiveProperties(IPWBlock block, IPWFrozen powerWizardFrozen)
        {
            SetMeasurementPoint(null);
            SetMeasurementMethod(null);
            SetEfficiencyBlock(null);
            SetDiagram(null);
            SetBlock(block);

            SetupControl(_block?.DataSlicer, block as IPWDisplaySetup, block as IPWMeterSetup, block as IPWDataProvidersSource, block as IPWLiveLayoutSetup, block?.Name, powerWizardFrozen);
            SetupUI(block);
        }

        /// <summary>
        /// Clears every kind except the diagram. The diagram overload of SetupControl then replaces
        /// the old diagram through SetDiagram and sets the enabled state.
        /// </summary>
        internal void SetupDiagramLiveProperties(IPWDiagram diagram, IPWFrozen powerWizardFrozen)
        {
            SetMeasurementPoint(null);
            SetMeasurementMethod(null);
            SetBlock(null);
            SetEfficiencyBlock(null);
            // A diagram has no name of its own, so a fixed resource string is used as the
            // identifier shown in the views.
            SetupControl(diagram, diagram as IPWDisplaySetup, diagram as IPWMeterSetup, diagram as IPWDataProvidersSource, diagram as IPWLiveLayoutSetup, Properties.Resources.IDS_OBJECT_DIAGRAM, powerWizardFrozen);
        }

        /// <summary>
        /// Stores and hooks the diagram, then configures the views with the diagram's data slicer,
        /// or null when diagram is null. The control is enabled only when a diagram is present.
        /// </summary>
        internal void SetupControl(IPWDiagram diagram, IPWDisplaySetup powerWizardDisplaySetup, IPWMeterSetup powerWizardMeterSetup, IPWDataProvidersSource dataProvidersSource, IPWLiveLayoutSetup powerWizardDisplayMeterSetup, string identifier, IPWFrozen powerWizardFrozen)
        {
            SetDiagram(diagram);
            SetupControl(_diagram?.DataSlicer, powerWizardDisplaySetup, powerWizardMeterSetup, dataProvidersSource, powerWizardDisplayMeterSetup, identifier, powerWizardFrozen);
            SetupUI(_diagram);
        }

        internal void SetupEfficiencyBlockLiveProperties(IPWEfficiencyBlock efficiencyBlock, IPWFrozen powerWizardFrozen)
        {
            SetMeasurementPoint(null);
            SetMeasurementMethod(null);
            SetBlock(null);
            SetDiagram(null);
            SetEfficiencyBlock(efficiencyBlock);
            // The efficiency block is passed both as the slicer source and, through casts, as each
            // setup interface. Any interface it does not implement arrives as null.
            SetupControl(efficiencyBlock?.DataSlicer, efficiencyBlock as IPWDisplaySetup, efficiencyBlock as IPWMeterSetup, efficiencyBlock as IPWDataProvidersSource, efficiencyBlock as IPWLiveLayoutSetup, efficiencyBlock?.Name, powerWizardFrozen);
            SetupUI(_efficiencyBlock);
        }

        internal void SetupMeasurementPointLiveProperties(IPWMeasurementPoint measurementPoint, IPWFrozen powerWizardFrozen)
        {
            SetBlock(null);
            SetEfficiencyBlock(null);
            SetDiagram(null);
            // The point must be stored before SetMeasurementMethod so both are hooked. The slicer
            // comes from the point's measurement method, so a point without a method yields a null
            // slicer.
            SetMeasurementPoint(measurementPoint);
            SetMeasurementMethod(measurementPoint);
            SetupControl(measurementPoint?.MeasurementMethod?.DataSlicer, measurementPoint as IPWDisplaySetup, measurementPoint as IPWMeterSetup, measurementPoint as IPWDataProvidersSource, measurementPoint as IPWLiveLayoutSetup, measurementPoint?.Identifier, powerWizardFrozen);
            SetupUI(_measurementPoint, _measurementMethod);
        }

        /// <summary>
        /// Configures all three views before storing the new sources. This way SetVisibilityUI and
        /// SetSplitterDistanceUI read the freshly stored layout setup. The spectral display
        /// receives the display control as well. Passing all nulls detaches the views and all
        /// stored sources, as OnDisposed and DataProvidersSource_Disposing do.
        /// </summary>
        internal void SetupControl(IPWDataSlicer dataSlicer, IPWDisplaySetup powerWizardDisplaySetup, IPWMeterSetup powerWizardMeterSetup, IPWDataProvidersSource dataProvidersSource, IPWLiveLayoutSetup powerWizardLiveLayoutSetup, string identifier, IPWFrozen powerWizardFrozen)
        {
            meter?.SetupControl(dataSlicer, powerWizardMeterSetup, dataProvidersSource, identifier, powerWizardFrozen);
            display?.SetupControl(dataSlicer, powerWizardDisplaySetup, dataProvidersSource, identifier, powerWizardFrozen);
            spectralDisplay?.SetupControl(dataSlicer, display, identifier, powerWizardFrozen);

            SetDataProvidersSource(dataProvidersSource);
            SetPowerWizardLiveLayoutSetup(powerWizardLiveLayoutSetup);
            SetPowerWizardFrozen(powerWizardFrozen);

            SetVisibilityUI(_powerWizardLiveLayoutSetup);
            SetSplitterDistanceUI(_powerWizardLiveLayoutSetup);
        }

        /// <summary>
        /// Pushes a renamed identifier into the three views without reconfiguring their data.
        /// </summary>
        internal void SetIdentifier(string identifier)
        {
            meter?.UpdateIdentifier(identifier);
            display?.UpdateIdentifier(identifier);
            spectralDisplay?.UpdateIdentifier(identifier);
        }

        /// <summary>
        /// Unhooks the old instance before replacing it, so repeated calls, including calls with
        /// the same object, never leave a doubled subscription. The same pattern is used by the
        /// other Set… methods.
        /// </summary>
        private void SetBlock(IPWBlock block)
        {
            UnhookBlock(_block);
            _block = block;
            HookBlock(_block);
        }

        private void SetupUI(IPWBlock block)
        {
            this.InvokeOnUI(() => Enabled = block != null);
        }

        private void SetDiagram(IPWDiagram diagram)
        {
            UnhookDiagram(_diagram);
            _diagram = diagram;
            HookDiagram(_diagram);
        }

        private void SetupUI(IPWDiagram diagram)
        {
            this.InvokeOnUI(() => Enabled = diagram != null);
        }

        private void SetEfficiencyBlock(IPWEfficiencyBlock efficiencyBlock)
        {
            UnhookEfficiencyBlock(_efficiencyBlock);
            _efficiencyBlock = efficiencyBlock;
            HookEfficiencyBlock(_efficiencyBlock);
        }

        private void SetupUI(IPWEfficiencyBlock efficiencyBlock)
        {
            this.InvokeOnUI(() => Enabled = efficiencyBlock != null);
        }

        private void SetMeasurementPoint(IPWMeasurementPoint measurementPoint)
        {
            UnhookMeasurementPoint(_measurementPoint);
            _measurementPoint = measurementPoint;
            HookMeasurementPoint(_measurementPoint);
        }

        /// <summary>
        /// Takes the point rather than a method: a null point, or a point whose MeasurementMethod
        /// is null, leaves _measurementMethod null and unhooked.
        /// </summary>
        private void SetMeasurementMethod(IPWMeasurementPoint measurementPoint)
        {
            UnhookMeasurementMethod(_measurementMethod);
            _measurementMethod = measurementPoint?.MeasurementMethod;
            HookMeasurementMethod(_measurementMethod);
        }

        private void SetupUI(IPWMeasurementPoint measurementPoint, IPWMeasurementMethod measurementMethod)
        {
            this.InvokeOnUI(() => Enabled = measurementPoint != null);
        }

        /// <summary>
        /// Converts stored percentages into pixels. Example: width 900, Splitter1Distance 30 and
        /// Splitter2Distance 70 give splitter 1 at 270. Splitter 2's absolute position is 630, so
        /// the inner distance is 630 − 270 − splitter width (say 4) = 356. The result is raised to
        /// Panel1MinSize if it would be smaller.
        /// </summary>
        private void SetSplitterDistanceUI(IPWLiveLayoutSetup powerWizardLiveLayoutSetup)
        {
            this.InvokeOnUI(() =>
            {
                if (powerWizardLiveLayoutSetup != null)
                {
                    // The split-container handlers are detached while the distances are set in
                    // code, so these moves are not written back into the layout setup as
                    // percentages.
                    UnhookSplitContainers();

                    splitContainer1.SplitterDistance = (int)(splitContainer1.Width / 100.0 * powerWizardLiveLayoutSetup.Splitter1Distance);
                    var splitter2Distance = (int)(splitContainer1.Width / 100.0 * powerWizardLiveLayoutSetup.Splitter2Distance);
                    // Splitter2Distance is measured from splitContainer1's left edge. The inner
                    // container starts after splitter 1 and its bar, so both are subtracted.
                    splitContainer2.SplitterDistance = Math.Max(splitContainer2.Panel1MinSize, splitter2Distance - splitContainer1.SplitterDistance - splitContainer1.SplitterWidth);

                    HookSplitContainers();
                }
            });
        }

        /// <summary>
        /// SetLiveAllowed on the spectral display is updated on every call. Panel collapsing and
        /// resizing happen only when the layout flags changed since the last call.
        /// </summary>
        private void SetVisibilityUI(IPWLiveLayoutSetup powerWizardLiveLayoutSetup)
        {
            this.InvokeOnUI(() =>
            {
                if (powerWizardLiveLayoutSetup != null)
                {
                    var previousSetup = _liveLayoutSetupType;
                    spectralDisplay?.SetLiveAllowed((powerWizardLiveLayoutSetup.LiveLayoutSetup & PWLiveLayoutSetupType.LiveSpectralDisplay) == PWLiveLayoutSetupType.LiveSpectralDisplay);

                    _liveLayoutSetupType = powerWizardLiveLayoutSetup.LiveLayoutSetup;

                    if (previousSetup != _liveLayoutSetupType)
                    {
                        // Each flag test requires all bits of that flag value. Inside this block
                        // the local meter shadows the meter field, so meter here is the bool and
                        // not the view.
                        var spectral = (_liveLayoutSetupType & PWLiveLayoutSetupType.Spectral) == PWLiveLayoutSetupType.Spectral;
                        var phasor = (_liveLayoutSetupType & PWLiveLayoutSetupType.Phasor) == PWLiveLayoutSetupType.Phasor;
                        var meter = (_liveLayoutSetupType & PWLiveLayoutSetupType.Meter) == PWLiveLayoutSetupType.Meter;

                        var itemsShown = (spectral ? 1 : 0) + (phasor ? 1 : 0) + (meter ? 1 : 0);

                        // The SetRedraw calls bracket the collapse and distance changes so they
                        // are applied together. Invalidate(true) then repaints the control and its
                        // children.
                        _ = User32.SetRedraw(splitContainer1.Handle, false);
                        splitContainer1.Panel1Collapsed = !spectral;
                        // The right half (splitContainer2) is hidden only when both phasor and
                        // meter are off. Spectral maps to splitContainer1's left panel.
                        splitContainer1.Panel2Collapsed = !phasor && !meter;
                        splitContainer2.Panel1Collapsed = !phasor;
                        splitContainer2.Panel2Collapsed = !meter;

                        // With three views, both distances become a third of the outer width, e.g.
                        // 900 gives 300 and 300. With two views, half, e.g. 450. With one or no
                        // view the distances are left as they were.
                        if (itemsShown == 3)
                        {
                            splitContainer1.SplitterDistance = splitContainer1.Width / 3;
                            splitContainer2.SplitterDistance = splitContainer1.Width / 3;
                        }
                        else if (itemsShown == 2)
                        {
                            splitContainer1.SplitterDistance = splitContainer1.Width / 2;
                            splitContainer2.SplitterDistance = splitContainer1.Width / 2;
                        }
                        _ = User32.SetRedraw(splitContainer1.Handle, true);
                        Invalidate(true);
                    }
                }
            });
        }

        /// <summary>
        /// Only sources that implement IPWDisposing are watched, so that
        /// DataProvidersSource_Disposing can detach the views when the source goes away. Other
        /// sources are stored without a subscription.
        /// </summary>
        private void SetDataProvidersSource(IPWDataProvidersSource dataProvidersSource)
        {
            if (_dataProvidersSource is IPWDisposing oldSource)
            {
                oldSource.Disposing -= DataProvidersSource_Disposing;
            }

            _dataProvidersSource = dataProvidersSource;

            if (_dataProvidersSource is IPWDisposing newSource)
            {
                newSource.Disposing += DataProvidersSource_Disposing;
            }
        }

        private void SetPowerWizardLiveLayoutSetup(IPWLiveLayoutSetup powerWizardLiveLayoutSetup)
        {
            UnhookPowerWizardLiveLayoutSetup(_powerWizardLiveLayoutSetup);
            _powerWizardLiveLayoutSetup = powerWizardLiveLayoutSetup;
            HookPowerWizardLiveLayoutSetup(_powerWizardLiveLayoutSetup);
        }

        private void SetPowerWizardFrozen(IPWFrozen powerWizardFrozen)
        {
            _powerWizardFrozen = powerWizardFrozen;
        }

        /// <summary>
        /// Marks the entered view active and deactivates the previously active one. Entering the
        /// same view again only re-sets IsActive to true. A sender that is not an ISheetComponent
        /// clears the previous view's flag and leaves no view tracked.
        /// </summary>
        private void ComponentEnter(object sender, EventArgs e)
        {
            ISheetComponent sheetComponent = null;
            if (sender is ISheetComponent activeControl)
            {
                activeControl.IsActive = true;
                sheetComponent = activeControl;
            }

            if (sheetComponent != _previousActiveComponent)
            {
                if (_previousActiveComponent != null)
                {
                    _previousActiveComponent.IsActive = false;
                }

                _previousActiveComponent = sheetComponent;
            }
        }

        private void HookDiagram(IPWDiagram diagram)
        {
            if (diagram is IPWDisposing pwdiagram)
            {
                pwdiagram.Disposing += OnDiagramDisposing;
            }
        }

        private void UnhookDiagram(IPWDiagram diagram)
        {
            if (diagram is IPWDisposing pwdiagram)
            {
                pwdiagram.Disposing -= OnDiagramDisposing;
            }
        }

        /// <summary>
        /// A block may implement either, both or neither of the interfaces. Each is checked
        /// separately, and Unhook mirrors the same checks so every subscription added here can be
        /// removed.
        /// </summary>
        private void HookBlock(IPWBlock block)
        {
            if (block is INotifyPropertyChanged notify)
            {
                notify.PropertyChanged += OnBlockPropertyChanged;
            }

            if (block is IPWDisposing pwblock)
            {
                pwblock.Disposing += OnBlockDisposing;
            }
        }

        private void UnhookBlock(IPWBlock block)
        {
            if (block is INotifyPropertyChanged notify)
            {
                notify.PropertyChanged -= OnBlockPropertyChanged;
            }

            if (block is IPWDisposing pwblock)
            {
                pwblock.Disposing -= OnBlockDisposing;
            }
        }

        private void HookEfficiencyBlock(IPWEfficiencyBlock efficiencyBlock)
        {
            if (efficiencyBlock is INotifyPropertyChanged notify)
            {
                notify.PropertyChanged += OnEfficiencyBlockPropertyChanged;
            }

            if (efficiencyBlock is IPWDisposing pwEfficiencyBlock)
            {
                pwEfficiencyBlock.Disposing += OnEfficiencyBlockDisposing;
            }
        }

        private void UnhookEfficiencyBlock(IPWEfficiencyBlock efficiencyBlock)
        {
            if (efficiencyBlock is INotifyPropertyChanged notify)
            {
                notify.PropertyChanged -= OnEfficiencyBlockPropertyChanged;
            }

            if (efficiencyBlock is IPWDisposing pwEfficiencyBlock)
            {
                pwEfficiencyBlock.Disposing -= OnEfficiencyBlockDisposing;
            }
        }

        private void HookMeasurementPoint(IPWMeasurementPoint measurementPoint)
        {
            if (measurementPoint is INotifyPropertyChanged notify)
            {
                notify.PropertyChanged += OnMeasurementPointPropertyChanged;
            }

            if (measurementPoint is IPWDisposing pwMeasurementPoint)
            {
                pwMeasurementPoint.Disposing += OnMeasurementPointDisposing;
            }
        }

        private void UnhookMeasurementPoint(IPWMeasurementPoint measurementPoint)
        {
            if (measurementPoint is INotifyPropertyChanged notify)
            {
                notify.PropertyChanged -= OnMeasurementPointPropertyChanged;
            }

            if (measurementPoint is IPWDisposing pwMeasurementPoint)
            {
                pwMeasurementPoint.Disposing -= OnMeasurementPointDisposing;
            }
        }

        private void HookMeasurementMethod(IPWMeasurementMethod measurementMethod)
        {
            if (measurementMethod is INotifyPropertyChanged notify)
            {
                notify.PropertyChanged += OnMeasurementMethodPropertyChanged;
            }

            if (measurementMethod is IPWDisposing pwMeasurementMethod)
            {
                pwMeasurementMethod.Disposing += OnMeasurementMethodDisposing;
            }
        }

        private void UnhookMeasurementMethod(IPWMeasurementMethod measurementMethod)
        {
            if (measurementMethod is INotifyPropertyChanged notify)
            {
                notify.PropertyChanged -= OnMeasurementMethodPropertyChanged;
            }

            if (measurementMethod is IPWDisposing pwMeasurementMethod)
            {
                pwMeasurementMethod.Disposing -= OnMeasurementMethodDisposing;
            }
        }

        /// <summary>
        /// Only splitter 1 listens to SplitterMoving, because the drag start of the outer splitter
        /// needs special handling; splitter 2 only needs the final position.
        /// </summary>
        private void HookSplitContainers()
        {
            splitContainer1.SplitterMoved += OnSplitter1Moved;
            splitContainer1.SplitterMoving += OnSplitter1Moving;
            splitContainer2.SplitterMoved += OnSplitter2Moved;
        }

        private void UnhookSplitContainers()
        {
            splitContainer1.SplitterMoved -= OnSplitter1Moved;
            splitContainer1.SplitterMoving -= OnSplitter1Moving;
            splitContainer2.SplitterMoved -= OnSplitter2Moved;
        }

        private void HookPowerWizardLiveLayoutSetup(IPWLiveLayoutSetup powerWizardLiveLayoutSetup)
        {
            if (powerWizardLiveLayoutSetup is INotifyPropertyChanged notify)
            {
                notify.PropertyChanged += OnPowerWizardLiveLayoutSetupPropertyChanged;
            }
        }

        private void UnhookPowerWizardLiveLayoutSetup(IPWLiveLayoutSetup powerWizardLiveLayoutSetup)
        {
            if (powerWizardLiveLayoutSetup is INotifyPropertyChanged notify)
            {
                notify.PropertyChanged -= OnPowerWizardLiveLayoutSetupPropertyChanged;
            }
        }

        /// <summary>
        /// Only Name changes matter; the identifier is re-read from the stored block rather than
        /// from sender.
        /// </summary>
        private void OnBlockPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IPWBlock.Name):
                    SetIdentifier(_block?.Name);
                    break;
            }
        }

        private void OnEfficiencyBlockPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IPWEfficiencyBlock.Name):
                    SetIdentifier(_efficiencyBlock?.Name);
                    break;
            }
        }

        private void OnMeasurementPointPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IPWMeasurementPoint.Identifier):
                    SetIdentifier(_measurementPoint?.Identifier);
                    break;
                // A replaced measurement method is rehooked and the views are rebuilt with its
                // data slicer, reusing the stored frozen state.
                case nameof(IPWMeasurementPoint.MeasurementMethod):
                    SetMeasurementMethod(_measurementPoint);
                    SetupControl(_measurementMethod?.DataSlicer, _measurementPoint as IPWDisplaySetup, _measurementPoint as IPWMeterSetup, _measurementPoint as IPWDataProvidersSource, _measurementPoint as IPWLiveLayoutSetup, _measurementPoint?.Identifier, _powerWizardFrozen);
                    break;
            }
        }

        private void OnMeasurementMethodPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // A new data slicer on the current method rebuilds the views. The setup interfaces
                // still come from the stored measurement point.
                case nameof(IPWMeasurementMethod.DataSlicer):
                    SetupControl(_measurementMethod?.DataSlicer, _measurementPoint as IPWDisplaySetup, _measurementPoint as IPWMeterSetup, _measurementPoint as IPWDataProvidersSource, _measurementPoint as IPWLiveLayoutSetup, _measurementPoint?.Identifier, _powerWizardFrozen);
                    break;
            }
        }

        /// <summary>
        /// The Disposing handlers only remove this control's subscriptions from the sender. The
        /// stored field keeps referring to that object until the next Set… call replaces it.
        /// </summary>
        private void OnMeasurementMethodDisposing(object sender, EventArgs e)
        {
            UnhookMeasurementMethod(sender as IPWMeasurementMethod);
        }

        private void OnDiagramDisposing(object sender, EventArgs e)
        {
            UnhookDiagram(sender as IPWDiagram);
        }

        private void OnBlockDisposing(object sender, EventArgs e)
        {
            UnhookBlock(sender as IPWBlock);
        }

        private void OnEfficiencyBlockDisposing(object sender, EventArgs e)
        {
            UnhookEfficiencyBlock(sender as IPWEfficiencyBlock);
        }

        private void OnMeasurementPointDisposing(object sender, EventArgs e)
        {
            UnhookMeasurementPoint(sender as IPWMeasurementPoint);
        }

        /// <summary>
        /// Distance changes reposition the splitters, and LiveLayoutSetup changes rerun visibility.
        /// Both read the stored setup rather than sender.
        /// </summary>
        private void OnPowerWizardLiveLayoutSetupPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IPWLiveLayoutSetup.Splitter1Distance):
                case nameof(IPWLiveLayoutSetup.Splitter2Distance):
                    SetSplitterDistanceUI(_powerWizardLiveLayoutSetup);
                    break;
                case nameof(IPWLiveLayoutSetup.LiveLayoutSetup):
                    SetVisibilityUI(_powerWizardLiveLayoutSetup);
                    break;
            }
        }

        /// <summary>
        /// Runs only after a user drag started in OnSplitter1Moving; other moves of splitter 1 are
        /// ignored. Example: splitter at 270 in width 900 stores 30 percent.
        /// </summary>
        private void OnSplitter1Moved(object sender, SplitterEventArgs e)
        {
            if (!_splitter1Moving)
            {
                return;
            }

            if (_powerWizardLiveLayoutSetup != null)
            {
                // Unhooking around the write keeps OnPowerWizardLiveLayoutSetupPropertyChanged
                // from reacting to this control's own update and moving the splitters again.
                UnhookPowerWizardLiveLayoutSetup(_powerWizardLiveLayoutSetup);
                _powerWizardLiveLayoutSetup.Splitter1Distance = (double)splitContainer1.SplitterDistance / splitContainer1.Width * 100.0;
                HookPowerWizardLiveLayoutSetup(_powerWizardLiveLayoutSetup);

                UnhookPowerWizardLiveLayoutSetup(_powerWizardLiveLayoutSetup);
                // Splitter 2 is pushed back to its stored absolute position, so dragging splitter
                // 1 resizes only the middle panel. This uses the same formula as
                // SetSplitterDistanceUI.
                var splitter2Distance = (int)(splitContainer1.Width / 100.0 * _powerWizardLiveLayoutSetup.Splitter2Distance);
                splitContainer2.SplitterDistance = Math.Max(splitContainer2.Panel1MinSize, splitter2Distance - splitContainer1.SplitterDistance - splitContainer1.SplitterWidth);
                HookPowerWizardLiveLayoutSetup(_powerWizardLiveLayoutSetup);
            }
            // Undoes the fixed panel and suspended layout set up in OnSplitter1Moving, then clears
            // the drag flag.
            splitContainer2.FixedPanel = FixedPanel.None;
            splitContainer2.ResumeLayout(true);
            _splitter1Moving = false;
        }

        /// <summary>
        /// Ignored during a splitter 1 drag, because those inner moves are consequences of the
        /// outer drag. Otherwise the absolute position is stored as a percentage, e.g. (270 + 4 +
        /// 356) / 900 × 100 = 70.
        /// </summary>
        private void OnSplitter2Moved(object sender, SplitterEventArgs e)
        {
            if (_splitter1Moving)
            {
                return;
            }

            if (_powerWizardLiveLayoutSetup != null)
            {
                UnhookPowerWizardLiveLayoutSetup(_powerWizardLiveLayoutSetup);
                _powerWizardLiveLayoutSetup.Splitter2Distance = (double)(splitContainer1.SplitterDistance + splitContainer1.SplitterWidth + splitContainer2.SplitterDistance) / splitContainer1.Width * 100.0;
                HookPowerWizardLiveLayoutSetup(_powerWizardLiveLayoutSetup);
            }
        }

        /// <summary>
        /// SplitterMoving fires repeatedly during a drag, so only the first event sets things up.
        /// Fixing splitContainer2's right panel and suspending its layout keeps the meter side
        /// steady until OnSplitter1Moved resumes it.
        /// </summary>
        private void OnSplitter1Moving(object sender, SplitterCancelEventArgs e)
        {
            if (_splitter1Moving)
            {
                return;
            }

            _splitter1Moving = true;
            splitContainer2.FixedPanel = FixedPanel.Panel2;
            splitContainer2.SuspendLayout();
        }

        /// <summary>
        /// Detaching everything also clears and unsubscribes the stored data-provider source and
        /// layout setup, because SetupControl stores the nulls.
        /// </summary>
        private void DataProvidersSource_Disposing(object sender, EventArgs e)
        {
            SetupControl((IPWDataSlicer)null, null, null, null, null, null, null);
        }
    }
}
