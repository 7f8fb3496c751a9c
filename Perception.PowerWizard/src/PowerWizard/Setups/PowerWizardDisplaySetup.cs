using Perception.Core;
using Perception.Core.Property;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard
{
    /// <summary>
    /// The layout of a display component: whether its traces overlap in one pane, whether the
    /// grid shows, and the selected providers (one trace each).
    /// </summary>
    public class PowerWizardDisplaySetup : PropertyChanged, IPWDisplaySetup, IPWDataProvidersSetup
    {
        readonly RangeObservableCollection<IPWDataProvider> _selectedDataProviders = new RangeObservableCollection<IPWDataProvider>();
        bool _overlapped;
        bool _showGrid = true;

        public PowerWizardDisplaySetup()
        {
        }

        /// <summary>
        /// A copy of <paramref name="displaySetup"/>, providers included.
        /// </summary>
        public PowerWizardDisplaySetup(IPWDisplaySetup displaySetup)
        {
            _overlapped = displaySetup?.Overlapped ?? false;
            _showGrid = displaySetup?.ShowGrid ?? true;
            var providers = displaySetup?.DataProvidersSetup?.SelectedDataProviders;
            if (providers != null)
            {
                _selectedDataProviders.SyncRange(providers);
            }
        }

        public bool Overlapped
        {
            get { return _overlapped; }
            set { if (_overlapped != value) { _overlapped = value; NotifyPropertyChanged(nameof(Overlapped)); } }
        }

        public bool ShowGrid
        {
            get { return _showGrid; }
            set { if (_showGrid != value) { _showGrid = value; NotifyPropertyChanged(nameof(ShowGrid)); } }
        }

        public IPWDataProvidersSetup DataProvidersSetup => this;

        public RangeObservableCollection<IPWDataProvider> SelectedDataProviders => _selectedDataProviders;

        /// <summary>
        /// A new display starts with no traces; the user picks them in its setup.
        /// </summary>
        public void SetInitialDataProviders()
        {
            _selectedDataProviders.Clear();
        }
    }
}
