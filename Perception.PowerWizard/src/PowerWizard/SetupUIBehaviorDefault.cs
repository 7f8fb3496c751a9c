/*
 * Gives SetupUIBehaviorBase five local boolean fields holding an editable copy of the *Default
 * behaviour preferences, so ticking a box changes only this object until Apply writes all five to
 * Data.Preferences.Instance. LoadDefaults copies the stored defaults in, and LoadFactoryDefault
 * copies static factory values from the Preferences type; both then call SetupUI to set the check
 * boxes. The control also subscribes to the shared instance. For four *Default names it asks the
 * base class to refresh the matching check box from its field.
 */
using System.ComponentModel;
using Perception.Core.Property;

namespace Perception.PowerWizard
{
	public class SetupUIBehaviorDefault : SetupUIBehaviorBase
    {
        #region Fields

        /// <summary>
        /// All of these are false while the base constructor runs SetupUI, and LoadDefaults fills
        /// them in this class's constructor.
        /// </summary>
        private bool _showSetupOnDoubleClick;
		private bool _showResourceUsage;
		private bool _useColoredMeters;
		private bool _useDigitalMeters;
		private bool _useShortedMeterNames;

        #endregion

        #region Construction & Destruction

        public SetupUIBehaviorDefault()
		{
			// This replaces the all-false state the base constructor displayed. The base has
			// already hooked CheckedChanged, so each box whose state changes writes its value back
			// to the same field.
			LoadDefaults();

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

		#region Methods

		protected override bool ShowSetupOnDoubleClick
		{
			get => _showSetupOnDoubleClick;
			set => _showSetupOnDoubleClick = value;
		}

		protected override bool ShowResourceUsage
		{
			get => _showResourceUsage;
			set => _showResourceUsage = value;
		}

		protected override bool UseColoredMeters
		{
			get => _useColoredMeters;
			set => _useColoredMeters = value;
		}

		protected override bool UseDigitalMeters
		{
			get => _useDigitalMeters;
			set => _useDigitalMeters = value;
		}

		protected override bool UseShortenedMeterNames
		{
			get => _useShortedMeterNames;
			set => _useShortedMeterNames = value;
		}

        // This is for when some other code (elsewhere in the app) updates our preferences.
        private void OnPreferencesPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Forwards only the local property name, and the base then re-reads the field, which
			// this handler leaves unchanged. Names without a case, ShowResourceUsageDefault among
			// them, are ignored.
			switch (e.PropertyName)
			{
				case nameof(Data.Preferences.ShowSetupOnDoubleClickDefault):
					PreferencesPropertyChanged(this, new PropertyChangedEventArgs(nameof(ShowSetupOnDoubleClick)));
					break;
				case nameof(Data.Preferences.UseColoredMetersDefault):
					PreferencesPropertyChanged(this, new PropertyChangedEventArgs(nameof(UseColoredMeters)));
					break;
                case nameof(Data.Preferences.UseDigitalMetersDefault):
                    PreferencesPropertyChanged(this, new PropertyChangedEventArgs(nameof(UseDigitalMeters)));
                    break;
                case nameof(Data.Preferences.UseShortenedMeterNamesDefault):
					PreferencesPropertyChanged(this, new PropertyChangedEventArgs(nameof(UseShortenedMeterNames)));
					break;
			}
		}

		/// <summary>
		/// Writes all five fields to the matching *Default members of the shared instance; until
		/// this runs, ticking boxes has no effect outside this object.
		/// </summary>
		public void Apply()
        {
			Data.Preferences.Instance.ShowSetupOnDoubleClickDefault = _showSetupOnDoubleClick;
			Data.Preferences.Instance.ShowResourceUsageDefault = _showResourceUsage;
			Data.Preferences.Instance.UseColoredMetersDefault = _useColoredMeters;
			Data.Preferences.Instance.UseDigitalMetersDefault = _useDigitalMeters;
			Data.Preferences.Instance.UseShortenedMeterNamesDefault = _useShortedMeterNames;
        }

        /// <summary>
        /// Discards unapplied edits by reloading the stored defaults, then calls SetupUI to push
        /// the fields into the check boxes.
        /// </summary>
        public void LoadDefaults()
        {
			_showSetupOnDoubleClick = Data.Preferences.Instance.ShowSetupOnDoubleClickDefault;
			_showResourceUsage = Data.Preferences.Instance.ShowResourceUsageDefault;
			_useColoredMeters = Data.Preferences.Instance.UseColoredMetersDefault;
			_useDigitalMeters = Data.Preferences.Instance.UseDigitalMetersDefault;
			_useShortedMeterNames = Data.Preferences.Instance.UseShortenedMeterNamesDefault;

			SetupUI();
        }

		/// <summary>
		/// Reads static factory members from the Preferences type, so the shared instance is
		/// unchanged until Apply is called.
		/// </summary>
		public void LoadFactoryDefault()
		{
			_showSetupOnDoubleClick = Data.Preferences.ShowSetupOnDoubleClickFactoryDefault;
			_showResourceUsage = Data.Preferences.ShowResourceUsageFactoryDefault;
			_useColoredMeters = Data.Preferences.UseColoredMetersFactoryDefault;
			_useDigitalMeters = Data.Preferences.UseDigitalMetersFactoryDefault;
			_useShortedMeterNames = Data.Preferences.UseShortenedMeterNamesFactoryDefault;

			SetupUI();
		}

        #endregion
    }
}
