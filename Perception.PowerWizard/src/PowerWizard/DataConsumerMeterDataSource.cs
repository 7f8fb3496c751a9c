using Perception.Common.Helpers;
using Perception.Core.Extensions;
using Perception.Core.Property;
using Perception.DataSrc.Core.Extensions;
using Perception.PowerWizard.Interfaces;
using Perception.UserVariables;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Perception.PowerWizard
{
    /// <summary>
    /// A class that consumes data from a PowerWizard data provider, and
    /// keeps that data in sync with available data history.
    /// <para>
    /// This class is effectively a header meter data source.
    /// </para>
    /// </summary>
    internal class DataConsumerMeterDataSource : PropertyChanged
    {
        #region members
        private IPWDataProvider _originalDataProvider;
        private NumericalDataSource _dataSource;
        private DataConsumerNumericalValue _value;
        private string _identifier = string.Empty;
        #endregion

        internal event EventHandler DataSoureChanged;

        #region constructor
        /// <summary>
        /// Creates a new instance of the <see cref="DataConsumerMeterDataSource"/> class.
        /// </summary>
        public DataConsumerMeterDataSource(IPWDataAverager averager, IPWDataProvider dataProvider, string identifier, IPWFrozen powerWizardFrozen)
        {
            _originalDataProvider = dataProvider;
            _identifier = identifier;

            // The value consumer is created and hooked before the user variable exists. Values
            // arriving in between are dropped by the null check in OnValuePropertyChanged.
            _value = new DataConsumerNumericalValue(averager, dataProvider, powerWizardFrozen);
            HookPropertyChanged(_value, OnValuePropertyChanged);

            HookDataProvider(_originalDataProvider);

            CreateDataSource(_originalDataProvider, _identifier);
        }
        #endregion

        #region data consumer value
        private void OnValuePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The field is read once so the null check and the assignment use the same instance.
            var dataSource = _dataSource;
            if (dataSource == null)
            {
                return;
            }

            dataSource.Value = _value.Value;
        }
        #endregion

        #region dataprovider event handling
        private void HookDataProvider(IPWDataProvider dataProvider)
        {
            var notifyPropertyChanged = dataProvider as INotifyPropertyChanged;
            if (null != notifyPropertyChanged)
            {
                notifyPropertyChanged.PropertyChanged += OnDataProviderPropertyChanged;
            }
        }

        private void UnhookDataProvider(IPWDataProvider dataProvider)
        {
            var notifyPropertyChanged = dataProvider as INotifyPropertyChanged;
            if (null != notifyPropertyChanged)
            {
                notifyPropertyChanged.PropertyChanged -= OnDataProviderPropertyChanged;
            }
        }

        /// <summary>
        /// Name or SignalType changes replace the user variable entirely, giving it a new path.
        /// Formatting and units are copied onto the existing variable. Other property names are
        /// ignored.
        /// </summary>
        private void OnDataProviderPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Name":
                case "SignalType":
                    UpdateDataSource();
                    // Raised after the variable is recreated so handlers read the new
                    // DataSourceName.
                    DataSoureChanged?.Invoke(this, EventArgs.Empty);
                    break;
                case "NumberFormatting":
                    if (_dataSource != null && _originalDataProvider != null)
                    {
                        _dataSource.SetNumberFormatting(_originalDataProvider.NumberFormatting);
                        NotifyPropertyChanged("NumberFormatting");
                    }
                    break;
                case "Units":
                    if (_dataSource != null && _originalDataProvider != null)
                    {
                        _dataSource.Units = _originalDataProvider.Units;
                        NotifyPropertyChanged("Units");
                    }
                    break;
                case "Color":
                    if (_dataSource != null && _originalDataProvider != null)
                    {
                        _dataSource.SetProperty("Color", _originalDataProvider.Color);
                        NotifyPropertyChanged("Color");
                    }
                    break;
            }
        }
        #endregion

        #region data source
        /// <summary>
        /// No user variable is created when the provider is null or has an empty name. _dataSource
        /// then stays null and Value reads NaN.
        /// </summary>
        private void CreateDataSource(IPWDataProvider dataProvider, string identifier)
        {
            string name = dataProvider?.Name;
            if (!string.IsNullOrEmpty(name))
            {
                // The GUID keeps the unique name distinct across consumers of the same provider
                // and across every recreation.
                string uniqueName = string.Format("PowerWizard.Number_{0}_{1}", name, Guid.NewGuid());
                string displayName = name;

                // Only interested in name without identifier
                // if dataprovider name = MS1.Torque and identifier = MS1 the datasource name = Torque
                if (!string.IsNullOrEmpty(identifier) && displayName.StartsWith(identifier))
                {
                    displayName = displayName.Remove(0, identifier.Length);
                    // Only one separating dot is removed, so "MS1.Torque" with identifier "MS1"
                    // becomes "Torque".
                    if (displayName.StartsWith("."))
                    {
                        displayName = displayName.Remove(0, 1);
                    }
                }
                _dataSource = UserVariables.UserDataSources.Instance.CreateNumber(uniqueName, displayName, true);
                _dataSource.Units = dataProvider.Units;
                _dataSource.SetNumberFormatting(dataProvider.NumberFormatting);
            }
        }

        private void DeleteDataSource()
        {
            UserVariables.UserDataSources.Instance.RemoveDatasource(_dataSource);
            _dataSource = null;
        }

        /// <summary>
        /// Delete first, then create, so only one user variable exists per consumer. The new one
        /// carries a fresh GUID and the provider's current name.
        /// </summary>
        private void UpdateDataSource()
        {
            DeleteDataSource();

            CreateDataSource(_originalDataProvider, _identifier);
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
            // The provider is unhooked first so a late Name change cannot recreate the user
            // variable during teardown. The value is unhooked before being disposed so no final
            // update writes to a variable being removed.
            if (disposing)
            {
                UnhookDataProvider(_originalDataProvider);
                _originalDataProvider = null;

                UnhookPropertyChanged(_value, OnValuePropertyChanged);
                _value.Dispose();
                _value = null;

                DeleteDataSource();

                DataSoureChanged = null;
            }
            base.DisposeInternal(disposing);
        }
        #endregion

        #region public properties
        /// <summary>
        /// Gets the datasource path of the datasource behind this data consumer datasource.
        /// </summary>
        internal string DataSourceName => _dataSource?.Path;
        /// <summary>
        /// Gets or sets the name of the datasource behind this data consumer datasource.
        /// </summary>
        internal string Name
        {
            get => _dataSource?.Name;
            set
            {
                if (_dataSource is not null)
                    _dataSource.Name = value;
            }
        }
        /// <summary>
        /// Gets the units of the datasource behind this data consumer datasource.
        /// </summary>
        internal string Units => _originalDataProvider?.Units;
        /// <summary>
        /// Gets the name of the dataprovider behind this data consumer datasource.
        /// </summary>
        internal string DataProviderName => _originalDataProvider?.Name;
        /// <summary>
        /// Gets the identifier for this data consumer datasource.
        /// </summary>
        internal string Identifier => _identifier;
        /// <summary>
        /// Gets the value of the datasource behind this data consumer datasource.
        /// </summary>
        internal double Value
        {
            get
            {
                if (_dataSource == null)
                {
                    // NaN signals that no user variable exists.
                    return double.NaN;
                }
                return _dataSource.Value;
            }
        }
        /// <summary>
        /// Gets the dataprovider of this data consumer datasource.
        /// </summary>
        internal IPWDataProvider DataProvider => _originalDataProvider;
        /// <summary>
        /// Gets the dataprovider number formatting.
        /// </summary>
        internal string NumberFormatting
        {
            get => _originalDataProvider?.NumberFormatting;
            set
            {
                if (_originalDataProvider is null)
                    return;
                _originalDataProvider.NumberFormatting = value;
            }
        }
        internal DataProviderProperties Properties
        {
            get => _originalDataProvider?.Properties;
            set
            {
                if (_originalDataProvider is null)
                    return;
                _originalDataProvider.Properties = value;
            }
        }

        /// <summary>
        /// Red is returned when there is no provider.
        /// </summary>
        internal Color Color => _originalDataProvider?.Color ?? Color.Red;

        internal IPWDataProvider OriginalDataProvider => _originalDataProvider;
        #endregion
    }
}
