using System.Collections.Generic;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data
{
    /// <summary>
    /// One main meter a measurement method or efficiency block offers: the data providers the
    /// meter shows and the providers that drive its load indicator lights.
    /// </summary>
    internal class MainMeterConfigSetupInfo : IPWMainMeterConfigSetupInfo
    {
        readonly List<IPWDataProvider> _dataProviders = new List<IPWDataProvider>();
        readonly List<(IPWDataProvider loadViolatedProvider, string dataSourceName)> _loadIndicators =
            new List<(IPWDataProvider loadViolatedProvider, string dataSourceName)>();

        public MainMeterConfigSetupInfo(PWConfigSetupInfoId id)
        {
            Id = id;
        }

        /// <summary>
        /// A new info that no meter is set up for, for lookups that find none.
        /// </summary>
        public static MainMeterConfigSetupInfo Empty { get { return new MainMeterConfigSetupInfo(default(PWConfigSetupInfoId)); } }

        public PWConfigSetupInfoId Id { get; }

        public string Name { get { return Id.ToString(); } }

        public IReadOnlyList<IPWDataProvider> DataProviders { get { return _dataProviders; } }

        public IReadOnlyList<(IPWDataProvider loadViolatedProvider, string dataSourceName)> LoadIndicatorDataProviders { get { return _loadIndicators; } }

        /// <summary>
        /// Adds a provider the meter shows; null (a formula that is no data provider) is left out.
        /// </summary>
        public void AddDataProvider(IPWDataProvider dataProvider)
        {
            if (dataProvider != null)
            {
                _dataProviders.Add(dataProvider);
            }
        }

        /// <summary>
        /// Adds a provider whose value lights the load indicator of data source
        /// <paramref name="dataSourceName"/>.
        /// </summary>
        public void AddLoadIndicator(IPWDataProvider loadViolatedProvider, string dataSourceName)
        {
            if (loadViolatedProvider != null)
            {
                _loadIndicators.Add((loadViolatedProvider, dataSourceName));
            }
        }
    }
}
