using Perception.Common;
using Perception.Common.Helpers;
using Perception.Core.Conversion;
using Perception.Core.Extensions;
using Perception.Core.Property;
using Perception.PowerWizard.Interfaces;
using System;
using System.Linq;

namespace Perception.PowerWizard
{
    /// <summary>
    /// A data consumer to be used by any independable views that
    /// may want to consume the most recent value of a dataprovider.
    /// </summary>
    internal class DataConsumerNumericalValue : PropertyChanged, IPWDataConsumer
    {
        #region members
        private Interfaces.IPWDataAverager _averager;
        private readonly IPWDataProvider _dataProvider;

        private double _value = Double.NaN;
        private IPWFrozen _powerWizardFrozen;
        #endregion

        #region constructor

        /// <summary>
        /// Creates a data consumer that listens to the data history of a given dataprovider, and delivers
        /// the most recent value of it.
        /// </summary>
        /// <param name="powerWizardFrozen">Provide this power wizard instance if the view needs to
        /// respect PowerWizard's frozen state</param>
        internal DataConsumerNumericalValue(
            Perception.PowerWizard.Interfaces.IPWDataAverager averager,
            Perception.PowerWizard.Interfaces.IPWDataProvider originalDataProvider,
            Perception.PowerWizard.Interfaces.IPWFrozen powerWizardFrozen)
        {
            _averager = averager;
            // The averager decides which provider is read; it need not be the one passed in.
            // Without an averager there is nothing to read and Value stays NaN.
            _dataProvider = _averager?.RegisterConsumer(originalDataProvider, this);
            _powerWizardFrozen = powerWizardFrozen;
        }
        #endregion

        #region dispose
        /// <summary>
        /// Called when the instance needs to clean up resources.
        /// </summary>
        /// <param name="disposing">True if <see cref="Dispose"/> was called;
        /// false if the garbage collector is calling the destructor.</param>
        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                // Unregistering stops the averager from calling DataAvailable after disposal.
                _averager?.UnregisterConsumer(this);
                _averager = null;
            }

            base.DisposeInternal(disposing);
        }
        #endregion

        #region public properties

        PWConsumerType IPWDataConsumer.ConsumerType => PWConsumerType.AdHocConsumer;

        #region datachanged callback
        void IPWDataConsumer.DataAvailable(double start, double end, PWDataSliceReason reason, string firstMissingDataProvider)
        {
            // While frozen, the last shown value is kept and new data is ignored.
            if (_powerWizardFrozen != null && _powerWizardFrozen.Frozen)
            {
                return; // We don't process availability of new data.
            }

            // Stays NaN when nothing is read, which clears the shown value.
            double value = Double.NaN;

            var dataProvider = _dataProvider;
            if (dataProvider != null)
            {
                dataProvider.GetData(start, end, out var y, out var _, out var time);
                if ((y == null) || (y.Length == 0))
                {
                    // SO e.g. Power wizard doesn't want any data from averager, but the view needs the first value
                    double _ = 0;
                    // The second GetData overload is tried only when the first returned no
                    // samples.
                    dataProvider.GetData(start, end, false, out y, out _, out time);
                }

                if ((y != null) && (y.Length >= 1))
                {
                    // The last sample of the slice is the most recent value.
                    value = y[y.Length - 1];
                }
            }

            Value = value;
        }

        /// <summary>
        /// Gets the most recent number available for the given dataprovider.
        /// </summary>
        internal double Value
        {
            get
            {
                return _value;
            }
            set
            {
                // NaN never equals NaN, so this branch is what stops a NaN-to-NaN set from raising
                // a notification. A change from a number to NaN still notifies.
                if (double.IsNaN(_value))
                {
                    if (double.IsNaN(value))
                    {
                        return;
                    }
                }
                else if (value == _value)
                {
                    return;
                }

                _value = value;
                NotifyPropertyChanged();
            }
        }
        #endregion

        #region new measurement
        //Called when a measurement is about to being.
        void IPWDataConsumer.Starting()
        {
            // Cleared at start and stop so a previous measurement's value is not shown as current.
            Value = double.NaN;
        }

        void IPWDataConsumer.Started() { }

        void IPWDataConsumer.Stopped()
        {
            Value = double.NaN;
        }
        #endregion

        #endregion
    }
}
