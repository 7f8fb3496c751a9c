/*
 * Checks the order in which the spectral display component asks its dependency injection container
 * for its parts and gives them back. A recording container logs each create and dispose call,
 * keeps the arguments it receives and returns fixed objects, so the test can compare the call log
 * and object identities. A second test disposes the real container's domain model twice without
 * ever having made one.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.Serialization;
using Perception.Interfaces.Components;
using Perception.Interfaces.DisplayLink;
using Xunit;

namespace Perception.Tests.SpectralDisplayData
{
    public class SpectralDisplayComponentTests
    {
        // The real container's layout model needs WPF (not under Mono): the component is given a container
        // that records what it is asked, in the container's interface.
        [Fact]
        public void ComponentCreatesModelThenViewModelThenPropertiesAndDisposesThemInReverse()
        {
            var container = new RecordingContainer();
            // Constructing the component already creates the domain model and then that model's
            // view model. The properties view model waits for OpenProperties.
            var display = new Display(container);

            Assert.Equal(new[] { "model", "view model" }, container.Calls);
            // The component passes itself as the time reference, together with a license provider
            // that reports unlicensed.
            Assert.Same(display, container.TimeReference);
            Assert.False(container.LicenseProvider.IsLicensed);
            Assert.Same(container.ViewModel, display.ActiveViewModel);

            // Opening the properties first disposes any earlier properties view model, which puts
            // "dispose properties" before "properties" in the log.
            display.OpenProperties();
            Assert.Same(container.Properties, display.PropertiesViewModel);
            Assert.Same(display.ActiveViewModel, container.PropertiesOf);

            // Dispose gives back the properties, view model and model in reverse order of their
            // creation.
            display.Dispose();
            Assert.Equal(new[] { "model", "view model", "dispose properties", "properties",
                "dispose properties", "dispose view model", "dispose model" }, container.Calls);
        }

        [Fact]
        public void ContainerDisposesADomainModelItNeverMadeWithoutThrowing()
        {
            IDependencyInjectionContainer container = new Perception.SpectralDisplay.Data.SpectralDisplayDependencyInjectionContainer();

            // The test passes when neither call throws, even though no model was ever created.
            container.DisposeDomainModel();
            container.DisposeDomainModel();
        }

        private class Display : Perception.Components.SpectralDisplay.SpectralDisplay
        {
            /// <summary>
            /// The component is built on the container passed here, through the base constructor
            /// that takes one.
            /// </summary>
            public Display(IDependencyInjectionContainer container) : base(container)
            {
            }
        }

        private class RecordingContainer : IDependencyInjectionContainer
        {
            /// <summary>
            /// Call log in order. A differently worded entry shows that an argument was not the
            /// object this container returned earlier.
            /// </summary>
            public List<string> Calls { get; } = new List<string>();
            public ITimeReference TimeReference;
            public ILicenseProvider LicenseProvider;
            public readonly Model Model = new Model();
            public readonly Model ViewModel = new Model();
            public readonly Model Properties = new Model();
            public ISpectralDisplayVisualizationViewModel PropertiesOf;

            public ISpectralDisplayDomainModel CreatePropertiesDataModel(IAveragingDisplayTimeReference timeReference, ILicenseProvider licenseProvider)
            {
                Calls.Add("model");
                TimeReference = timeReference;
                LicenseProvider = licenseProvider;
                return Model;
            }

            public ISpectralDisplayVisualizationViewModel CreateViewModel(ISpectralDisplayDomainModel displayModel)
            {
                // Logs another name when the view model is asked for any model but the one
                // created, so the call log exposes the mismatch.
                Calls.Add(displayModel == Model ? "view model" : "view model of another model");
                return ViewModel;
            }

            public IPropertiesViewModel CreatePropertiesViewModel(int selectedtab, ISpectralDisplayDomainModel model, ReadOnlyObservableCollection<IDisplayLinkSource> displayCollection, ISpectralDisplayVisualizationViewModel visualizationViewModel)
            {
                // Also requires a display collection to be passed; otherwise the logged name
                // differs.
                Calls.Add(model == Model && displayCollection != null ? "properties" : "properties of another model");
                PropertiesOf = visualizationViewModel;
                return Properties;
            }

            public void DisposeDomainModel() => Calls.Add("dispose model");
            public void DisposeViewModel() => Calls.Add("dispose view model");
            public void DisposePropertiesViewModel() => Calls.Add("dispose properties");
            /// <summary>
            /// Members the tests do not reach return null or do nothing.
            /// </summary>
            public ISpectralDisplayDomainModel DeserializeDataModel(SerializationInfo info, StreamingContext context, ILicenseProvider licenseProvider, ITimeReference timeReference) => null;
            public void RestoreProperties() { }
            public ISpectralDisplayDomainModel RestoreState(ILicenseProvider licenseProvider, ITimeReference timeReference) => null;
            public void SerializeDataModel(SerializationInfo info, StreamingContext context) { }
            public void StoreProperties() { }
            public void StoreState() { }
        }

        /// <summary>
        /// One type implements the domain model, visualization view model and properties view
        /// model, with no data. The three fields hold separate instances that are told apart by
        /// reference, and PropertyChanged is never raised.
        /// </summary>
        private class Model : ISpectralDisplayDomainModel, ISpectralDisplayVisualizationViewModel, IPropertiesViewModel
        {
            public event PropertyChangedEventHandler PropertyChanged { add { } remove { } }
            public ISpectralDisplayLayout DisplayLayout => null;
            public ISpectralDisplaySetup DisplaySetup => null;
            public ISpectralDisplaySpectralSetup SpectralSetup => null;
            public ILinePlotViewModel LiveViewModel => null;
            public ILinePlotViewModel ReviewViewModel => null;
            public IReplayDataLink ReplayLink => null;
            public void Dispose() { }
        }
    }
}
