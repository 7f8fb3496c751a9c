/*
 * Holds a private, editable copy of the nine *Default values stored on Data.Preferences.Instance,
 * so edits made through the properties stay local until Apply writes all of them back.
 * LoadDefaults fills the copy from the shared instance, while LoadFactoryDefault fills it from
 * static factory members of the Preferences type; both then call SetupUI. While the object is
 * alive it listens to the shared instance. When one of the *Default values changes elsewhere, the
 * matching field is overwritten and the change is forwarded, under the local property name, to
 * PreferencesPropertyChanged. The constructor loads the values before it subscribes, and disposal
 * removes the subscription.
 */
using Perception.Core.Property;

namespace Perception.PowerWizard
{
	public class SetupParametersDefault : SetupParametersBase
    {
        #region Fields

        /// <summary>
        /// These are working copies, one per *Default preference. Each is read by Apply and written
        /// by LoadDefaults, LoadFactoryDefault, the property setters and
        /// OnPreferencesPropertyChanged.
        /// </summary>
        private bool _showReferencePulseAndPositionSettings;
		private bool _useSpecialCharacters;
		private bool _useVoltageTransducers;
		private bool _useUniqueTransducers;
		private bool _useIndependentFilters;
		private double _instantaneousTimeConstant;
		private bool _useSetScalarFromFieldbus;
		private int _startIndexSetScalarFromFieldbus;
        private bool _showMotorProperties;

        #endregion

        #region Construction & Destruction

        public SetupParametersDefault()
		{
			// This runs after the base constructor. Until this line the fields hold their zero
			// values (false, 0, 0.0), and anything that reads the properties earlier sees those
			// values.
			LoadDefaults();

			// The subscription on the shared singleton has to be removed at disposal, or the
			// singleton keeps this object reachable and keeps invoking its handler.
			Disposed += OnDisposed;

			// Hook into a static object that is used throughout the app.
            PropertyChanged.HookPropertyChanged(Data.Preferences.Instance, OnPreferencesPropertyChanged);
		}

		private void OnDisposed(object sender, System.EventArgs e)
		{
			// Unhook our static object
            PropertyChanged.UnhookPropertyChanged(Data.Preferences.Instance, OnPreferencesPropertyChanged);
		}

        #endregion

        #region Properties

        /// <summary>
        /// This setter changes only the field. Of all the setters, only UseSetScalarFromFieldbus
        /// and StartIndexSetScalarFromFieldbus also raise PreferencesPropertyChanged.
        /// </summary>
        protected override bool ShowReferencePulseAndPosition
		{
			get => _showReferencePulseAndPositionSettings;
			set => _showReferencePulseAndPositionSettings = value;
        }

        protected override bool ShowMotorProperties
        {
            get => _showMotorProperties;
            set => _showMotorProperties = value;
        }

        protected override bool UseSpecialCharacters
		{
			get => _useSpecialCharacters;
			set => _useSpecialCharacters = value;
		}

		protected override bool UseVoltageTransducers
		{
			get => _useVoltageTransducers;
			set => _useVoltageTransducers = value;
		}

		protected override bool UseUniqueTransducers
		{
			get => _useUniqueTransducers;
			set => _useUniqueTransducers = value;
		}

		protected override bool UseIndependentFilters
		{
			get => _useIndependentFilters;
			set => _useIndependentFilters = value;
        }

        protected override double InstantaneousTimeConstant
		{
			get => _instantaneousTimeConstant;
			set => _instantaneousTimeConstant = value;
		}

