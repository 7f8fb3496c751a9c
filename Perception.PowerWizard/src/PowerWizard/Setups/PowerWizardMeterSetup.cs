using Perception.Core;
using Perception.Core.Property;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard
{
    /// <summary>
    /// The layout of a meter component: the meter style, the number of columns, whether all
    /// providers are shown, the display its review cursor follows, and the selected providers.
    /// </summary>
    public class PowerWizardMeterSetup : PropertyChanged, IPWMeterSetup, IPWDataProvidersSetup
    {
        readonly RangeObservableCollection<IPWDataProvider> _selectedDataProviders = new RangeObservableCollection<IPWDataProvider>();
        PWMeterStyles _meterStyle;
        int _numberOfColumns;
        bool _showAll;
        string _linkedDisplayName;

        public PowerWizardMeterSetup(PWMeterStyles meterStyle, int numberOfColumns, bool showAll, string linkedDisplayName)
        {
            _meterStyle = meterStyle;
            _numberOfColumns = numberOfColumns;
            _showAll = showAll;
            _linkedDisplayName = linkedDisplayName ?? string.Empty;
        }

        /// <summary>
        /// A copy of <paramref name="meterSetup"/>, providers included.
        /// </summary>
        public PowerWizardMeterSetup(IPWMeterSetup meterSetup)
            : this(meterSetup?.MeterStyle ?? default(PWMeterStyles), meterSetup?.NumberOfColumns ?? 1, meterSetup?.ShowAll ?? false, meterSetup?.LinkedDisplayName)
        {
            var providers = meterSetup?.DataProvidersSetup?.SelectedDataProviders;
            if (providers != null)
            {
                _selectedDataProviders.SyncRange(providers);
            }
        }

        public IPWDataProvidersSetup DataProvidersSetup => this;

        public PWMeterStyles MeterStyle
        {
            get { return _meterStyle; }
            set { if (_meterStyle != value) { _meterStyle = value; NotifyPropertyChanged(nameof(MeterStyle)); } }
        }

        public int NumberOfColumns
        {
            get { return _numberOfColumns; }
            set { if (_numberOfColumns != value) { _numberOfColumns = value; NotifyPropertyChanged(nameof(NumberOfColumns)); } }
        }

        public bool ShowAll
        {
            get { return _showAll; }
            set { if (_showAll != value) { _showAll = value; NotifyPropertyChanged(nameof(ShowAll)); } }
        }

        public string LinkedDisplayName
        {
            get { return _linkedDisplayName; }
            set { if (_linkedDisplayName != value) { _linkedDisplayName = value; NotifyPropertyChanged(nameof(LinkedDisplayName)); } }
        }

        public RangeObservableCollection<IPWDataProvider> SelectedDataProviders => _selectedDataProviders;

        /// <summary>
        /// A new meter starts with no providers; the user picks them in its setup.
        /// </summary>
        public void SetInitialDataProviders()
        {
            _selectedDataProviders.Clear();
        }
    }
}
