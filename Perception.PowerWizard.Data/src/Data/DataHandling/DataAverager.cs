using System;
using System.Collections.Generic;
using System.Linq;
using Perception.Core.Property;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.DataHandling
{
    /// <summary>
    /// Hands the consumers of a data slicer averaged data: each data provider a consumer reads
    /// is wrapped in an <see cref="AverageProvider"/> that averages as <see cref="Settings"/> say.
    /// </summary>
    public class DataAverager : PropertyChanged, IPWDataAverager
    {
        readonly IPWDataSlicer _dataSlicer;
        IPWAveragerSettings _settings;
        readonly List<AverageProvider> _averageProviders = new List<AverageProvider>();

        public DataAverager(IPWDataSlicer dataSlicer, IPWAveragerSettings settings)
        {
            _dataSlicer = dataSlicer;
            _settings = settings;
        }

        /// <summary>
        /// The averaging; a change makes every wrapped provider average anew.
        /// </summary>
        public IPWAveragerSettings Settings
        {
            get { return _settings; }
            set
            {
                if (!Equals(_settings, value))
                {
                    _settings = value;
                    NotifyPropertyChanged(nameof(Settings));
                }
            }
        }

        /// <summary>
        /// Registers <paramref name="consumer"/> with the slicer and returns the averaged view of
        /// <paramref name="provider"/> it is to read.
        /// </summary>
        public IPWDataProvider RegisterConsumer(IPWDataProvider provider, IPWDataConsumer consumer)
        {
            RegisterConsumer(consumer);
            if (provider == null)
            {
                return null;
            }
            var averageProvider = new AverageProvider(this, provider, consumer);
            lock (_averageProviders)
            {
                _averageProviders.Add(averageProvider);
            }
            return averageProvider;
        }

        public void RegisterConsumer(IPWDataConsumer consumer)
        {
            _dataSlicer?.RegisterConsumer(consumer);
        }

        /// <summary>
        /// Takes <paramref name="consumer"/> off the slicer and drops its averaged providers.
        /// </summary>
        public void UnregisterConsumer(IPWDataConsumer consumer)
        {
            _dataSlicer?.UnregisterConsumer(consumer);
            List<AverageProvider> providers;
            lock (_averageProviders)
            {
                providers = _averageProviders.Where(p => p.Consumer == consumer).ToList();
                _averageProviders.RemoveAll(p => providers.Contains(p));
            }
            foreach (AverageProvider provider in providers)
            {
                provider.Dispose();
            }
        }

        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                List<AverageProvider> providers;
                lock (_averageProviders)
                {
                    providers = _averageProviders.ToList();
                    _averageProviders.Clear();
                }
                foreach (AverageProvider provider in providers)
                {
                    _dataSlicer?.UnregisterConsumer(provider.Consumer);
                    provider.Dispose();
                }
            }
            base.DisposeInternal(disposing);
        }
    }
}