		protected override bool UseSetScalarFromFieldbus
		{
			get => _useSetScalarFromFieldbus;
			// After storing the value, the setter raises PreferencesPropertyChanged under this
			// property's name. There is no equality check, so assigning the same value again still
			// notifies.
			set
			{
				_useSetScalarFromFieldbus = value;

				PreferencesPropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(UseSetScalarFromFieldbus)));
			}
		}

		protected override int StartIndexSetScalarFromFieldbus
		{
			get => _startIndexSetScalarFromFieldbus;
			set
			{
				// Same pattern as UseSetScalarFromFieldbus: any int is stored as given and a
				// notification follows on every assignment.
				_startIndexSetScalarFromFieldbus = value;

				PreferencesPropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(StartIndexSetScalarFromFieldbus)));
			}
		}

		#endregion

		#region Methods

		// This is for when some other code (elsewhere in the app) updates our preferences.
		private void OnPreferencesPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// Only *Default names are handled. The field is refreshed from Preferences.Instance
			// first and the change is forwarded afterwards, so anything reading the property
			// during the notification already sees the new value. For example, if
			// UseVoltageTransducersDefault is set to true elsewhere, _useVoltageTransducers
			// becomes true and UseVoltageTransducers is forwarded. Any unapplied local edit to
			// that value is lost.
			switch (e.PropertyName)
			{
				case nameof(Data.Preferences.UseSpecialCharactersDefault):
					_useSpecialCharacters = Data.Preferences.Instance.UseSpecialCharactersDefault;
					PreferencesPropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(UseSpecialCharacters)));
					break;
				case nameof(Data.Preferences.UseVoltageTransducersDefault):
					_useVoltageTransducers = Data.Preferences.Instance.UseVoltageTransducersDefault;
					PreferencesPropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(UseVoltageTransducers)));
					break;
				case nameof(Data.Preferences.UseUniqueTransducersDefault):
					_useUniqueTransducers = Data.Preferences.Instance.UseUniqueTransducersDefault;
					PreferencesPropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(UseUniqueTransducers)));
					break;
				case nameof(Data.Preferences.UseIndependentFiltersDefault):
					_useIndependentFilters = Data.Preferences.Instance.UseIndependentFiltersDefault;
					PreferencesPropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(UseIndependentFilters)));
					break;
				case nameof(Data.Preferences.ShowReferencePulseAndPositionSettingsDefault):
					// The preference name ends in "SettingsDefault", but the local property it
					// maps to is ShowReferencePulseAndPosition.
					_showReferencePulseAndPositionSettings = Data.Preferences.Instance.ShowReferencePulseAndPositionSettingsDefault;
					PreferencesPropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(ShowReferencePulseAndPosition)));
					break;
                case nameof(Data.Preferences.ShowMotorPropertiesDefault):
					_showMotorProperties = Data.Preferences.Instance.ShowMotorPropertiesDefault;
					PreferencesPropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(ShowMotorProperties)));
                    break;
                case nameof(Data.Preferences.InstantaneousTimeConstantDefault):
					_instantaneousTimeConstant = Data.Preferences.Instance.InstantaneousTimeConstantDefault;
					PreferencesPropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(InstantaneousTimeConstant)));
					break;
				case nameof(Data.Preferences.UseSetScalarFromFieldbusDefault):
					_useSetScalarFromFieldbus = Data.Preferences.Instance.UseSetScalarFromFieldbusDefault;
					PreferencesPropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(UseSetScalarFromFieldbus)));
					break;
				case nameof(Data.Preferences.StartIndexSetScalarFromFieldbusDefault):
					_startIndexSetScalarFromFieldbus = Data.Preferences.Instance.StartIndexSetScalarFromFieldbusDefault;
					PreferencesPropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(StartIndexSetScalarFromFieldbus)));
					break;
			}
		}

        /// <summary>
        /// Writes every field to its matching *Default on the shared instance. If those writes
        /// raise change notifications, this object's own handler copies the same value back into
        /// its field, so the local copy is left unchanged.
        /// </summary>
        public void Apply()
        {
            Data.Preferences.Instance.UseSpecialCharactersDefault = _useSpecialCharacters;
            Data.Preferences.Instance.UseVoltageTransducersDefault = _useVoltageTransducers;
            Data.Preferences.Instance.UseUniqueTransducersDefault = _useUniqueTransducers;
            Data.Preferences.Instance.UseIndependentFiltersDefault = _useIndependentFilters;
            Data.Preferences.Instance.ShowReferencePulseAndPositionSettingsDefault = _showReferencePulseAndPositionSettings;
            Data.Preferences.Instance.InstantaneousTimeConstantDefault = _instantaneousTimeConstant;
            Data.Preferences.Instance.UseSetScalarFromFieldbusDefault = _useSetScalarFromFieldbus;
            Data.Preferences.Instance.StartIndexSetScalarFromFieldbusDefault = _startIndexSetScalarFromFieldbus;
            Data.Preferences.Instance.ShowMotorPropertiesDefault = _showMotorProperties;
        }

        /// <summary>
        /// Discards every local edit by reloading the stored *Default values, then calls SetupUI.
        /// The constructor calls this before it subscribes to the shared instance.
        /// </summary>
        public void LoadDefaults()
        {
            _useSpecialCharacters = Data.Preferences.Instance.UseSpecialCharactersDefault;
            _useVoltageTransducers = Data.Preferences.Instance.UseVoltageTransducersDefault;
            _useUniqueTransducers = Data.Preferences.Instance.UseUniqueTransducersDefault;
            _useIndependentFilters = Data.Preferences.Instance.UseIndependentFiltersDefault;
            _showReferencePulseAndPositionSettings = Data.Preferences.Instance.ShowReferencePulseAndPositionSettingsDefault;
            _instantaneousTimeConstant = Data.Preferences.Instance.InstantaneousTimeConstantDefault;
            _useSetScalarFromFieldbus = Data.Preferences.Instance.UseSetScalarFromFieldbusDefault;
            _startIndexSetScalarFromFieldbus = Data.Preferences.Instance.StartIndexSetScalarFromFieldbusDefault;
            _showMotorProperties = Data.Preferences.Instance.ShowMotorPropertiesDefault;

            SetupUI();
        }

        /// <summary>
        /// The factory values are static members read from the Preferences type, not from the
        /// instance. Nothing on Preferences.Instance changes until Apply is called.
        /// </summary>
        public void LoadFactoryDefault()
        {
            _useSpecialCharacters = Data.Preferences.UseSpecialCharactersFactoryDefault;
            _useVoltageTransducers = Data.Preferences.UseVoltageTransducersFactoryDefault;
            _useUniqueTransducers = Data.Preferences.UseUniqueTransducersFactoryDefault;
            _useIndependentFilters = Data.Preferences.UseIndependentFiltersFactoryDefault;
            _showReferencePulseAndPositionSettings = Data.Preferences.ShowReferencePulseAndPositionSettingsFactoryDefault;
            _instantaneousTimeConstant = Data.Preferences.InstantaneousTimeConstantFactoryDefault;
            _useSetScalarFromFieldbus = Data.Preferences.UseSetScalarFromFieldbusFactoryDefault;
            _startIndexSetScalarFromFieldbus = Data.Preferences.StartIndexSetScalarFromFieldbusFactoryDefault;
            _showMotorProperties = Data.Preferences.ShowMotorPropertiesFactoryDefault;

            SetupUI();
        }

        #endregion
    }
}
