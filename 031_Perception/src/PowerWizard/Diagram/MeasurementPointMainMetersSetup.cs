using System.Collections.Generic;
using Perception.Core;
using Perception.Core.Property;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard
{
    /// <summary>
    /// The main meters shown for a measurement point: one column of the providers that the chosen
    /// main-meter config of the point's measurement method names.
    /// </summary>
    public class MeasurementPointMainMetersSetup : PropertyChanged, IPWMainMeterSetup, IPWMeterSetup, IPWDataProvidersSetup
    {
        readonly IPWMeasurementPoint _measurementPoint;
        readonly RangeObservableCollection<IPWDataProvider> _selectedDataProviders = new RangeObservableCollection<IPWDataProvider>();
        IPWMainMeterConfigSetupInfo _configSetupInfo;
        PWMeterStyles _meterStyle = PWMeterStyles.Live_Full;

        public MeasurementPointMainMetersSetup(IPWMeasurementPoint measurementPoint)
        {
            _measurementPoint = measurementPoint;
        }

        public IPWMeterSetup MeterSetup => this;

        public IReadOnlyList<IPWMainMeterConfigSetupInfo> PossibleConfigSetups => _measurementPoint?.MeasurementMethod?.PossibleMainMeterConfigSetups;

        /// <summary>
        /// Selects the providers of <paramref name="mainMeterConfigSetupInfo"/>; null clears them.
        /// </summary>
        public void ApplyConfigSetup(IPWMainMeterConfigSetupInfo mainMeterConfigSetupInfo)
        {
            _configSetupInfo = mainMeterConfigSetupInfo;
            _selectedDataProviders.SuspendNotifications();
            if (mainMeterConfigSetupInfo?.DataProviders != null)
                _selectedDataProviders.SyncRange(mainMeterConfigSetupInfo.DataProviders);
            else
                _selectedDataProviders.Clear();
            _selectedDataProviders.ResumeNotifications();
            NotifyPropertyChanged(nameof(ConfigSetupInfo));
        }

        public IPWMainMeterConfigSetupInfo ConfigSetupInfo => _configSetupInfo;

        public IPWDataProvidersSetup DataProvidersSetup => this;

        public PWMeterStyles MeterStyle
        {
            get { return _meterStyle; }
            set
            {
                if (_meterStyle != value)
                {
                    _meterStyle = value;
                    NotifyPropertyChanged(nameof(MeterStyle));
                }
            }
        }

        /// <summary>
        /// Main meters always use one column and show all their providers.
        /// </summary>
        public int NumberOfColumns { get => 1; set { } }

        public bool ShowAll { get => true; set { } }

        public string LinkedDisplayName { get => string.Empty; set { } }

        public RangeObservableCollection<IPWDataProvider> SelectedDataProviders => _selectedDataProviders;

        /// <summary>
        /// The first config of the method gives the initial providers.
        /// </summary>
        public void SetInitialDataProviders()
        {
            var setups = PossibleConfigSetups;
            ApplyConfigSetup(setups != null && setups.Count > 0 ? setups[0] : null);
        }
    }
}
