/*
 * Exposes the live, app-wide Data.Preferences.Instance values through the setup-parameter
 * properties of SetupParametersBase, so every read or write goes straight to the shared object and
 * no local copy is kept. The constructor subscribes to that object's change notifications, and the
 * Disposed handler removes the subscription again. When a notification names one of the nine
 * wrapped preferences, the handler turns it into the matching local property name and passes it to
 * the inherited PreferencesPropertyChanged. Any other name is ignored.
 */
using Perception.Core.Property;

namespace Perception.PowerWizard
{
	internal class SetupParametersCurrent : SetupParametersBase
	{
		#region Construction & Destruction

		public SetupParametersCurrent()
		{
			// The Disposed handler removes the subscription from the long-lived Preferences
			// singleton. Without it the singleton would keep a reference to this object and keep
			// calling it after disposal.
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
		/// The local name drops the "Settings" suffix of the preference it wraps. The switch in
		/// OnPreferencesPropertyChanged maps one name to the other.
		/// </summary>
		protected override bool ShowReferencePulseAndPosition
		{
			// There is no backing field, so a value set here is seen at once by every other reader
			// and subscriber of Preferences.Instance.
			get => Data.Preferences.Instance.ShowReferencePulseAndPositionSettings;
			set => Data.Preferences.Instance.ShowReferencePulseAndPositionSettings = value;
		}

		protected override bool ShowMotorProperties
		{
			get => Data.Preferences.Instance.ShowMotorProperties;
			set => Data.Preferences.Instance.ShowMotorProperties = value;
		}

		protected override double InstantaneousTimeConstant
		{
			get => Data.Preferences.Instance.InstantaneousTimeConstant;
			set => Data.Preferences.Instance.InstantaneousTimeConstant = value;
		}

		protected override bool UseSpecialCharacters
		{
			get => Data.Preferences.Instance.UseSpecialCharacters;
			set => Data.Preferences.Instance.UseSpecialCharacters = value;
		}

		protected override bool UseVoltageTransducers
		{
			get => Data.Preferences.Instance.UseVoltageTransducers;
			set => Data.Preferences.Instance.UseVoltageTransducers = value;
		}

		protected override bool UseUniqueTransducers
		{
			get => Data.Preferences.Instance.UseUniqueTransducers;
			set => Data.Preferences.Instance.UseUniqueTransducers = value;
		}

		protected override bool UseIndependentFilters
		{
			get => Data.Preferences.Instance.UseIndependentFilters;
			set => Data.Preferences.Instance.UseIndependentFilters = value;
		}

		protected override bool UseSetScalarFromFieldbus
		{
			get => Data.Preferences.Instance.UseSetScalarFromFieldbus;
			set => Data.Preferences.Instance.UseSetScalarFromFieldbus = value;
		}

		/// <summary>
		/// The int is passed through as given; this class enforces no range.
		/// </summary>
		protected override int StartIndexSetScalarFromFieldbus
		{
			get => Data.Preferences.Instance.StartIndexSetScalarFromFieldbus;
			set => Data.Preferences.Instance.StartIndexSetScalarFromFieldbus = value;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Translates a Preferences property name into this class's property name. For example, a
		/// change to ShowReferencePulseAndPositionSettings is forwarded as
		/// ShowReferencePulseAndPosition. The *Default variants and any other names match no case
		/// and are ignored.
		/// </summary>
		private void OnPreferencesPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case nameof(Data.Preferences.UseSpecialCharacters):
					PreferencesPropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(UseSpecialCharacters)));
					break;
				case nameof(Data.Preferences.UseVoltageTransducers):
					PreferencesPropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(UseVoltageTransducers)));
					break;
				case nameof(Data.Preferences.UseUniqueTransducers):
					PreferencesPropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(UseUniqueTransducers)));
					break;
				case nameof(Data.Preferences.UseIndependentFilters):
					PreferencesPropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(UseIndependentFilters)));
					break;
				case nameof(Data.Preferences.ShowReferencePulseAndPositionSettings):
					PreferencesPropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(ShowReferencePulseAndPosition)));
					break;
				case nameof(Data.Preferences.ShowMotorProperties):
                    PreferencesPropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(ShowMotorProperties)));
                    break;
                case nameof(Data.Preferences.InstantaneousTimeConstant):
					PreferencesPropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(InstantaneousTimeConstant)));
					break;
				case nameof(Data.Preferences.UseSetScalarFromFieldbus):
					PreferencesPropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(UseSetScalarFromFieldbus)));
					break;
				case nameof(Data.Preferences.StartIndexSetScalarFromFieldbus):
					PreferencesPropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(StartIndexSetScalarFromFieldbus)));
					break;
			}
		}

		#endregion
	}
}
