/*
 * Wraps a data provider so that its data is read through an averaging algorithm chosen from an
 * averager's settings, while its descriptive properties pass straight through to the wrapped
 * provider. The constructor builds the algorithm first and then subscribes to property changes on
 * the provider and on the averager, and to the provider's DataAdded event. A Settings change swaps
 * in a new algorithm and resets the update check. A data-added notification is raised again to
 * this object's subscribers only when the check reports a new time frame, and the bounds may be
 * shifted. Dispose removes these handlers before it drops the references.
 */
using System.ComponentModel;
using Perception.Core.Property;
using Perception.PowerWizard.Interfaces;

using Perception.PowerWizard.Data.DataHandling.Averaging;
using System.Drawing;

namespace Perception.PowerWizard.Data.DataHandling
{    
    class AverageProvider : PropertyChanged, IPWDataProvider, IPWDataNotifier
    {
        #region member variables

        /// <summary>
        /// Source of the Settings that pick the algorithm; its own PropertyChanged events are
        /// forwarded as well.
        /// </summary>
        private IPWDataAverager _averager;
        private IPWDataProvider _provider; 
        /// <summary>
        /// Current algorithm; read and written only through the locked Algorithm property.
        /// </summary>
        private AveragingAlgorithm _algorithm;

        /// <summary>
        /// Subscribers to this wrapper's DataAdded, kept apart from the wrapped provider's own
        /// event.
        /// </summary>
        private DataAddedEventHandler _dataAddedEvent;
        /// <summary>
        /// Filters the provider's DataAdded notifications; it is reset whenever the algorithm is
        /// replaced or providing starts.
        /// </summary>
        private AveragerUpdateCheck _check = new AveragerUpdateCheck();

        /// <summary>
        /// Static, so every AverageProvider instance shares this one lock, and it guards only the
        /// swap of the algorithm reference.
        /// </summary>
        private static object _lock = new object();
        
        #endregion

        #region lifetime functions

        internal AverageProvider(IPWDataAverager averager, IPWDataProvider provider, IPWDataConsumer consumer)
        {
            _averager = averager;
            _provider = provider;
            Consumer = consumer;

            // Built before Hook, so a DataAdded that arrives right after subscribing already finds
            // an algorithm.
            Algorithm = AveragingAlgorithm.CreateAlgorithm(_averager.Settings);

            Hook(_provider);
        }

        void Hook(IPWDataProvider provider)
        {
            INotifyPropertyChanged pChange = provider as INotifyPropertyChanged;
            // Assigned without a cast, so the null check below only skips a null provider.
            IPWDataNotifier notifier = provider;

            if (pChange != null)
            {
                pChange.PropertyChanged += OnPropertyChanged;
            }

            // The averager is hooked too, since its Settings change is what rebuilds the
            // algorithm.
            pChange = _averager as INotifyPropertyChanged;
            if (pChange != null)
            {
                pChange.PropertyChanged += OnPropertyChanged;
            }            

            if (notifier != null)
            {
                notifier.DataAdded += OnDataAdded;
            }

        }

        void OnDataAdded(IPWDataNotifier sender, double startTime, double endTime)
        {
            // The check uses the current algorithm and may shift startTime and endTime through
            // ref. Subscribers get the shifted bounds, and nothing is raised when it returns
            // false.
            if (_check.NewTimeFrame(Algorithm, ref startTime, ref endTime))
            {
                if (_dataAddedEvent != null)
                {
                    _dataAddedEvent(this, startTime, endTime);
                }
            }
        }

        /// <summary>
        /// Mirrors Hook handler by handler, and it needs _provider and _averager still set.
        /// </summary>
        void Unhook(IPWDataProvider provider)
        {
            INotifyPropertyChanged pChange = provider as INotifyPropertyChanged;
            IPWDataNotifier notifier = provider;

            if (pChange != null)
            {
                pChange.PropertyChanged -= OnPropertyChanged;
            }

            pChange = _averager as INotifyPropertyChanged;
            if (pChange != null)
            {
                pChange.PropertyChanged -= OnPropertyChanged;
            }

            if (notifier != null)
            {
                notifier.DataAdded -= OnDataAdded;
            }

        }

        /// <summary>
        /// Handles changes from both the wrapped provider and the averager.
        /// </summary>
        void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            string strName = e.PropertyName;
            switch (strName)
            {
                // A "Settings" name from either source rebuilds the algorithm from the averager's
                // current settings. It then resets the check, so the next DataAdded is judged
                // against the new algorithm.
                case "Settings":
                    Algorithm = AveragingAlgorithm.CreateAlgorithm(_averager.Settings);
                    _check.Reset();
                    break;
            }

            // Every change, Settings included, is raised again under the same name, so listeners
            // on this wrapper see the sources' notifications.
            NotifyPropertyChanged(e.PropertyName);
        }

        #endregion

