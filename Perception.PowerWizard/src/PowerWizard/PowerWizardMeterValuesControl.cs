/*
 * Owns a meter container and one data source per selected provider, and rebuilds both when the
 * meter setup, its selection or the identifier changes. SetupControl stores the averager, provider
 * source, identifier, frozen object and setup. SetMeterSetup and SetFrozen move the event
 * subscriptions to the new objects. Change notifications are queued through QueueOnUI.
 * RebuildMeters disposes the old data sources and creates new ones, and UpdateRunning starts or
 * stops the container from the frozen flag. ActiveMeter changes of the container are raised again
 * as this control's own PropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Perception.Common;
using Perception.Core.Property;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard
{
    /// <summary>
    /// The meters of a meter component: one meter tile (in a PowerWizardMeterContainer) for each
    /// data provider selected in the meter setup, showing the provider's values averaged by the
    /// component's averager. The tiles follow the selection, show live values while the setup
    /// runs and the values at the review cursor while it is frozen.
    /// </summary>
    internal class PowerWizardMeterValuesControl : UserControl, INotifyPropertyChanged
    {
        readonly PowerWizardMeterContainer _container = new PowerWizardMeterContainer { Dock = DockStyle.Top, AutoSize = true };
        /// <summary>
        /// Data sources created by RebuildMeters. This control disposes them; the container only
        /// receives a copy of the list.
        /// </summary>
        readonly List<DataConsumerMeterDataSource> _dataSources = new List<DataConsumerMeterDataSource>();
        IPWDataAverager _averager;
        IPWMeterSetup _meterSetup;
        IPWDataProvidersSource _dataProvidersSource;
        string _identifier;
        IPWFrozen _powerWizardFrozen;
        Color _metersBackColor = Color.White;

        public event PropertyChangedEventHandler PropertyChanged;

        public PowerWizardMeterValuesControl()
        {
            AutoScroll = true;
            Controls.Add(_container);
            ((INotifyPropertyChanged)_container).PropertyChanged += OnContainerPropertyChanged;
            // Passing null unsubscribes from the meter setup, its provider selection and the
            // frozen object before the data sources this control created are disposed.
            Disposed += (s, e) =>
            {
                SetMeterSetup(null);
                SetFrozen(null);
                ((INotifyPropertyChanged)_container).PropertyChanged -= OnContainerPropertyChanged;
                ClearDataSources();
            };
        }

        internal void SetupControl(IPWDataAverager averager, IPWMeterSetup meterSetup, IPWDataProvidersSource dataProvidersSource, string identifier, IPWFrozen powerWizardFrozen, bool floating)
        {
            // These fields are set before RebuildMeters runs because each new data source is
            // created with the averager, the identifier and the frozen object.
            _averager = averager;
            _dataProvidersSource = dataProvidersSource;
            _identifier = identifier;
            SetFrozen(powerWizardFrozen);
            SetMeterSetup(meterSetup);
            // SetMeterSetup only moves subscriptions and passes the providers setup to the
            // container, so the tiles are rebuilt here explicitly.
            RebuildMeters();
        }

        internal void UpdateIdentifier(string identifier)
        {
            // Every data source is created with the identifier, so a new identifier requires a
            // full rebuild.
            _identifier = identifier;
            RebuildMeters();
        }

        internal Color MetersBackColor
        {
            get { return _metersBackColor; }
            set
            {
                _metersBackColor = value;
                // Only existing tiles are recolored here; tiles made by a later rebuild get the
                // colour through AddPowerWizardMeters.
                foreach (PowerWizardMeterBase meter in _container.Controls.OfType<PowerWizardMeterBase>())
                {
                    meter.MeterBackColor = value;
                }
            }
        }

        internal void SetReadOnly(bool isReadWrite) => _container.SetReadOnly(isReadWrite);

        internal PowerWizardMeterBase ActiveMeter => _container.ActiveMeter;

        internal bool ShowActiveMeter
        {
            get { return _container.ShowActiveMeter; }
            set { _container.ShowActiveMeter = value; }
        }

        internal void InsertEmptyMeterBefore(PowerWizardMeterBase powerWizardMeter) => _container.InsertEmptyMeterBefore(powerWizardMeter);

        internal void InsertHeaderBefore(PowerWizardMeterBase powerWizardMeter) => _container.InsertHeaderBefore(powerWizardMeter);

        void SetMeterSetup(IPWMeterSetup meterSetup)
        {
            // The old setup is unhooked before it is replaced, so repeated SetupControl calls do
            // not stack handlers that would rebuild the meters several times per change.
            if (_meterSetup?.DataProvidersSetup?.SelectedDataProviders != null)
            {
                _meterSetup.DataProvidersSetup.SelectedDataProviders.CollectionChanged -= OnSelectedDataProvidersChanged;
            }
            (_meterSetup as INotifyPropertyChanged).UnhookPropertyChanged(OnMeterSetupPropertyChanged);

            _meterSetup = meterSetup;
            _container.SetDataProvidersSetup(meterSetup?.DataProvidersSetup);

            if (_meterSetup?.DataProvidersSetup?.SelectedDataProviders != null)
            {
                _meterSetup.DataProvidersSetup.SelectedDataProviders.CollectionChanged += OnSelectedDataProvidersChanged;
            }
            (_meterSetup as INotifyPropertyChanged).HookPropertyChanged(OnMeterSetupPropertyChanged);
        }

        void SetFrozen(IPWFrozen powerWizardFrozen)
        {
            (_powerWizardFrozen as INotifyPropertyChanged).UnhookPropertyChanged(OnFrozenPropertyChanged);
            _powerWizardFrozen = powerWizardFrozen;
            (_powerWizardFrozen as INotifyPropertyChanged).HookPropertyChanged(OnFrozenPropertyChanged);
        }

        /// <summary>
        /// The handlers only queue work through QueueOnUI instead of touching the controls
        /// directly.
        /// </summary>
        void OnSelectedDataProvidersChanged(object sender, NotifyCollectionChangedEventArgs e) => this.QueueOnUI(RebuildMeters);

        void OnMeterSetupPropertyChanged(object sender, PropertyChangedEventArgs e) => this.QueueOnUI(RebuildMeters);

        void OnFrozenPropertyChanged(object sender, PropertyChangedEventArgs e) => this.QueueOnUI(UpdateRunning);

        void OnContainerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the container's ActiveMeter changes are forwarded; other property names are
            // dropped.
            if (e.PropertyName == nameof(ActiveMeter))
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ActiveMeter)));
            }
        }

        void ClearDataSources()
        {
            foreach (DataConsumerMeterDataSource dataSource in _dataSources)
            {
                dataSource.Dispose();
            }
            _dataSources.Clear();
        }

        /// <summary>
        /// One tile per selected provider, laid out as the meter setup says.
        /// </summary>
        void RebuildMeters()
        {
            // A rebuild queued before disposal may still run; this stops it from touching disposed
            // controls and data sources.
            if (IsDisposed)
            {
                return;
            }

            // Old tiles and data sources are always removed first, so the container stays empty
            // when there is no meter setup.
            _container.CleanupPowerWizardMeters();
            ClearDataSources();
            if (_meterSetup == null)
            {
                return;
            }

            // ToList takes a snapshot, so a change to the selection during this pass does not
            // alter it. A null selection gives no tiles.
            var providers = _meterSetup.DataProvidersSetup?.SelectedDataProviders?.ToList() ?? new List<IPWDataProvider>();
            _dataSources.AddRange(providers.Select(p => new DataConsumerMeterDataSource(_averager, p, _identifier, _powerWizardFrozen)));
            // The column count is at least one; for example, a setup with 0 columns gets 1.
            _container.NumberOfColumns = Math.Max(1, _meterSetup.NumberOfColumns);
            _container.ShowAll = _meterSetup.ShowAll;
            _container.LinkedDisplayName = _meterSetup.LinkedDisplayName;
            // The container gets its own copy of the list, so ClearDataSources in the next rebuild
            // does not empty the container's list.
            _container.AddPowerWizardMeters(new List<DataConsumerMeterDataSource>(_dataSources), _meterSetup.MeterStyle, _metersBackColor);
            // The new tiles start or stop according to the current frozen state.
            UpdateRunning();
        }

        /// <summary>
        /// Live values while the setup runs, the review cursor's values while it is frozen.
        /// </summary>
        void UpdateRunning()
        {
            // A missing frozen object counts as running, so the container is started.
            if (_powerWizardFrozen?.Frozen ?? false)
            {
                _container.Stop();
            }
            else
            {
                _container.Start();
            }
        }
    }
}
