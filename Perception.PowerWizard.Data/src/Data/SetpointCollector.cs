/*
 * Turns timed data slices into complete setpoints and hands them to setpoint processors and
 * NewSetpoints subscribers. A data slicer calls DataAvailable for each slice, and the collector
 * reads every setpoint-type provider. It builds one PWSetpoint per trigger time shared across
 * signals and keeps only setpoints that every signal could fill. It then adds last values from CAN
 * and temperature providers and measurement-uncertainty values. _lastHandledSetpoint carries the
 * newest emitted time between slices so triggers are not reported twice, and Starting resets it.
 * SetupControl wires in the slicer and hardware manager, whose acquisition state starts and stops
 * the slicer.
 */
using Perception.Common;
using Perception.Core.Diagnostics;
using Perception.Core.Property;
using Perception.FormulaDatabase;
using Perception.PowerWizard.Data.DataHandling;
using Perception.PowerWizard.Data.Properties;
using Perception.PowerWizard.Interfaces;
using Perception.SetpointData;
using Perception.SetpointData.Interfaces;
using Perception.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;

namespace Perception.PowerWizard.Data
{
    internal class SetpointCollector: IPWDataConsumer, IDisposable
    {
        private IPWDataSlicer _dataSlicer;
        private IPWHardwareManager _powerWizardHardwareManager;
        /// <summary>
        /// Triggers at or within this many seconds after the last handled setpoint count as already
        /// handled and are skipped.
        /// </summary>
        private const double TRIGGERDELTA = 0.1; //sec
        private IPWSetpointManager _manager;
        /// <summary>
        /// Counts slices that raised warnings; once it reaches MAXASSERTCOUNT, AssertWarningCounted
        /// stays silent until Starting resets it.
        /// </summary>
        private int _assertCounter;
        private const int MAXASSERTCOUNT = 5;
        /// <summary>
        /// Minimum spacing between emitted setpoints; a complete setpoint closer than this to the
        /// last handled one is dropped with a warning.
        /// </summary>
        private const double SETPOINTDELTA = 0.5d; //sec
        /// <summary>
        /// Set for the duration of DataAvailable so that an overlapping call is dropped instead of
        /// working on the same state at the same time.
        /// </summary>
        private bool _reentranceHandling;

        internal delegate void NewSetpointsDelegate(List<ISetpoint> newPoints);

        internal event NewSetpointsDelegate NewSetpoints;

        private ObservableCollection<ISetpointProcessor> _setpointProcessors = new ObservableCollection<ISetpointProcessor>();
        /// <summary>
        /// Time of the newest emitted setpoint, NaN before the first one of a run; it filters old
        /// triggers and also sets where provider reads start.
        /// </summary>
        private double _lastHandledSetpoint = double.NaN;

        public SetpointCollector(IPWSetpointManager manager)
        {
            _manager = manager;
            // Listens for the manager's Enabled changes so that CAN subscriptions start when
            // setpoints get enabled.
            PropertyChanged.HookPropertyChanged<INotifyPropertyChanged>(manager as INotifyPropertyChanged, SetpointManagerPropertyChanged);
        }
        
        internal void SetupControl(IPWDataSlicer dataSlicer,IPWHardwareManager powerWizardHardwareManager)
        {
            // The slicer is set first so that applying the current acquisition state below can
            // start it. The state is applied at once because no change notification arrives for
            // the state already in effect.
            this.SetDataSlicer(dataSlicer);
            this.SetPowerWizardHardwareManager(powerWizardHardwareManager);

            if (_powerWizardHardwareManager != null)
            {
                SetAcquisitionState(_powerWizardHardwareManager.AcquisitionState);
            }
        }

        internal ObservableCollection<ISetpointProcessor> SetpointProcessors { get { return _setpointProcessors; } }

        private void SetDataSlicer(IPWDataSlicer dataSlicer)
        {
            // Unregistering from the old slicer first stops it from delivering slices here; a null
            // slicer just detaches, which Dispose relies on.
            if (_dataSlicer != null)
            {
                _dataSlicer.UnregisterConsumer(this);
            }
            _dataSlicer = dataSlicer;
            if (_dataSlicer != null)
            {
                _dataSlicer.RegisterConsumer(this);
            }
        }

