/*
 * Binds the five check boxes of SetupUIBehaviorBase directly to the live values on
 * Data.Preferences.Instance, so ticking a box changes the shared preference immediately. For its
 * whole lifetime the control listens to that instance's change notifications. For each of the five
 * wrapped preference names, it asks the base class to refresh the matching check box, and here the
 * names match one to one. The subscription is removed when the control is disposed.
 */
using System.ComponentModel;
using Perception.Core.Property;
using Perception.PowerWizard.Data;


namespace Perception.PowerWizard
{
	public class SetupUIBehaviorCurrent : SetupUIBehaviorBase
	{
		#region Construction & Destruction

		public SetupUIBehaviorCurrent()
		{
			// The base constructor has already run SetupUI. That works here because these
			// properties read the shared instance rather than fields that are still unset.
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

		/// <summary>
		/// For example, if another part of the app sets UseColoredMeters on Preferences.Instance,
		/// the base reads it back through the property and sets the check box. Names ending in
		/// Default match no case and are ignored.
		/// </summary>
		private void OnPreferencesPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case nameof(Data.Preferences.ShowSetupOnDoubleClick):
					PreferencesPropertyChanged(this, new PropertyChangedEventArgs(nameof(ShowSetupOnDoubleClick)));
					break;
				case nameof(Data.Preferences.ShowResourceUsage):
					PreferencesPropertyChanged(this, new PropertyChangedEventArgs(nameof(ShowResourceUsage)));
					break;
				case nameof(Data.Preferences.UseColoredMeters):
					PreferencesPropertyChanged(this, new PropertyChangedEventArgs(nameof(UseColoredMeters)));
					break;
                case nameof(Data.Preferences.UseDigitalMeters):
                    PreferencesPropertyChanged(this, new PropertyChangedEventArgs(nameof(UseDigitalMeters)));
                    break;
                case nameof(Data.Preferences.UseShortenedMeterNames):
					PreferencesPropertyChanged(this, new PropertyChangedEventArgs(nameof(UseShortenedMeterNames)));
					break;
			}
		}

		protected override bool ShowSetupOnDoubleClick
		{
			// With no backing field, a tick in the box is stored on the shared instance right
			// away.
			get => Data.Preferences.Instance.ShowSetupOnDoubleClick;
			set => Data.Preferences.Instance.ShowSetupOnDoubleClick = value;
		}

		protected override bool ShowResourceUsage
		{
			get => Data.Preferences.Instance.ShowResourceUsage;
			set => Data.Preferences.Instance.ShowResourceUsage = value;
		}

		protected override bool UseColoredMeters
		{
			get => Data.Preferences.Instance.UseColoredMeters;
			set => Data.Preferences.Instance.UseColoredMeters = value;
		}

        protected override bool UseDigitalMeters
        {
            get => Data.Preferences.Instance.UseDigitalMeters;
            set => Data.Preferences.Instance.UseDigitalMeters = value;
        }

        protected override bool UseShortenedMeterNames
        {
            get => Data.Preferences.Instance.UseShortenedMeterNames;
            set => Data.Preferences.Instance.UseShortenedMeterNames = value;
        }

        #endregion
    }
}
