using Perception.Core;

namespace Perception.PowerWizard.Interfaces
{
    /// <summary>
    /// The data providers a display, meter or setpoint table shows.
    /// </summary>
    public interface IPWDataProvidersSetup
    {
        RangeObservableCollection<IPWDataProvider> SelectedDataProviders { get; }

        void SetInitialDataProviders();
    }
}
