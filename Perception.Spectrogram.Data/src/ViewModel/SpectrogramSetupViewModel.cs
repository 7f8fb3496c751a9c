/*
 * Presents the spectrogram setup's mode to the view as a pair of bool flags and a pair of
 * visibilities, and exposes the RPM and time filtering strategy view models it is given. It
 * listens to the setup's property changes from construction until disposal. Whenever
 * SpectrogramSetupMode changes, it raises change notifications for all four mode-derived
 * properties so the bound controls refresh together.
 */
using Perception.Interfaces.Components;
using Perception.SpectralDisplay.Data.ViewModel;
using System.ComponentModel;
using Visibility = System.Windows.Visibility;

namespace Perception.Spectrogram.Data.ViewModel
{
    public class SpectrogramSetupViewModel : Core.Property.PropertyChanged, ISpectrogramSetupViewModel
    {
        /// <summary>
        /// The setup whose mode every mode property reads and writes; its change events are hooked
        /// in the constructor and unhooked on dispose.
        /// </summary>
        readonly ISpectrogramSetup _SpectrogramSetup;
        private readonly RPMFilteringStrategyViewModel _rpmFilteringStrategyViewModel;
        private readonly TimeFilteringStrategyViewModel _timeFilteringStrategyViewModel;

        public SpectrogramSetupViewModel(ISpectrogramSetup SpectrogramSetup, RPMFilteringStrategyViewModel rpmskippingStrategyViewModel, TimeFilteringStrategyViewModel TimeFilteringStrategyViewModel)
        {
            this._SpectrogramSetup = SpectrogramSetup;
            _rpmFilteringStrategyViewModel = rpmskippingStrategyViewModel;
            _timeFilteringStrategyViewModel = TimeFilteringStrategyViewModel;

            HookPropertyChanged(_SpectrogramSetup, OnSpectrogramSetupChanged);
        }
        protected override void DisposeInternal(bool disposing)
        {
            if(disposing)
            {
               UnhookPropertyChanged(_SpectrogramSetup, OnSpectrogramSetupChanged);
            }
            base.DisposeInternal(disposing);
        }

        /// <summary>
        /// Only SpectrogramSetupMode matters here; changes to other setup properties are ignored.
        /// </summary>
        private void OnSpectrogramSetupChanged(object sender, PropertyChangedEventArgs e)
        {
            switch(e.PropertyName)
            {
                case nameof(ISpectrogramSetup.SpectrogramSetupMode):
                    NotifyPropertyChanged(nameof(RPMModeEnabled));
                    NotifyPropertyChanged(nameof(TimeModeEnabled));
                    NotifyPropertyChanged(nameof(RPMModeVisible));
                    NotifyPropertyChanged(nameof(TimeModeVisible));
                    break;
            }
        }

        public RPMFilteringStrategyViewModel RPMFilteringStrategyViewModel => _rpmFilteringStrategyViewModel;
        public TimeFilteringStrategyViewModel TimeFilteringStrategyViewModel => _timeFilteringStrategyViewModel;
      
        public bool RPMModeEnabled
        {
            get => this._SpectrogramSetup.SpectrogramSetupMode == SpectrogramSetupMode.RPM;
            // Setting false is ignored, so clearing one flag never changes the mode; setting the
            // other flag to true does, and the resulting mode change notification then refreshes
            // both flags.
            set
            {
                if (value) this._SpectrogramSetup.SpectrogramSetupMode = SpectrogramSetupMode.RPM;
            }
        }
        public bool TimeModeEnabled
        {
            get => this._SpectrogramSetup.SpectrogramSetupMode == SpectrogramSetupMode.Time;
            set
            {
                if (value) this._SpectrogramSetup.SpectrogramSetupMode = SpectrogramSetupMode.Time;
            }
        }

        /// <summary>
        /// Only the section for the current mode is visible; the other is collapsed and takes no
        /// layout space.
        /// </summary>
        public Visibility RPMModeVisible => this._SpectrogramSetup.SpectrogramSetupMode == SpectrogramSetupMode.RPM ? Visibility.Visible : Visibility.Collapsed;
        public Visibility TimeModeVisible => this._SpectrogramSetup.SpectrogramSetupMode == SpectrogramSetupMode.Time ? Visibility.Visible : Visibility.Collapsed;

    }
}
