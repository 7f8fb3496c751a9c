using System;
using System.Collections.ObjectModel;
using Perception.Interfaces.Components;
using Perception.Interfaces.Data;
using Perception.Interfaces.DisplayLink;
using Perception.SpectralDisplay.Data;

namespace Perception.Components.SpectralDisplay
{
    /// <summary>
    /// The spectral display component: a sheet component showing a spectral visualization (its active view
    /// model, linked to a time display), live while an acquisition runs. Its container creates its models,
    /// view models and properties; the component is the time reference they share and asks the key for
    /// its licence.
    /// </summary>
    public class SpectralDisplay : SheetComponent, IComponentAcquisitionState, IAveragingDisplayTimeReference, ILicenseProvider
    {
        private readonly IDependencyInjectionContainer _container;
        private readonly ISpectralDisplayDomainModel _model;
        private double _time = double.NaN;

        public SpectralDisplay() : this(new SpectralDisplayDependencyInjectionContainer())
        {
        }

        /// <summary>
        /// Creates the models in the order the container needs: domain model, then view model.
        /// </summary>
        protected SpectralDisplay(IDependencyInjectionContainer container)
        {
            _container = container;
            _model = _container.CreatePropertiesDataModel(this, this);
            ActiveViewModel = _container.CreateViewModel(_model);
        }

        /// <summary>The visualization shown (layout, live and review plots).</summary>
        public ISpectralDisplayVisualizationViewModel ActiveViewModel { get; private set; }

        /// <summary>The properties of the display, made when they are opened.</summary>
        public IPropertiesViewModel PropertiesViewModel { get; private set; }

        /// <summary>The displays the properties offer to link to.</summary>
        public ReadOnlyObservableCollection<IDisplayLinkSource> LinkSources { get; } =
            new ReadOnlyObservableCollection<IDisplayLinkSource>(new ObservableCollection<IDisplayLinkSource>());

        /// <summary>Whether an acquisition is running (shown live) as last told.</summary>
        public bool Acquiring { get; private set; }

        /// <summary>Whether the frame cursor of the linked time display is shown on the spectrum.</summary>
        public bool FrameCursorVisible { get; private set; } = true;

        public void SetAcquisitionState(int Running, int OneShot, int Stopping, int Paused, int Idle)
        {
            Acquiring = Running != 0 || OneShot != 0;
        }

        public void SetFrameCursorVisibility(bool visible)
        {
            FrameCursorVisible = visible;
        }

        /// <summary>The properties are made after the models and view model they show.</summary>
        public override void OpenProperties()
        {
            _container.DisposePropertiesViewModel();
            PropertiesViewModel = _container.CreatePropertiesViewModel(0, _model, LinkSources, ActiveViewModel);
        }

        protected override void OnDisposed(object sender, EventArgs e)
        {
            _container.DisposePropertiesViewModel();
            _container.DisposeViewModel();
            _container.DisposeDomainModel();
            base.OnDisposed(sender, e);
        }

        #region Time reference and licence

        /// <summary>The time of the frame shown.</summary>
        public double Time
        {
            get { return _time; }
            set
            {
                _time = value;
                NotifyPropertyChanged();
            }
        }

        public double Duration { get; set; }

        public ReplayModeType CursorReplayMode { get; set; }

        public void RedrawCursor(double time, double averageStart, double averageEnd, CursorType cursorType)
        {
            Time = time;
        }

        public void UpdateTimeWithoutRedraw(double time)
        {
            Time = time;
        }

        /// <summary>The key's BasicFFT option (0x20).</summary>
        bool ILicenseProvider.IsLicensed
        {
            get { return SecurityKeyHelper.Instance.OptionAllowed(0x20); }
        }

        #endregion
    }
}