        private void SetPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            // Both hook helpers accept null through their as-cast, so swapping to or from no
            // manager works.
            UnhookPowerWizardChannelManager(_powerWizardHardwareManager);
            _powerWizardHardwareManager = powerWizardHardwareManager;
            HookPowerWizardChannelManager(_powerWizardHardwareManager);
        }

        private void SetAcquisitionState(PWAcquisitionState acquisitionState)
        {
            // Any state other than the four listed leaves the slicer as it is.
            switch (acquisitionState)
            {
                case PWAcquisitionState.Connected:
                case PWAcquisitionState.Idle:
                case PWAcquisitionState.Recording:
                    {
                        if (_dataSlicer != null)
                        {
                            // The timeout is derived from the averager settings before each start,
                            // so a change in averaging takes effect on the next start.
                            _dataSlicer.TimeoutSeconds = PowerWizardDataSlicer.GetTimeout(Preferences.Instance.AveragerSettings);
                            _dataSlicer.Start();
                        }
                    }
                    break;
                case PWAcquisitionState.NotConnected:
                    {
                        if (_dataSlicer != null)
                        {
                            _dataSlicer.Stop();
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Adds this signal's value to the setpoint of every new trigger, creating setpoints as
        /// needed, and returns the latest trigger used, or minTriggerTime when none was used.
        /// Example: with _lastHandledSetpoint 10.0 and triggers 10.05, 10.5 and 12, the first is
        /// skipped as within TRIGGERDELTA, and setpoints at 10.5 and 12 receive the value.
        /// </summary>
        private double CollectSetpoints(PWSignalType signalType, string name,double[] values,string units,double[] times,double[] triggerTimes,IPWAveragerSettings averagerSettings,List<PWSetpoint> setpoints, double minTriggerTime)
        {
            double lastValidTriggerTime = minTriggerTime;

            if (triggerTimes == null)
            {
                return lastValidTriggerTime;
            }
            
            foreach (double triggerTime in triggerTimes)
            {
                if (!double.IsNaN(_lastHandledSetpoint))
                {
                    if (triggerTime <= _lastHandledSetpoint + TRIGGERDELTA)
                    {
                        continue;
                    }
                }

                PWSetpoint setpoint = GetSetpoint(triggerTime, setpoints);

                setpoint.AddValue(name, values, times, units, averagerSettings);

                if (double.IsNaN(lastValidTriggerTime))
                {
                    lastValidTriggerTime = triggerTime;
                }

                lastValidTriggerTime = Math.Max(lastValidTriggerTime, triggerTime);
            }

            return lastValidTriggerTime;
        }

        private void AddLastValueToSetpoints(string name, double[] values, string units, List<PWSetpoint> setpoints)
        {
            if (values == null)
            {
                return;
            }
            
            foreach (PWSetpoint setpoint in setpoints)
            {
                setpoint.AddLastValue(name, values, units);
            }
        }

        private PWSetpoint GetSetpoint(double triggerTime, List<PWSetpoint> setpoints)
        {
            foreach (PWSetpoint setpoint in setpoints)
            {
                // Triggers from different signals are matched by tolerance, so near-equal times
                // share one setpoint; the first signal's trigger time becomes that setpoint's
                // time.
                if (DoubleCompare(setpoint.Time, triggerTime))
                {
                    return setpoint;
                }
            }

            PWSetpoint newSetpoint = new PWSetpoint(triggerTime);

            setpoints.Add(newSetpoint);

            return newSetpoint;
        }

        private bool DoubleCompare(double d1,double d2)
        {
            // Tolerance is relative to d1, with an absolute 1e-5 when d1 is zero. Example: d1 of
            // 100 gives a tolerance of 0.001, so 100.0005 matches and 100.002 does not.
            double tolerance = 1e-5 * Math.Abs(d1);
            
            if (tolerance == 0.0)
            {
                tolerance = 1e-5;
            }

            return this.Compare(d1, d2, tolerance) == 0;
        }

        /// <summary>
        /// Returns 0 within tolerance, otherwise 1 or -1 by ordinary ordering.
        /// </summary>
        private int Compare(double d1, double d2,double tolerance)
        {
            double difference = Math.Abs(d1 - d2);
            
            //return if the two doubles are within the tolerance limits
            if (difference < tolerance)
            {
                return 0;
            }

            if (d1 > d2)
            {
                return 1;
            }
            
            return -1;
        }

        private void AddSetpoints(IReadOnlyList<ISetpoint> setpoints)
        {
            // Null entries in the observable collection are skipped.
            foreach (ISetpointProcessor setpointProcessor in _setpointProcessors)
            {
                if (setpointProcessor != null)
                {
                    setpointProcessor.AddSetpoints(setpoints);
                }
            }
        }

        void IPWDataConsumer.DataAvailable(double start, double end,PWDataSliceReason reason, string firstMissingDataProvider)
        {
            // Nothing is collected while the setpoint manager is disabled.
            if (!_manager.Enabled)
            {
                return;
            }

            // The flag is cleared in finally, so a call arriving while the previous one runs is
            // logged and dropped. Later reads still start at _lastHandledSetpoint, so its triggers
            // can be picked up from the next slice.
            if (_reentranceHandling)
            {
                DiagnosticsLogger.AssertWarning(false,String.Format("Re-entrance, previous DataAvailable not finished, skipping DataAvailable for {0} - {1} ({2}).", start, end, reason));
                return;
            }

            bool assert = false;
            
            try
            {
                _reentranceHandling = true;

                IReadOnlyList<IPWDataProvider> dataProviders = _dataSlicer?.RegisteredDataProviders;

                if (dataProviders == null)
                {
                    return;
                }

                List<PWSetpoint> setpoints = new List<PWSetpoint>();
                
                List<NoLiveTriggerDataProviderObject> noLiveTriggerDataProviders = new List<NoLiveTriggerDataProviderObject>();

                List<IPWMUDataProvider> zeroDriftMUDataProviders = new List<IPWMUDataProvider>();

                List<IPWMUDataProvider> zeroDriftRelativeMUDataProviders = new List<IPWMUDataProvider>();
                
                List<IPWMUDataProvider> spanMUDataProviders = new List<IPWMUDataProvider>();

                List<IPWMUDataProvider> spanRelativeMUDataProviders = new List<IPWMUDataProvider>();

                List<string> errorMessages = new List<string>();
                double lastValidTriggerTime = double.NaN;
                IPWAveragerSettings averagerSettings = Preferences.Instance.AveragerSettings;
                
                foreach (IPWDataProvider registeredDataProvider in dataProviders)
                {
                    if (registeredDataProvider == null)
                    {
                        continue;
                    }

                    PWSignalType signalType = registeredDataProvider.SignalType;

                    // Only setpoint-type providers take part, plus temperature providers and
                    // measurement-uncertainty zero and span providers.
                    if (registeredDataProvider.DataType != PWDataType.Setpoint &&
                        signalType != PWSignalType.Temperature &&
                        signalType != PWSignalType.MU_Zero &&
                        signalType != PWSignalType.MU_Span)
                    {
                        continue;
                    }

                    // CAN and temperature signals are not matched to triggers; they are read later
                    // for the whole slice and give their last sample to each setpoint.
                    if (signalType == PWSignalType.CAN || signalType == PWSignalType.Temperature)
                    {
                        noLiveTriggerDataProviders.Add(new NoLiveTriggerDataProviderObject(registeredDataProvider));
                        continue;
                    }

                    // Measurement-uncertainty providers go into four lists by zero or span and by
                    // the relative flag; any other provider of this interface is ignored.
                    if (registeredDataProvider is IPWMUDataProvider)
                    {
                        if (signalType == PWSignalType.MU_Zero)
                        {
                            IPWMUDataProvider muDataProvider = registeredDataProvider as IPWMUDataProvider;

                            if (muDataProvider.RelativeMU)
                            {
                                zeroDriftRelativeMUDataProviders.Add(muDataProvider);
                                continue;
                            }
                            
                            zeroDriftMUDataProviders.Add(muDataProvider);
                            continue;
                        }

                        if (signalType == PWSignalType.MU_Span)
                            {
                            IPWMUDataProvider muDataProvider = registeredDataProvider as IPWMUDataProvider;

                            if (muDataProvider.RelativeMU)
                            {
                                spanRelativeMUDataProviders.Add(muDataProvider);
                                continue;
                            }

                            spanMUDataProviders.Add(muDataProvider);
                        }

                        continue;
                    }

                    double[] values;
                    double[] times;
                    double[] triggerTimes;
                    
                    // Reads start at the last handled setpoint, not at the slice start, so
                    // triggers held back from an earlier slice are read again.
                    double muStartTime = 0.0d;

                    if (!double.IsNaN(_lastHandledSetpoint))
                    {
                        muStartTime = _lastHandledSetpoint;
                    }

                    registeredDataProvider.GetData(muStartTime, end, out values, out times, out triggerTimes);

                    // Missing arrays are only recorded here; after the loop, any recorded message
                    // abandons the whole slice once setpoints exist.
                    if (values == null || values.Length == 0 ||
                        times == null || times.Length == 0 ||
                        triggerTimes == null || triggerTimes.Length == 0)
                    {
                        errorMessages.Add(string.Format("{0}, Values: {1}, Times: {2}, Triggers: {3}", registeredDataProvider.Name,values?.Length,times?.Length,triggerTimes?.Length));
                    }
                    
                    double signalLastValidTriggerTime;

                    // If this signal has no computable value for its first new trigger, or has no
                    // new trigger, the whole slice is dropped. Nothing is emitted and
                    // _lastHandledSetpoint stays put, so the same triggers are tried again with
                    // the next slice's data.
                    if (!this.SetpointDataPresent(values, times, triggerTimes, averagerSettings,out signalLastValidTriggerTime))
                    {
                        return;
                    }

                    // Keeps the minimum over signals of each one's last usable trigger, which is
                    // the latest time for which every signal has a value. Example: one signal
                    // usable up to 20 s and another up to 18 s give 18.
                    if (double.IsNaN(lastValidTriggerTime))
                    {
                        lastValidTriggerTime = signalLastValidTriggerTime;
                    }
                    else
                    {
                        lastValidTriggerTime = Math.Min(lastValidTriggerTime, signalLastValidTriggerTime);
                    }
                    
                    this.CollectSetpoints(signalType, registeredDataProvider.Name, values, registeredDataProvider.Units, times, triggerTimes, averagerSettings, setpoints, _lastHandledSetpoint);
                }

                if (setpoints.Count <= 0)
                {
                    return;
                }

                if (errorMessages.Count > 0)
                {
                    foreach (string errorMessage in errorMessages)
                    {
                        this.AssertWarningCounted("Missing setpoint data from '" + errorMessage + "'");
                    }

                    assert = true;
                    return;
                }

                // Setpoints after that common time could lack values from slower signals. They are
                // dropped now, and because _lastHandledSetpoint does not pass them, they are
                // rebuilt from a later slice.
                List<PWSetpoint> skipPoints = new List<PWSetpoint>();
                
                foreach (PWSetpoint setpoint in setpoints)
                {
                    if (setpoint.Time > lastValidTriggerTime)
                    {
                        skipPoints.Add(setpoint);
                    }
                }

                foreach (PWSetpoint skipPoint in skipPoints)
                {
                    setpoints.Remove(skipPoint);
                }

                // Each signal adds at most one value per setpoint, so a setpoint with fewer values
                // than the fullest one lacks some signal's value at that trigger.
                int maxValueSize = 0;

                foreach (ISetpoint setpoint in setpoints)
                {
                    maxValueSize = Math.Max(maxValueSize, setpoint.Values.Count);
                }

                List<PWSetpoint> completeSetPoints = new List<PWSetpoint>();
                List<PWSetpoint> invalidSetpoints = new List<PWSetpoint>();
                
                foreach (PWSetpoint setpoint in setpoints)
                {
                    if (setpoint.Values.Count == maxValueSize)
                    {
                        // Spacing is measured against a _lastHandledSetpoint that has already
                        // moved for earlier setpoints in this same loop. Example: starting from
                        // NaN, setpoints at 5.0, 5.3 and 6.0 give 5.0 accepted, 5.3 skipped
                        // because 0.3 is under 0.5, and 6.0 accepted.
                        if (double.IsNaN(_lastHandledSetpoint) || setpoint.Time - _lastHandledSetpoint >= SETPOINTDELTA)
                        {
                            completeSetPoints.Add(setpoint);
                            if (double.IsNaN(_lastHandledSetpoint))
                            {
                                _lastHandledSetpoint = setpoint.Time;
                            }
                            else
                            {
                                _lastHandledSetpoint = Math.Max(_lastHandledSetpoint, setpoint.Time);
                            }
                        }
                        else
                        {
                            this.AssertWarningCounted(string.Format("Setpoint {0} skipped because it was to close to last handled setpoint at {1}",setpoint.Time, _lastHandledSetpoint));
                        }
                    }
                    else
                    {
                        invalidSetpoints.Add(setpoint);
                    }
                }

                // Incomplete setpoints are discarded. Their missing names are found by comparing
                // them with the first complete setpoint, so nothing is reported when no setpoint
                // is complete.
                if (invalidSetpoints.Count > 0 && completeSetPoints.Count > 0)
                {
                    ISetpoint completeSetpoint = completeSetPoints[0];
                    
                    foreach (ISetpoint invalidSetpoint in invalidSetpoints)
                    {
                        this.AssertWarningCounted(string.Format("Setpoint {0} skipped because of missing values:",invalidSetpoint.Time));
                        foreach (ISetpointSingleValue setpointSingleValue in completeSetpoint.Values)
                        {
                            ISetpointSingleValue value = invalidSetpoint[setpointSingleValue.Name];
                            if (value == null)
                            {
                                this.AssertWarningCounted("Missing value from '" + setpointSingleValue.Name + "'");
                            }
                        }

                        assert = true;
                    }
                }

                // Each wrapper stores its own results, so the parallel reads write to separate
                // objects; Parallel.ForEach returns only after all reads finish, which the loop
                // below relies on.
                Parallel.ForEach(noLiveTriggerDataProviders, (otherProvider) =>
                {
                    otherProvider.GetData(start, end);
                });
                foreach (NoLiveTriggerDataProviderObject otherProvider in noLiveTriggerDataProviders)
                {
                    if (otherProvider.Values == null || otherProvider.Values.Length == 0)
                    {
                        // errorMessages is empty at this point, since any earlier entry caused a
                        // return; CAN and temperature gaps are reported below but do not stop
                        // emission.
                        errorMessages.Add(string.Format("{0}, Values: {1}, Times: {2}, Triggers: {3}", otherProvider.DataProvider?.Name, otherProvider.Values?.Length, otherProvider.Times?.Length, otherProvider.TriggerTimes?.Length));
                        continue;
                    }
                    
                    AddLastValueToSetpoints(otherProvider.DataProvider.Name, otherProvider.Values, otherProvider.DataProvider.Units, completeSetPoints);
                }

                // Uncertainty values are computed for every setpoint left after the time cut,
                // including incomplete or too-close ones. The order is relative zero, zero,
                // relative span, then span. The objects are shared with completeSetPoints, so the
                // accepted setpoints receive the values too.
                List<string> calculationErrorMessages = new List<string>();
                
                //Calculate MU Setpoints
                AddSetpointMU(setpoints, zeroDriftRelativeMUDataProviders, ref calculationErrorMessages);
                AddSetpointMU(setpoints, zeroDriftMUDataProviders, ref calculationErrorMessages);
                
                AddSetpointMU(setpoints, spanRelativeMUDataProviders, ref calculationErrorMessages);
                AddSetpointMU(setpoints, spanMUDataProviders, ref calculationErrorMessages);

                if (errorMessages.Count > 0)
                {
                    foreach (string errorMessage in errorMessages)
                    {
                        this.AssertWarningCounted("Missing CAN/TEMP setpoint data from '" + errorMessage + "'");
                    }

                    assert = true;
                }
                
                // Processors receive the setpoints before NewSetpoints subscribers, who get a
                // fresh copy of the list.
                AddSetpoints(completeSetPoints);

                if (NewSetpoints != null)
                {
                    NewSetpoints(new List<ISetpoint>(completeSetPoints));
                }

                if (calculationErrorMessages.Count > 0)
                {
                    foreach (string calculationErrorMessage in calculationErrorMessages)
                    {
                        // Uncertainty failures are shown to the user, one notification per
                        // provider and setpoint pair.
                        NotificationManager.NotifyUser(NotificationType.Error, NotifyType.Timeout, Resources.IDS_MU_SETPOINT_ERROR_CAPTION, calculationErrorMessage, calculationErrorMessage);
                    }
                }
            }
            catch (Exception e)
            {
                DiagnosticsLogger.ReportException(e);
            }
            finally
            {
                //this will prevent massive assert dialog popup on warning across setpoints
                if (assert)
                {
                    // The counter grows by at most one per slice and stops at MAXASSERTCOUNT.
                    if (_assertCounter < MAXASSERTCOUNT)
                    {
                        _assertCounter++;
                    }
                }

                _reentranceHandling = false;
            }
        }
        
        /// <summary>
        /// Holds one provider's read results so that the parallel reads in DataAvailable share no
        /// state.
        /// </summary>
        private class NoLiveTriggerDataProviderObject
        {
            internal NoLiveTriggerDataProviderObject(IPWDataProvider dataProvider)
            {
                this.DataProvider = dataProvider;
            }
            
            internal IPWDataProvider DataProvider { get; private set; }
            internal double[] Values { get; private set; }
            internal double[] Times { get; private set; }
            internal double[] TriggerTimes { get; private set; }

            internal void GetData(double start,double end)
            {
                double[] values = null;
                double[] times = null;
                double[] triggerTimes = null;
                this.DataProvider.GetData(start, end, out values, out times, out triggerTimes);

                this.Values = values;
                this.Times = times;
                this.TriggerTimes = triggerTimes;
            }
        }

        /// <summary>
        /// Asks each provider for an uncertainty value on each setpoint. A success adds the value
        /// under the provider's name, and a failure adds one formatted message for that pair.
        /// </summary>
        private void AddSetpointMU(List<PWSetpoint> setpoints, List<IPWMUDataProvider> muDataProviders, ref List<string> errorMessages)
        {
            foreach (var muDataProvider in muDataProviders)
            {
                foreach (Setpoint setpoint in setpoints)
                {
                    double muSetpoint;
                    string errorMessage;

                    if (muDataProvider.GetMeasurementUncertainty(setpoint, out muSetpoint, out errorMessage))
                    {
                        setpoint.AddValue(muDataProvider.Name, muSetpoint, muDataProvider.Units);
                    }
                    else
                    {
                        errorMessages.Add(string.Format(Resources.IDS_MU_SETPOINT_ERROR, muDataProvider?.Name, errorMessage));
                    }
                }
            }
        }
        
        /// <summary>
        /// Walks the new triggers in order and stops at the first one with no computable value,
        /// returning whether any earlier one succeeded. lastValidTriggerTime ends as the last
        /// successful trigger. Example: new triggers 1, 2 and 3 with values only for 1 and 2 return
        /// true with 2. If every trigger is already handled, it returns false.
        /// </summary>
        private bool SetpointDataPresent(double[] samples,double[] times,double[] triggerTimes,IPWAveragerSettings averagerSettings,out double lastValidTriggerTime)
        {
            bool retVal = false;

            lastValidTriggerTime = double.NaN;

            foreach (double triggerTime in triggerTimes)
            {
                if (!double.IsNaN(_lastHandledSetpoint))
                {
                    if (triggerTime <= _lastHandledSetpoint + TRIGGERDELTA)
                    {
                        continue;
                    }
                }

                double dataPointInTime;
                
                if (!PWSetpoint.GetValueAfterTrigger(samples, times, triggerTime,averagerSettings, out dataPointInTime))
                {
                    return retVal;
                }

                lastValidTriggerTime = triggerTime;

                retVal = true;
            }

            return retVal;
        }
        
        /// <summary>
        /// Stays silent once MAXASSERTCOUNT slices have raised warnings since the last Starting.
        /// </summary>
        private void AssertWarningCounted(string logText)
        {
            if (_assertCounter >= MAXASSERTCOUNT)
            {
                return;
            }
            
            DiagnosticsLogger.AssertWarning(false, logText);
        }

        void IPWDataConsumer.Starting()
        {
            // A new run starts from scratch, with warnings re-enabled, no handled setpoint and the
            // processors emptied.
            _assertCounter = 0;
            _lastHandledSetpoint = double.NaN;
            
            foreach (ISetpointProcessor setpointProcessor in _setpointProcessors)
            {
                if (setpointProcessor != null)
                {
                    setpointProcessor.RemoveAllSetpoints();
                }
            }
        }
        
        void IPWDataConsumer.Started()
        {
            StartCANChannelSubscriptions();
        }

        void IPWDataConsumer.Stopped()
        {
        }

        PWConsumerType IPWDataConsumer.ConsumerType => PWConsumerType.Setpoint;
        
        /// <summary>
        /// For each CAN provider, hands a one-off read of the span 0 to 1 to StartNewInMta without
        /// waiting for it, and the results are discarded. Exceptions thrown while starting these
        /// reads are swallowed.
        /// </summary>
        private void StartCANChannelSubscriptions()
        {
            if (!_manager.Enabled)
            {
                return;
            }
            
            try
            {
                IReadOnlyList<IPWDataProvider> dataProviders = _dataSlicer?.RegisteredDataProviders;

                if (dataProviders == null)
                {
                    return;
                }
                
                foreach (IPWDataProvider registeredDataProvider in dataProviders)
                {
                    if (registeredDataProvider == null)
                    {
                        continue;
                    }

                    PWSignalType signalType = registeredDataProvider.SignalType;

                    if (registeredDataProvider.DataType != PWDataType.Setpoint &&
                        signalType != PWSignalType.Temperature &&
                        signalType != PWSignalType.MU_Zero &&
                        signalType != PWSignalType.MU_Span)
                    {
                        continue;
                    }

                    if (signalType == PWSignalType.CAN)
                    {
                        System.Threading.Tasks.Task.Factory.StartNewInMta(() =>
                        {
                            double[] values;
                            double time;
                            double[] triggetTimes;

                            registeredDataProvider.GetData(0.0d, 1.0d, false, out values, out time, out triggetTimes);
                        });
                    }
                }
            }
            catch
            {
            }
        }

        private void SetpointManagerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            string propertyName = e.PropertyName;

            switch (propertyName)
            {
                // Runs on every Enabled change; StartCANChannelSubscriptions itself returns when
                // the manager is disabled.
                case "Enabled":
                    {
                        StartCANChannelSubscriptions();
                    }
                    break;
            }
        }

        private void HookPowerWizardChannelManager(IPWHardwareManager powerWizardHardwareManager)
        {
            INotifyPropertyChanged notifyPropertyChanged = powerWizardHardwareManager as INotifyPropertyChanged;

            if (notifyPropertyChanged != null)
            {
                notifyPropertyChanged.PropertyChanged += this.OnPowerWizardHardwareManagerPropertyChanged;
            }
        }

        private void UnhookPowerWizardChannelManager(IPWHardwareManager powerWizardHardwareManager)
        {
            INotifyPropertyChanged notifyPropertyChanged = powerWizardHardwareManager as INotifyPropertyChanged;

            if (notifyPropertyChanged != null)
            {
                notifyPropertyChanged.PropertyChanged -= this.OnPowerWizardHardwareManagerPropertyChanged;
            }
        }

        private void OnPowerWizardHardwareManagerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            string propertyName = e.PropertyName;
            
            switch (propertyName)
            {
                // Reads the state from the stored manager rather than from the sender.
                case "AcquisitionState":
                    {
                        if (_powerWizardHardwareManager != null)
                        {
                            SetAcquisitionState(_powerWizardHardwareManager.AcquisitionState);
                        }
                    }
                    break;
            }
        }

        private bool _disposedValue = false; // To detect redundant calls

        /// <summary>
        /// Unhooks the setpoint manager, detaches from the slicer and hardware manager through the
        /// setters, and clears the processor list; with disposing false, nothing is released.
        /// </summary>
        protected virtual void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                PropertyChanged.UnhookPropertyChanged<INotifyPropertyChanged>(_manager as INotifyPropertyChanged, SetpointManagerPropertyChanged);
                
                _manager = null;
                
                SetDataSlicer(null);

                SetPowerWizardHardwareManager(null);

                _setpointProcessors?.Clear();
            }
        }

        private void Dispose(bool disposing)
        {
            // After the first call, later calls do nothing.
            if (!_disposedValue)
            {
                DisposeInternal(disposing);

                _disposedValue = true;
            }
        }
        void System.IDisposable.Dispose()
        {
            Dispose(true);
        }
    }
}
