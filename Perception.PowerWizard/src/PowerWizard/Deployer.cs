/*
 * Turns changes anywhere in a Power Wizard setup's object tree, the acquisition setup, the
 * hardware manager and the preferences into one DeployRequested event. SetupControl unhooks
 * everything reachable from the previous setup and walks the new one. Each Hook method subscribes
 * a handler and descends into the children, and a matching Unhook method undoes it. Dictionaries
 * remember the child hooked under each parent, so a replaced child can still be unhooked. The
 * handlers end in FireDeployRequested, which holds the event back while deferral is active and can
 * send it once deferral ends.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Threading;
using Perception.Common;
using Perception.Core.Property;
using Perception.ILO.Engine.Interfaces;
using Perception.PowerWizard.Data;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Shared;

namespace Perception.PowerWizard
{
    /// <summary>
    /// A single shared instance, reached through Instance. The private constructor subscribes to
    /// UpdatePerformanceManager.EndDeferUpdates, so withheld requests can be released when a bulk
    /// update finishes.
    /// </summary>
    internal class Deployer
    {
        #region Declarations

        /// <summary>
        /// These are the current setup and acquisition setup. SetupControl reads both to unhook the
        /// previous tree, so they must still reference the old objects when it is called.
        /// </summary>
        private IPWSetup _powerWizardSetup;
        private IAcquisitionSetup _acquisitionSetup;
        /// <summary>
        /// The last seen UseAcquisitionCycleSetup value. CheckIfCycleModeChanged compares against
        /// it and updates it.
        /// </summary>
        private bool _multiCylceMode;
        // event deferring
        private int _deployDeferCounter;
        /// <summary>
        /// Set when FireDeployRequested was called but held back. EndDeferDeploy and the end of an
        /// UpdatePerformanceManager action read it to decide whether a held request still has to be
        /// sent.
        /// </summary>
        private bool _notificationSupressed;
        // min fundamental frequency
        private bool _showMinFundamentalFrequencyChangedMessage;
        /// <summary>
        /// Baselines for CheckIfAverageModeChanged and CheckIfFluctuationModeChanged. They are
        /// first read from the preferences when the singleton is built and read again in
        /// SetupControl.
        /// </summary>
        private PWAveragingMode _averageMode = Preferences.Instance.AveragerSettings.Mode;
        private PWFluctuationMode _fluctuationMode = Preferences.Instance.FluctuationSettings.Mode;

        /// <summary>
        /// Keyed by connector. The wrapper holds the measurement point that was hooked for that
        /// connector plus its frequency state. OnBlockConnectorPropertyChanged needs the old entry
        /// to unhook a point the connector no longer exposes.
        /// </summary>
        private Dictionary<IPWBlockConnector, MeasurementPointWrapper> _dicMeasurementPoints = new Dictionary<IPWBlockConnector, MeasurementPointWrapper>();
        /// <summary>
        /// Each of these maps a parent to the child it was hooked with: method per point, cycle
        /// provider per point, config setup per method, channel list per info and info per setup.
        /// When a parent reports a change, its property already returns the new child, so the old
        /// one could not be reached and unhooked otherwise.
        /// </summary>
        private Dictionary<IPWMeasurementPoint, IPWMeasurementMethod> _dicMeasurementMethods = new Dictionary<IPWMeasurementPoint, IPWMeasurementMethod>();
        private Dictionary<IPWMeasurementPoint, IPWCycleProvider> _dicCycleProviderss = new Dictionary<IPWMeasurementPoint, IPWCycleProvider>();
        private Dictionary<IPWMeasurementMethod, IPWConfigSetup> _dicConfigSetups = new Dictionary<IPWMeasurementMethod, IPWConfigSetup>();
        private Dictionary<IPWConfigSetupInfo, IReadOnlyList<IPWChannel>> _dicChannels = new Dictionary<IPWConfigSetupInfo, IReadOnlyList<IPWChannel>>();
        private Dictionary<IPWConfigSetup, IPWConfigSetupInfo> _dicConfigInfo = new Dictionary<IPWConfigSetup, IPWConfigSetupInfo>(); 

        #endregion // Declarations

        #region Singleton

        private static object m_sLock = new object();
        private static Deployer s_Instance = null;

        public static Deployer Instance
        {
            get
            {
                // The unlocked test skips the lock once the instance exists. The second test
                // inside the lock stops two threads that both saw null from building two
                // instances.
                if (s_Instance == null)
                {
                    lock (m_sLock)
                    {
                        // double lock implementation for singleton
                        if (s_Instance == null)
                        {
                            s_Instance = new Deployer();
                        }
                    }
                }
                return s_Instance;
            }
        }

        /// <summary>
        /// Holds the per-connector state for the minimum fundamental frequency check. Current is
        /// the value last accepted, and Needed is the value last computed by
        /// UpdatedMinFundamentalNeeded. NaN in either one skips the comparison.
        /// </summary>
        private class MeasurementPointWrapper
        {
            internal MeasurementPointWrapper(IPWMeasurementPoint measurementPoint, IPWHardwareManager hardwareManager)
            {
                MeasurementPoint = measurementPoint;
                CurrentMinFundamentalFrequency = double.NaN;
                NeededMinFundamentalFrequency = double.NaN;
                OptionalFormulas = null;

                // Current is computed only when a hardware manager is available. Otherwise it
                // stays NaN, and the first message pass in FireDeployRequested copies Needed into
                // it without showing anything.
                if (hardwareManager != null)
                {
                    var optionalFormulas = MeasurementPoint?.MeasurementMethod?.OptionalFormulas;
                    if (optionalFormulas != null)
                    {
                        List<PWOptionalFormulas> list;
                        // The helper gets a copy of the formula collection. It returns the
                        // frequency and, through the out parameter, a list that
                        // FireDeployRequested later names in the message.
                        CurrentMinFundamentalFrequency = PowerWizardHelpers.GetMinFundamentalFrequency(new List<PWOptionalFormulas>(optionalFormulas), hardwareManager, out list);
                        OptionalFormulas = list;
                    }
                }
            }

            internal IPWMeasurementPoint MeasurementPoint { get; private set; }

            internal double CurrentMinFundamentalFrequency { get; set; }

            internal double NeededMinFundamentalFrequency { get; set; }

            internal List<PWOptionalFormulas> OptionalFormulas { get; set; }
        }

        #endregion Singleton

        /// <summary>
        /// The bool passed to DeployRequested is the createResultSheets argument that
        /// FireDeployRequested received.
        /// </summary>
        internal delegate void BoolEventHandler(object sender, bool value);

        internal event BoolEventHandler DeployRequested;

        private Deployer()
        {
            UpdatePerformanceManager.EndDeferUpdates += UpdatePerformanceManager_EndDeferUpdates;
        }

        /// <summary>
        /// Called when the UpdatePerformanceManager ends a deferred update with the given action
        /// flags. A held request is sent only when no action is still running.
        /// </summary>
        private void UpdatePerformanceManager_EndDeferUpdates(UpdatePerformanceManager.Action action)
        {
            // In this case _notificationSupressed is left set, so the held request is still owed.
            if (UpdatePerformanceManager.CurrentAction == UpdatePerformanceManager.Action.None && action == UpdatePerformanceManager.Action.AttachHarmonic) // Es muss noch eine Harmonic Datei zugeordnet werden
            {
                return;
            }

            if (UpdatePerformanceManager.CurrentAction == UpdatePerformanceManager.Action.None && _notificationSupressed)
            {
                // The action is tested bit by bit, so it can combine flags. For example, an action
                // that includes PowerWizardLoad or PowerWizardBindDiagram sets the local to true,
                // and the event is then raised with false. Any other finished action raises it
                // with true.
                var createResultSheets = (action & UpdatePerformanceManager.Action.PowerWizardLoad) == UpdatePerformanceManager.Action.PowerWizardLoad;
                createResultSheets |= (action &
                                        UpdatePerformanceManager.Action.PowerWizardBindDiagram) ==
                                        UpdatePerformanceManager.Action.PowerWizardBindDiagram;
                FireDeployRequested(!createResultSheets);
            }
        }

        /// <summary>
        /// Every change handler that deploys ends here. A request is held back rather than dropped
        /// while _deployDeferCounter is positive or an UpdatePerformanceManager action is running,
        /// and the flag records that one is owed. Several held calls collapse into one later
        /// request, and their createResultSheets arguments are not kept.
        /// </summary>
        internal void FireDeployRequested(bool createResultSheets = true)
        {
            if (_deployDeferCounter > 0)
            {
                _notificationSupressed = true;
                return;
            }
            if (UpdatePerformanceManager.CurrentAction != UpdatePerformanceManager.Action.None)
            {
                _notificationSupressed = true;
                return;
            }

            _notificationSupressed = false;

            DeployRequested?.Invoke(this, createResultSheets);

            // Meldung über geänderte MinFundamentalFrequency
            if (_showMinFundamentalFrequencyChangedMessage)
            {
                // For each enabled point with a method: if either value is NaN, Needed is adopted
                // without a message. Otherwise a differing pair produces one popup for that point,
                // and Needed then becomes Current in both cases. This way a given difference is
                // reported only once.
                foreach (var kvp in _dicMeasurementPoints)
                {
                    var wrapper = kvp.Value;
                    if (wrapper != null)
                    {
                        var mp = wrapper.MeasurementPoint;
                        if (mp != null && mp.Enabled)
                        {
                            var mm = mp.MeasurementMethod;
                            if (mm != null)
                            {
                                var neededMinFundamentalFrequency = wrapper.NeededMinFundamentalFrequency;
                                var currentMinFundamentalFrequency = wrapper.CurrentMinFundamentalFrequency;
                                if (double.IsNaN(neededMinFundamentalFrequency) || double.IsNaN(currentMinFundamentalFrequency))
                                {
                                    wrapper.CurrentMinFundamentalFrequency = wrapper.NeededMinFundamentalFrequency;
                                }
                                else
                                {
                                    if (!HelperMethods.DoubleCompare(currentMinFundamentalFrequency, neededMinFundamentalFrequency))
                                    {
                                        var optionalFormulasString = string.Empty;
                                        // Builds a quoted list joined by " & ". For example,
                                        // formulas named A and B give 'A' & 'B', and a single
                                        // formula gives just 'A'. The frequency is cast to int, so
                                        // 49.7 is shown as 49.
                                        foreach (var optionalFormula in wrapper.OptionalFormulas)
                                        {
                                            if (!string.IsNullOrEmpty(optionalFormulasString))
                                            {
                                                optionalFormulasString += " & ";
                                            }
                                            optionalFormulasString += "\'" + PowerWizardHelpers.GetOptionalFormulaName(optionalFormula) + "\'";
                                        }
                                        var message = string.Format(Properties.Resources.IDS_MESSAGE_MINFUNDAMENTAL_FREQ, optionalFormulasString, mp.Identifier, (int)neededMinFundamentalFrequency);
                                        NotificationManager.NotifyUser(NotificationType.PopupMessage, NotifyType.Information, System.Windows.Forms.Application.ProductName, message, message);
                                    }
                                    wrapper.CurrentMinFundamentalFrequency = wrapper.NeededMinFundamentalFrequency;
                                }
                            }
                        }
                    }
                }
                // The flag is cleared even if no point differed. Only the next
                // UpdatedMinFundamentalNeeded call that finds a change sets it again.
                _showMinFundamentalFrequencyChangedMessage = false;
            }
        }

        /// <summary>
        /// Opens a deferral scope. Scopes nest, and each must be closed by one EndDeferDeploy or
        /// one CancelDeploy. For example, two Begin calls followed by one End leave the counter at
        /// 1, so nothing is sent yet.
        /// </summary>
        internal void BeginDeferDeploy()
        {
            Interlocked.Increment(ref _deployDeferCounter);
        }

        /// <summary>
        /// Only the call that brings the counter to exactly 0 can release a held request. With
        /// fireEvent false, the owed request is discarded by clearing the flag. With true, it goes
        /// through FireDeployRequested, which holds it again if an UpdatePerformanceManager action
        /// is running.
        /// </summary>
        internal void EndDeferDeploy(bool fireEvent = true)
        {
            var lastCall = Interlocked.Decrement(ref _deployDeferCounter) == 0;
            if (lastCall && _notificationSupressed)
            {
                _notificationSupressed = false;
                if (fireEvent)
                {
                    FireDeployRequested();
                }
            }
        }

        /// <summary>
        /// Closes a deferral scope without touching the held flag, so an owed request is neither
        /// sent nor discarded here.
        /// </summary>
        internal void CancelDeploy()
        {
            Interlocked.Decrement(ref _deployDeferCounter);
        }

        #region PowerWizardSetup & AcquisitionSetup

        /// <summary>
        /// Switches the watched objects. The unhook calls must run before the fields are
        /// overwritten, because they reach the old diagram and hardware manager through
        /// _powerWizardSetup. Either argument may be null, and the null-conditional calls then skip
        /// that part.
        /// </summary>
        internal void SetupControl(IPWSetup powerWizardSetup, IAcquisitionSetup acquisitionSetup)
        {
            _powerWizardSetup?.UnhookPropertyChanged(OnSetupPropertyChanged);
            _acquisitionSetup?.UnhookPropertyChanged(OnAcquisitionSetupPropertyChanged);
            UnhookDiagram(_powerWizardSetup?.Diagram);
            UnhookHardwareManager(_powerWizardSetup?.PowerWizardHardwareManager);
            Preferences.Instance.UnhookPropertyChanged(OnPreferencesPropertyChanged);

            _powerWizardSetup = powerWizardSetup;
            _acquisitionSetup = acquisitionSetup;
            // The baselines are read again from the new setup and the preferences, so later checks
            // compare against these values. Setting them does not raise a request by itself.
            _multiCylceMode = _powerWizardSetup?.UseAcquisitionCycleSetup ?? false;
            _averageMode = Preferences.Instance.AveragerSettings.Mode;
            _fluctuationMode = Preferences.Instance.FluctuationSettings.Mode;

            _powerWizardSetup?.HookPropertyChanged(OnSetupPropertyChanged);
            _acquisitionSetup?.HookPropertyChanged(OnAcquisitionSetupPropertyChanged);
            HookDiagram(_powerWizardSetup?.Diagram);
            HookHardwareManager(_powerWizardSetup?.PowerWizardHardwareManager);
            // Preferences was unhooked above, so each call pairs one unhook with one hook on this
            // global object.
            Preferences.Instance.HookPropertyChanged(OnPreferencesPropertyChanged);
        }

        /// <summary>
        /// Averager and fluctuation changes deploy only when the mode differs from the stored
        /// baseline; other changes in those settings are ignored. Toggling fieldbus scalars always
        /// deploys, while their start index matters only while they are in use.
        /// </summary>
        private void OnPreferencesPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(Preferences.AveragerSettings):
                    if (CheckIfAverageModeChanged(Preferences.Instance.AveragerSettings))
                    {
                        FireDeployRequested();
                    }
                    break;
                case nameof(Preferences.FluctuationSettings):
                    if (CheckIfFluctuationModeChanged(Preferences.Instance.FluctuationSettings))
                    {
                        FireDeployRequested();
                    }
                    break;
                case nameof(Preferences.UseSetScalarFromFieldbus):
                {
                    FireDeployRequested();
                    break;
                }
                case nameof(Preferences.StartIndexSetScalarFromFieldbus):
                {
                    if (Preferences.Instance.UseSetScalarFromFieldbus)
                    {
                        FireDeployRequested();
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Toggling UseAcquisitionCycleSetup deploys only after a real change against the baseline.
        /// Any AcquisitionCycleProvider change always deploys.
        /// </summary>
        private void OnSetupPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IPWSetup.UseAcquisitionCycleSetup):
                    {
                        if (CheckIfCycleModeChanged(_powerWizardSetup, _acquisitionSetup))
                        {
                            FireDeployRequested();
                        }
                        break;
                    }
                case nameof(IPWSetup.AcquisitionCycleProvider):
                    {
                        FireDeployRequested();
                        break;
                    }
            }
        }

        /// <summary>
        /// Reacts to every property of the acquisition setup. Only a change in the PW setup's
        /// UseAcquisitionCycleSetup, found by CheckIfCycleModeChanged, leads to a request.
        /// </summary>
        private void OnAcquisitionSetupPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (CheckIfCycleModeChanged(_powerWizardSetup, _acquisitionSetup))
            {
                FireDeployRequested();
            }
        }

        /// <summary>
        /// Updates the baseline and reports whether it moved. For example, with a baseline of false
        /// and a setup now at true, it returns true and stores true, and an immediate second call
        /// returns false. If either setup is null, the baseline is kept and false is returned.
        /// </summary>
        private bool CheckIfCycleModeChanged(IPWSetup powerWizardSetup, IAcquisitionSetup acquisitionSetup)
        {
            var lastCylceMode = _multiCylceMode;
            if (acquisitionSetup != null && powerWizardSetup != null)
            {
                _multiCylceMode = powerWizardSetup.UseAcquisitionCycleSetup;
            }
            return lastCylceMode != _multiCylceMode;
        }

        /// <summary>
        /// Uses the same baseline pattern for the averaging mode. A null settings object keeps the
        /// stored mode and reports no change.
        /// </summary>
        private bool CheckIfAverageModeChanged(IPWAveragerSettings averagerSettings)
        {
            var lastAverageMode = _averageMode;
            if (averagerSettings != null)
            {
                _averageMode = averagerSettings.Mode;
            }
            return lastAverageMode != _averageMode;
        }

        /// <summary>
        /// The fluctuation-mode counterpart of CheckIfAverageModeChanged, with the same null
        /// handling.
        /// </summary>
        private bool CheckIfFluctuationModeChanged(IPWFluctuationSettings fluctuationSettings)
        {
            var lastFluctuationMode = _fluctuationMode;
            if (fluctuationSettings != null)
            {
                _fluctuationMode = fluctuationSettings.Mode;
            }
            return lastFluctuationMode != _fluctuationMode;
        }

        #endregion

        #region Diagram

        /// <summary>
        /// Starts the tree walk for a diagram. Blocks and efficiency blocks are hooked recursively,
        /// and each collection in UserDefinedFormulaNames gets the shared handler so that any edit
        /// there deploys. A null diagram hooks nothing.
        /// </summary>
        private void HookDiagram(IPWDiagram diagram)
        {
            if (diagram == null)
            {
                return;
            }
            diagram.HookPropertyChanged(OnDiagramPropertyChanged);
            HookBlocks(diagram.Blocks);
            HookEfficiencyBlocks(diagram.EfficiencyBlocks);

            // Änderung Formelname:
            foreach (var tmpDict in diagram.UserDefinedFormulaNames)
            {
                tmpDict.Value.CollectionChanged += UserDefinedFormulaNames_CollectionChanged;
            }
        }

        /// <summary>
        /// Mirror of HookDiagram. It has to receive the same diagram object that was hooked for the
        /// handlers to come off.
        /// </summary>
        private void UnhookDiagram(IPWDiagram diagram)
        {
            if (diagram == null)
            {
                return;
            }

            diagram.UnhookPropertyChanged(OnDiagramPropertyChanged);
            UnhookBlocks(diagram.Blocks);
            UnhookEfficiencyBlocks(diagram.EfficiencyBlocks);

            // Änderung Formelname:
            foreach (var tmpDict in diagram.UserDefinedFormulaNames)
            {
                tmpDict.Value.CollectionChanged -= UserDefinedFormulaNames_CollectionChanged;
            }
        }

        private void OnDiagramPropertyChanged(object sender, PropertyChangedEventArgs e)
        {

        }

        #endregion // Diagram

        #region Hardwaremanager

        private void HookHardwareManager(IPWHardwareManager hardwareManager)
        {
            if (hardwareManager == null)
            {
                return;
            }
            hardwareManager.HookPropertyChanged(OnHardwareManagerPropertyChanged);
        }

        private void UnhookHardwareManager(IPWHardwareManager hardwareManager)
        {
            if (hardwareManager == null)
            {
                return;
            }
            hardwareManager.UnhookPropertyChanged(OnHardwareManagerPropertyChanged);
        }

        /// <summary>
        /// A new realtime formula database always deploys. A new fast sample rate deploys only when
        /// UpdatedMinFundamentalNeeded finds a point whose minimum fundamental frequency would
        /// change, and in that case it also arms the message shown after the request.
        /// </summary>
        private void OnHardwareManagerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IPWHardwareProvider.RealTimeFormulaDatabase):
                    {
                        FireDeployRequested();
                        break;
                    }
                case nameof(IPWHardwareManager.AcquisitionSampleRateFast):
                    {
                        if (UpdatedMinFundamentalNeeded())
                        {
                            _showMinFundamentalFrequencyChangedMessage = true;
                            FireDeployRequested();
                        }
                        break;
                    }

            }
        }

        /// <summary>
        /// Recomputes Needed and the formula list for every enabled point that has a method, using
        /// the current hardware manager. Returns true if at least one pair of known values differs
        /// under HelperMethods.DoubleCompare. Needed is stored even when the result is false, and a
        /// point whose Current is NaN never causes true.
        /// </summary>
        private bool UpdatedMinFundamentalNeeded()
        {
            bool changed = false;
            foreach (var kvp in _dicMeasurementPoints)
            {
                var wrapper = kvp.Value;
                if (wrapper != null)
                {
                    var mp = wrapper.MeasurementPoint;
                    if (mp != null && mp.Enabled)
                    {
                        var mm = mp.MeasurementMethod;
                        if (mm != null)
                        {
                            List<PWOptionalFormulas> list;
                            var neededMinFundamentalFrequency = PowerWizardHelpers.GetMinFundamentalFrequency(new List<PWOptionalFormulas>(mm.OptionalFormulas), _powerWizardSetup?.PowerWizardHardwareManager, out list);
                            wrapper.NeededMinFundamentalFrequency = neededMinFundamentalFrequency;
                            wrapper.OptionalFormulas = list;
                            var currentMinFundamentalFrequency = wrapper.CurrentMinFundamentalFrequency;
                            if (!double.IsNaN(neededMinFundamentalFrequency) && !double.IsNaN(currentMinFundamentalFrequency))
                            {
                                if (!HelperMethods.DoubleCompare(currentMinFundamentalFrequency, neededMinFundamentalFrequency))
                                {
                                    changed = true;
                                }
                            }
                        }
                    }
                }
            }
            return changed;
        }

        #endregion // Hardwaremanager

        #region Blocks

        /// <summary>
        /// Subscribes to the collection before hooking the current items, so later additions and
        /// removals are tracked as well.
        /// </summary>
        private void HookBlocks(ObservableCollection<IPWBlock> blocks)
        {
            if (blocks != null)
            {
                blocks.CollectionChanged += OnBlocksCollectionChanged;
                foreach (var mbb in blocks)
                {
                    HookBlock(mbb);
                }
            }
        }

        private void UnhookBlocks(ObservableCollection<IPWBlock> blocks)
        {
            if (blocks != null)
            {
                blocks.CollectionChanged -= OnBlocksCollectionChanged;
                foreach (var mbb in blocks)
                {
                    UnhookBlock(mbb);
                }
            }
        }

        /// <summary>
        /// OldItems are unhooked before NewItems are hooked, so a Replace or Move that carries the
        /// same block in both lists ends with it hooked once. A Reset arrives with both lists null,
        /// so nothing is unhooked or hooked and no request follows.
        /// </summary>
        private void OnBlocksCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var changed = false;
            if (e?.OldItems != null)
            {
                foreach (var item in e.OldItems)
                {
                    UnhookBlock(item as IPWBlock);
                    changed = true;
                }
            }
            if (e?.NewItems != null)
            {
                foreach (var item in e.NewItems)
                {
                    HookBlock(item as IPWBlock);
                    changed = true;
                }
            }
            if (changed)
            {
                FireDeployRequested();
            }
        }

        /// <summary>
        /// Hooks the block's own changes and both connector collections. A null block passes
        /// through to the connector helpers, which accept null.
        /// </summary>
        private void HookBlock(IPWBlock block)
        {
            block?.HookPropertyChanged(OnBlockPropertyChanged);

            HookConnectors(block?.Inputs);
            HookConnectors(block?.Outputs);
        }

        private void UnhookBlock(IPWBlock block)
        {
            block?.UnhookPropertyChanged(OnBlockPropertyChanged);

            UnhookConnectors(block?.Inputs);
            UnhookConnectors(block?.Outputs);
        }

        /// <summary>
        /// Only renaming a block deploys. Structural changes arrive through the collection
        /// handlers.
        /// </summary>
        private void OnBlockPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IPWBlock.Name):
                    {
                        FireDeployRequested();
                        break;
                    }
            }
        }

        private void HookConnectors(ObservableCollection<IPWBlockConnector> connectors)
        {
            if (connectors != null)
            {
                connectors.CollectionChanged += OnConnectorsCollectionChanged;
                foreach (var mbbc in connectors)
                {
                    HookConnector(mbbc);
                }
            }
        }

        private void UnhookConnectors(ObservableCollection<IPWBlockConnector> connectors)
        {
            if (connectors != null)
            {
                connectors.CollectionChanged -= OnConnectorsCollectionChanged;
                foreach (var mbbc in connectors)
                {
                    UnhookConnector(mbbc);
                }
            }
        }

        /// <summary>
        /// Uses the same remove-then-add logic as OnBlocksCollectionChanged, applied to a block's
        /// inputs or outputs.
        /// </summary>
        private void OnConnectorsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var changed = false;
            if (e?.OldItems != null)
            {
                foreach (var item in e.OldItems)
                {
                    UnhookConnector(item as IPWBlockConnector);
                    changed = true;
                }
            }
            if (e?.NewItems != null)
            {
                foreach (var item in e.NewItems)
                {
                    HookConnector(item as IPWBlockConnector);
                    changed = true;
                }
            }
            if (changed)
            {
                FireDeployRequested();
            }
        }

        /// <summary>
        /// Every hook replaces the connector's wrapper with a new one. Its frequency state restarts
        /// from the point's current formulas and whatever hardware manager is available at that
        /// moment.
        /// </summary>
        private void HookConnector(IPWBlockConnector blockConnector)
        {
            blockConnector?.HookPropertyChanged(OnBlockConnectorPropertyChanged);

            if (blockConnector != null)
            {
                _dicMeasurementPoints[blockConnector] = new MeasurementPointWrapper(blockConnector.MeasurementPoint, _powerWizardSetup?.PowerWizardHardwareManager);
            }
            HookMeasurementPoint(blockConnector?.MeasurementPoint);
        }

        /// <summary>
        /// The point is unhooked while the connector still reports it, and the wrapper entry is
        /// dropped afterwards.
        /// </summary>
        private void UnhookConnector(IPWBlockConnector blockConnector)
        {
            blockConnector?.UnhookPropertyChanged(OnBlockConnectorPropertyChanged);

            UnhookMeasurementPoint(blockConnector?.MeasurementPoint);
            if (blockConnector != null)
            {
                _dicMeasurementPoints.Remove(blockConnector);
            }
        }

        /// <summary>
        /// A swapped measurement point is found again through the wrapper stored for the connector,
        /// because the connector already returns the new point.
        /// </summary>
        private void OnBlockConnectorPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IPWBlockConnector.MeasurementPoint):
                    {
                        var iMbbConnector = sender as IPWBlockConnector;
                        if (iMbbConnector != null)
                        {
                            // The connector must have been hooked before this, or the dictionary
                            // indexer throws KeyNotFoundException.
                            UnhookMeasurementPoint(_dicMeasurementPoints[iMbbConnector].MeasurementPoint);
                            HookMeasurementPoint(iMbbConnector.MeasurementPoint);
                            // A new wrapper is built for the new point, so its Current value is
                            // taken fresh and no frequency message compares it against the
                            // previous point.
                            _dicMeasurementPoints[iMbbConnector] = new MeasurementPointWrapper(iMbbConnector.MeasurementPoint, _powerWizardSetup?.PowerWizardHardwareManager);
                        }
                        FireDeployRequested();
                        break;

                    }
                case nameof(IPWBlockConnector.Name):
                    {
                        FireDeployRequested();
                        break;
                    }
            }
        }

        #endregion // Blocks

        #region Measurementpoints

        /// <summary>
        /// Records the point's current method and cycle provider before hooking them, so they can
        /// be unhooked after being replaced. The cycle provider and UserDefinedFormulaNames are
        /// used without null checks, so a hooked point must expose both.
        /// </summary>
        private void HookMeasurementPoint(IPWMeasurementPoint measurementPoint)
        {
            if (measurementPoint == null)
            {
                return;
            }

            measurementPoint.HookPropertyChanged(OnMeasurementPointPropertyChanged);
            _dicMeasurementMethods[measurementPoint] = measurementPoint.MeasurementMethod;
            HookMeasurementMethod(measurementPoint.MeasurementMethod);

            _dicCycleProviderss[measurementPoint] = measurementPoint.CycleProvider;
            HookCycleProvider(measurementPoint.CycleProvider);

            measurementPoint.UserDefinedFormulaNames.CollectionChanged += UserDefinedFormulaNames_CollectionChanged;
        }

        /// <summary>
        /// Unhooks the method and cycle provider that the point exposes now, then forgets the
        /// recorded entries.
        /// </summary>
        private void UnhookMeasurementPoint(IPWMeasurementPoint measurementPoint)
        {
            if (measurementPoint == null)
            {
                return;
            }

            measurementPoint.UnhookPropertyChanged(OnMeasurementPointPropertyChanged);
            UnhookMeasurementMethod(measurementPoint.MeasurementMethod);
            _dicMeasurementMethods.Remove(measurementPoint);

            UnhookCycleProvider(measurementPoint.CycleProvider);
            _dicCycleProviderss.Remove(measurementPoint);

            measurementPoint.UserDefinedFormulaNames.CollectionChanged -= UserDefinedFormulaNames_CollectionChanged;
        }

        /// <summary>
        /// When the method or cycle provider is swapped, the recorded old child is unhooked, the
        /// new one is hooked and the record is updated. Enabling, disabling or renaming a point
        /// deploys directly. A request follows even when the sender is not a measurement point.
        /// </summary>
        private void OnMeasurementPointPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IPWMeasurementPoint.MeasurementMethod):
                    {
                        var iMbbMeasurementPoint = sender as IPWMeasurementPoint;
                        if (iMbbMeasurementPoint != null)
                        {
                            UnhookMeasurementMethod(_dicMeasurementMethods[iMbbMeasurementPoint]);
                            HookMeasurementMethod(iMbbMeasurementPoint.MeasurementMethod);
                            _dicMeasurementMethods[iMbbMeasurementPoint] = iMbbMeasurementPoint.MeasurementMethod;
                        }
                        FireDeployRequested();
                        break;
                    }
                case nameof(IPWMeasurementPoint.CycleProvider):
                    {
                        var iMbbMeasurementPoint = sender as IPWMeasurementPoint;
                        if (iMbbMeasurementPoint != null)
                        {
                            UnhookCycleProvider(_dicCycleProviderss[iMbbMeasurementPoint]);
                            HookCycleProvider(iMbbMeasurementPoint.CycleProvider);
                            _dicCycleProviderss[iMbbMeasurementPoint] = iMbbMeasurementPoint.CycleProvider;
                        }
                        FireDeployRequested();
                        break;
                    }
                case nameof(IPWMeasurementPoint.Enabled):
                case nameof(IPWMeasurementPoint.Name):
                    {
                        FireDeployRequested();
                        break;
                    }

            }
        }

        /// <summary>
        /// Besides the property handler, this watches the optional formulas and selected harmonics
        /// channels collections. Both are used without a null check, so a hooked method must expose
        /// them. The config setup is recorded before it is hooked.
        /// </summary>
        private void HookMeasurementMethod(IPWMeasurementMethod measurementMethod)
        {
            measurementMethod?.HookPropertyChanged(OnMeasurementMethodPropertyChanged);

            if (measurementMethod != null)
            {
                _dicConfigSetups[measurementMethod] = measurementMethod.ConfigSetup;
                var optionalFormulas = measurementMethod.OptionalFormulas;
                optionalFormulas.CollectionChanged += OnMeasurementMethodOptionalFormulasCollectionChanged;

                var selectedHarmonicsChannels = measurementMethod.SelectedHarmonicsChannels;
                selectedHarmonicsChannels.CollectionChanged += OnMeasurementMethodSelectedHarmonicsChannelsCollectionChanged;
            }
            HookConfigSetup(measurementMethod?.ConfigSetup);
        }

        /// <summary>
        /// Reverse of HookMeasurementMethod. The config setup is unhooked before the method's
        /// record is removed.
        /// </summary>
        private void UnhookMeasurementMethod(IPWMeasurementMethod measurementMethod)
        {
            measurementMethod?.UnhookPropertyChanged(OnMeasurementMethodPropertyChanged);

            UnhookConfigSetup(measurementMethod?.ConfigSetup);
            if (measurementMethod != null)
            {
                var optionalFormulas = measurementMethod.OptionalFormulas;
                optionalFormulas.CollectionChanged -= OnMeasurementMethodOptionalFormulasCollectionChanged;

                var selectedHarmonicsChannels = measurementMethod.SelectedHarmonicsChannels;
                selectedHarmonicsChannels.CollectionChanged -= OnMeasurementMethodSelectedHarmonicsChannelsCollectionChanged;

                _dicConfigSetups.Remove(measurementMethod);
            }
        }

        /// <summary>
        /// Cases are matched by property name only, so they fire for any method that raises a
        /// property of that name. Settings deploy only while the method's optional formulas contain
        /// the matching entry: DQ0 settings need Dq0ZeroTransformation, space vector settings need
        /// AlphaBetaTransformation, and the rated fundamental frequency needs Harmonics.
        /// </summary>
        private void OnMeasurementMethodPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IPWMeasurementMethod.ConfigSetup):
                    {
                        var iMbbMeasurementMethod = sender as IPWMeasurementMethod;
                        if (iMbbMeasurementMethod != null)
                        {
                            // The previous config setup is taken from _dicConfigSetups, since the
                            // method already returns the new one. The entry must exist, or the
                            // indexer throws.
                            UnhookConfigSetup(_dicConfigSetups[iMbbMeasurementMethod]);
                            HookConfigSetup(iMbbMeasurementMethod.ConfigSetup);
                            _dicConfigSetups[iMbbMeasurementMethod] = iMbbMeasurementMethod.ConfigSetup;
                        }
                        FireDeployRequested();
                        break;
                    }
                case nameof(IPWMeasurementMethod.HarmonicsRatedFundamentalFrequency):
                    {
                        var iMbbMeasurementMethod = sender as IPWMeasurementMethod;
                        if (iMbbMeasurementMethod != null && iMbbMeasurementMethod.OptionalFormulas.Contains(PWOptionalFormulas.Harmonics))
                        {
                            FireDeployRequested();
                        }
                        break;
                    }
                case nameof(IPWGearboxMeasurementMethod.MeasureAtA):
                    {
                        FireDeployRequested();
                        break;
                    }
                case nameof(IDQ0Settings.ComputeMean):
                case nameof(IDQ0Settings.IsMechanicalReferenceAngle):
                case nameof(IDQ0Settings.SelectedMechanicalConnectorProperties):
                case nameof(IDQ0Settings.SelectedOtherFormula):
                case nameof(IDQ0Settings.AlignAxis):
                    {
                        var iMbbMeasurementMethod = sender as IPWMeasurementMethod;
                        if (iMbbMeasurementMethod != null && iMbbMeasurementMethod.OptionalFormulas.Contains(PWOptionalFormulas.Dq0ZeroTransformation))
                        {
                            FireDeployRequested();
                        }
                        break;
                    }
                case nameof(IDQ0Settings.ComputeDQVoltages):
                case nameof(IDQ0Settings.ComputeDQCurrents):
                case nameof(IDQ0Settings.ComputeZeroCurrents):
                case nameof(IDQ0Settings.ComputeZeroVoltages):
                    {
                        var iMbbMeasurementMethod = sender as IPWMeasurementMethod;
                        if (iMbbMeasurementMethod != null && iMbbMeasurementMethod.OptionalFormulas.Contains(PWOptionalFormulas.Dq0ZeroTransformation))
                        {
                            FireDeployRequested();
                        }
                        break;
                    }
                case nameof(ISpaceVectorSettings.CalculateCurrentBeta):
                case nameof(ISpaceVectorSettings.CalculateCurrentAlpha):
                case nameof(ISpaceVectorSettings.CalculateCurrentAngle):
                case nameof(ISpaceVectorSettings.CalculateVoltageAngle):

                    {
                        var iMbbMeasurementMethod = sender as IPWMeasurementMethod;
                        if (iMbbMeasurementMethod != null && iMbbMeasurementMethod.OptionalFormulas.Contains(PWOptionalFormulas.AlphaBetaTransformation))
                        {
                            FireDeployRequested();
                        }
                        break;
                    }

            }
        }

        /// <summary>
        /// A change in the formula set is passed to the minimum frequency helper, so the frequency
        /// is recomputed first. The request is sent whether or not the frequency changed, and a
        /// change only arms the message.
        /// </summary>
        private void OnMeasurementMethodOptionalFormulasCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {

            if (UpdatedMinFundamentalNeeded())
            {
                _showMinFundamentalFrequencyChangedMessage = true;
            }
            FireDeployRequested();
        }

        private void OnMeasurementMethodSelectedHarmonicsChannelsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            FireDeployRequested();
        }

        #endregion // Measurementpoints

        #region ConfigSetup

        /// <summary>
        /// Unhooking first means the info recorded under an earlier call, along with its channels,
        /// is unhooked before the current info is recorded and hooked.
        /// </summary>
        private void HookConfigSetup(IPWConfigSetup configSetup)
        {
            UnhookConfigSetup(configSetup);
            if (configSetup != null)
            {
                _dicConfigInfo[configSetup] = configSetup.ConfigSetupInfo;
            }

            configSetup?.HookPropertyChanged(OnConfigSetupPropertyChanged);
            HookConfigSetupInfo(configSetup?.ConfigSetupInfo);
        }

        /// <summary>
        /// Unhooks the info recorded in _dicConfigInfo, not the one the setup exposes now. Without
        /// a record, only the setup's own handler is removed.
        /// </summary>
        private void UnhookConfigSetup(IPWConfigSetup configSetup)
        {
            configSetup?.UnhookPropertyChanged(OnConfigSetupPropertyChanged);
            if (configSetup != null)
            {
                if (_dicConfigInfo.ContainsKey(configSetup))
                {
                    var configInfo = _dicConfigInfo[configSetup];
                    _dicConfigInfo.Remove(configSetup);
                    UnhookConfigSetupInfo(configInfo);
                    
                }
            }
        }

        private void OnConfigSetupPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// The channel list is recorded per info so that it can still be unhooked after the info
        /// swaps in a new list.
        /// </summary>
        private void HookConfigSetupInfo(IPWConfigSetupInfo configSetupInfo)
        {
            configSetupInfo?.HookPropertyChanged(OnConfigSetupInfoPropertyChanged);

            if (configSetupInfo != null)
            {
                var channels = configSetupInfo.Channels;
                _dicChannels[configSetupInfo] = channels;
                HookChannels(channels);
            }
        }

        /// <summary>
        /// Uses the recorded channel list. The entry is removed even if it is missing, which
        /// Dictionary.Remove allows.
        /// </summary>
        private void UnhookConfigSetupInfo(IPWConfigSetupInfo configSetupInfo)
        {
            configSetupInfo?.UnhookPropertyChanged(OnConfigSetupInfoPropertyChanged);
            if (configSetupInfo != null)
            {
                if (_dicChannels.ContainsKey(configSetupInfo))
                {
                    UnhookChannels(_dicChannels[configSetupInfo]);
                }
                _dicChannels.Remove(configSetupInfo);
            }
        }

        /// <summary>
        /// A new channel list replaces the old one: the recorded list is unhooked, the new one is
        /// hooked and recorded, and then a request follows. The info must have been hooked first,
        /// or the indexer throws.
        /// </summary>
        private void OnConfigSetupInfoPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IPWConfigSetupInfo.Channels):
                {
                    var iConfigSetupInfo = sender as IPWConfigSetupInfo;
                    if (iConfigSetupInfo != null)
                    {
                        UnhookChannels(_dicChannels[iConfigSetupInfo]);
                        HookChannels(iConfigSetupInfo?.Channels);
                        _dicChannels[iConfigSetupInfo] = iConfigSetupInfo?.Channels;
                    }

                    FireDeployRequested();
                    break;
                }
            }
        }

        #endregion // ConfigSetup

        #region Channels

        private void HookChannels(IReadOnlyList<IPWChannel> channels)
        {
            if (channels != null)
            {
                foreach (var channel in channels)
                {
                    HookChannel(channel);
                }
            }
        }

        private void UnhookChannels(IReadOnlyList<IPWChannel> channels)
        {
            if (channels != null)
            {
                foreach (var channel in channels)
                {
                    UnhookChannel(channel);
                }
            }
        }

        private void HookChannel(IPWChannel channel)
        {
            channel?.HookPropertyChanged(OnChannelPropertyChanged);
        }

        private void UnhookChannel(IPWChannel channel)
        {
            channel?.UnhookPropertyChanged(OnChannelPropertyChanged);
        }

        /// <summary>
        /// Only UseReferencePulse changes on a channel deploy.
        /// </summary>
        private void OnChannelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IPWDigitalSpeedChannel.UseReferencePulse):
                    {
                        FireDeployRequested();
                        break;
                    }
            }
        }

        #endregion // Channels

        #region CylceProvider

        /// <summary>
        /// There is no null check here, so callers must pass a non-null provider.
        /// </summary>
        private void HookCycleProvider(IPWCycleProvider cycleProvider)
        {
            cycleProvider.HookPropertyChanged(OnCycleProviderPropertyChanged);
        }

        private void UnhookCycleProvider(IPWCycleProvider cycleProvider)
        {
            cycleProvider.UnhookPropertyChanged(OnCycleProviderPropertyChanged);
        }

        /// <summary>
        /// A detector's Source and a link's Link come from different interfaces but share this
        /// handler, and a change to either deploys.
        /// </summary>
        private void OnCycleProviderPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IPWCycleDetector.Source):
                case nameof(IPWCycleProviderLink.Link):
                    {
                        FireDeployRequested();
                        break;
                    }
            }
        }

        #endregion // CylceProvider

        #region EfficiencyBlocks

        /// <summary>
        /// Uses the same pattern as HookBlocks, applied to the diagram's efficiency blocks.
        /// </summary>
        private void HookEfficiencyBlocks(ObservableCollection<IPWEfficiencyBlock> efficiencyBlocks)
        {
            if (efficiencyBlocks != null)
            {
                efficiencyBlocks.CollectionChanged += OnEfficiencyBlocksCollectionChanged;
                foreach (var mbbEfficiencyBlock in efficiencyBlocks)
                {
                    HookEfficiencyBlock(mbbEfficiencyBlock);
                }
            }
        }

        private void UnhookEfficiencyBlocks(ObservableCollection<IPWEfficiencyBlock> efficiencyBlocks)
        {
            if (efficiencyBlocks != null)
            {
                efficiencyBlocks.CollectionChanged -= OnEfficiencyBlocksCollectionChanged;
                foreach (var mbbEfficiencyBlock in efficiencyBlocks)
                {
                    UnhookEfficiencyBlock(mbbEfficiencyBlock);
                }
            }
        }

        /// <summary>
        /// Uses the remove-then-add handling from blocks. Reset events carry no items and trigger
        /// nothing.
        /// </summary>
        private void OnEfficiencyBlocksCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var changed = false;
            if (e?.OldItems != null)
            {
                foreach (var item in e.OldItems)
                {
                    UnhookEfficiencyBlock(item as IPWEfficiencyBlock);
                    changed = true;
                }
            }
            if (e?.NewItems != null)
            {
                foreach (var item in e.NewItems)
                {
                    HookEfficiencyBlock(item as IPWEfficiencyBlock);
                    changed = true;
                }
            }
            if (changed)
            {
                FireDeployRequested();
            }
        }

        /// <summary>
        /// Hooks name and direction changes, both item collections, the block's formula-name
        /// collection and its optional formulas. UserDefinedFormulaNames and OptionalFormulas are
        /// used without null checks.
        /// </summary>
        private void HookEfficiencyBlock(IPWEfficiencyBlock efficiencyBlock)
        {
            if (efficiencyBlock == null)
            {
                return;
            }

            efficiencyBlock.HookPropertyChanged(OnEfficiencyBlockPropertyChanged);
            HookEfficiencyItems(efficiencyBlock.Inputs);
            HookEfficiencyItems(efficiencyBlock.Outputs);

            // Änderung Formelname:
            efficiencyBlock.UserDefinedFormulaNames.CollectionChanged += UserDefinedFormulaNames_CollectionChanged;

            var optionalFormulas = efficiencyBlock.OptionalFormulas;
            optionalFormulas.CollectionChanged += OnEfficiencyBlockOptionalFormulasCollectionChanged;
        }

        private void UnhookEfficiencyBlock(IPWEfficiencyBlock efficiencyBlock)
        {
            if (efficiencyBlock == null)
            {
                return;
            }

            efficiencyBlock.UnhookPropertyChanged(OnEfficiencyBlockPropertyChanged);
            UnhookEfficiencyItems(efficiencyBlock.Inputs);
            UnhookEfficiencyItems(efficiencyBlock.Outputs);

            // Änderung Formelname:
            efficiencyBlock.UserDefinedFormulaNames.CollectionChanged -= UserDefinedFormulaNames_CollectionChanged;

            var optionalFormulas = efficiencyBlock.OptionalFormulas;
            optionalFormulas.CollectionChanged -= OnEfficiencyBlockOptionalFormulasCollectionChanged;
        }

        /// <summary>
        /// Renames and changes of EfficiencyDirectionCalculation deploy.
        /// </summary>
        private void OnEfficiencyBlockPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IPWEfficiencyBlock.Name):
                case nameof(IPWEfficiencyBlock.EfficiencyDirectionCalculation):

                    {
                        FireDeployRequested();
                        break;
                    }
            }
        }

        #region Änderung Formelname

        /// <summary>
        /// Shared by the diagram, measurement points and efficiency blocks. Any edit to one of
        /// their formula-name collections deploys.
        /// </summary>
        private void UserDefinedFormulaNames_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            FireDeployRequested();
        }
        #endregion

        /// <summary>
        /// Unlike the measurement method's counterpart, no frequency check runs here, and every
        /// change deploys.
        /// </summary>
        private void OnEfficiencyBlockOptionalFormulasCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            FireDeployRequested();
        }



        #endregion // EfficiencyBlocks

        #region EfficiencyItems

        /// <summary>
        /// Handles the inputs and outputs of an efficiency block. They are tracked like connectors
        /// but without per-item records.
        /// </summary>
        private void HookEfficiencyItems(ObservableCollection<IPWEfficiencyItem> efficiencyItems)
        {
            if (efficiencyItems != null)
            {
                efficiencyItems.CollectionChanged += OnEfficiencyItemsCollectionChanged;
                foreach (var mbbEfficiencyItem in efficiencyItems)
                {
                    HookEfficiencyItem(mbbEfficiencyItem);
                }
            }
        }

        private void UnhookEfficiencyItems(ObservableCollection<IPWEfficiencyItem> efficiencyItems)
        {
            if (efficiencyItems != null)
            {
                efficiencyItems.CollectionChanged -= OnEfficiencyItemsCollectionChanged;
                foreach (var mbbEfficiencyItem in efficiencyItems)
                {
                    UnhookEfficiencyItem(mbbEfficiencyItem);
                }
            }
        }

        /// <summary>
        /// Uses the same remove-then-add logic as the other collection handlers.
        /// </summary>
        private void OnEfficiencyItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var changed = false;
            if (e?.OldItems != null)
            {
                foreach (var item in e.OldItems)
                {
                    UnhookEfficiencyItem(item as IPWEfficiencyItem);
                    changed = true;
                }
            }
            if (e?.NewItems != null)
            {
                foreach (var item in e.NewItems)
                {
                    HookEfficiencyItem(item as IPWEfficiencyItem);
                    changed = true;
                }
            }
            if (changed)
            {
                FireDeployRequested();
            }
        }

        private void HookEfficiencyItem(IPWEfficiencyItem efficiencyItem)
        {
            efficiencyItem?.HookPropertyChanged(OnEfficiencyItemPropertyChanged);

        }

        private void UnhookEfficiencyItem(IPWEfficiencyItem efficiencyItem)
        {
            efficiencyItem?.UnhookPropertyChanged(OnEfficiencyItemPropertyChanged);
        }

        /// <summary>
        /// Only renaming an item deploys.
        /// </summary>
        private void OnEfficiencyItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IPWEfficiencyItem.Name):
                    {
                        FireDeployRequested();
                        break;
                    }
            }
        }

        #endregion // EfficiencyItems
    }
}