        #region properties

        /// <summary>
        /// Set at construction and cleared on dispose; not otherwise read in this class.
        /// </summary>
        internal IPWDataConsumer Consumer
        {
            get;
            private set;
        }         
        
        #endregion

        #region IPWProvider Members

        /// <summary>
        /// This and the members below forward directly to the wrapped provider, so setting
        /// Properties, GroupName or NumberFormatting changes the provider itself.
        /// </summary>
        DataProviderProperties IPWDataProvider.Properties
        {
            get
            {                
                return _provider.Properties;
            }
            set
            {
                _provider.Properties = value;
            }
        }

        string IPWDataProvider.ID
        {
            get 
            {
                return (_provider.ID);
            }
        }

        string IPWDataProvider.Name
        {
            get 
            { 
                return _provider.Name;
            }
        }

        string IPWDataProvider.GroupName
        {
            get
            {
                return _provider.GroupName;
            }
            set
            {
                _provider.GroupName = value;
            }
        }

        bool IPWDataProvider.Enabled
        {
            get 
            {
                return _provider.Enabled;
            }
        }

        PWDataType IPWDataProvider.DataType
        {
            get 
            {
                return _provider.DataType;
            }
        }

        PWSignalType IPWDataProvider.SignalType
        {
            get 
            {
                return _provider.SignalType;
            }
        }

        Color IPWDataProvider.Color
        {
            get 
            {
                return _provider.Color;
            }
        }

        string IPWDataProvider.Units
        {
            get 
            {
                return _provider.Units;
            }            
        }

        double IPWDataProvider.DisplayFrom
        {
            get 
            { 
                return _provider.DisplayFrom;                 
            }
        }

        double IPWDataProvider.DisplayTo
        {
            get 
            { 
                return _provider.DisplayTo;
            }
        }

        PWSlicerRelevanceType IPWDataProvider.SlicerRelevance
        {
            get 
            { 
                return _provider.SlicerRelevance;
            }
        }

        /// <summary>
        /// Add Data Changed event handler.
        /// </summary>
        event DataAddedEventHandler IPWDataNotifier.DataAdded
        {
            add
            {
                _dataAddedEvent += value;
            }
            remove
            {
                _dataAddedEvent -= value;
            }
        }

        /// <summary>
        /// The lock makes the reference swap in OnPropertyChanged atomic for readers on other
        /// threads. It does not lock the algorithm object while that object is in use.
        /// </summary>
        private AveragingAlgorithm Algorithm
        {
            get
            {
                lock(_lock)
                {
                    return _algorithm;
                }
            }
            set
            {
                lock (_lock)
                {
                    _algorithm = value;
                }
            }
        }

        void IPWDataProvider.GetData(double startTime, double endTime, bool average, out double[] values, out double xStep, out double[] triggerTimes)
        {
            // The algorithm is fetched once per call, so a Settings change that runs at the same
            // time affects only later calls.
            Algorithm.GetData(_provider, startTime, endTime, average, out values, out xStep, out triggerTimes);
        }

        void IPWDataProvider.GetData(double startTime, double endTime, out double[] values, out double[] times, out double[] triggerTimes)
        {
            Algorithm.GetData(_provider, startTime, endTime, out values, out times, out triggerTimes);
        }

        /// <summary>
        /// Bypasses the algorithm: the step comes from the raw provider even while averaging is
        /// active.
        /// </summary>
        double IPWDataProvider.GetXStep(double startTime, double endTime)
        {
            return _provider.GetXStep(startTime, endTime);            
        }

        /// <summary>
        /// Enable data being provided through DataAdded event.
        /// </summary>
        void IPWDataNotifier.StartProviding()
        {
            // The reset comes before the provider starts, so any events raised during start-up
            // meet a reset check.
            _check.Reset();
            _provider.StartProviding();
        }

        /// <summary>
        /// Disable data being provided through DataAdded event.
        /// </summary>
        void IPWDataNotifier.StopProviding()
        {
            _provider.StopProviding();
        }

        #endregion

        #region method overrides

        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                // Unhook reads _provider and _averager, so it must run before they are cleared.
                Unhook(_provider);

                _provider = null;
                Consumer = null;
                _averager = null;
                // Clearing the delegate releases the references to subscribers.
                _dataAddedEvent = null;
            }

            base.DisposeInternal(disposing);
        }

        #endregion

        #region IPWDataProvider Members

        string IPWDataProvider.NumberFormatting
        {
            get
            {
                return _provider.NumberFormatting;
            }
            set
            {
                _provider.NumberFormatting = value;                
            }
        }

        #endregion

        #region IPWDataNotifier

        /// <summary>
        /// Get if provider should provide data.
        /// </summary>
        bool IPWDataNotifier.ProvidingAllowed
        {
            get { return _provider.ProvidingAllowed; }
        }

        #endregion         
    }
}
