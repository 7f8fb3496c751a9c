/*
 * Declares a container that builds and tears down the parts of a spectral display: the domain
 * model, the visualization view model made from it, and the properties view model that takes both.
 * It also moves the domain model through serialization and through Store/Restore pairs for state
 * and properties. The Dispose methods take no argument, so they can only act on instances the
 * container itself holds.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using System.Windows;
using ICommand = System.Windows.Input.ICommand;
using System.Windows.Media;
using Perception.Components;
using Perception.Core.Binding;
using Perception.FFT;
using Perception.FFT.Averaging_Classes;
using Perception.Interfaces;
using Perception.Interfaces.Components;
using Perception.Interfaces.Data;
using Perception.Interfaces.DisplayLink;
using TimeView;
using TimeDisplayLib;
using Perception.Core.Property;
using System.Windows.Media.Imaging;
using Font = System.Drawing.Font;
using Perception.SpectralDisplay.Data;
using Perception.SpectralDisplay.Data.Model;

namespace Perception.Interfaces.Components
{
    public interface IDependencyInjectionContainer
    {
        ISpectralDisplayDomainModel CreatePropertiesDataModel(IAveragingDisplayTimeReference timeReference, ILicenseProvider licenseProvider);
        /// <summary>
        /// Needs a domain model and a visualization view model. A model from
        /// CreatePropertiesDataModel, DeserializeDataModel or RestoreState, and a view model from
        /// CreateViewModel, must exist first.
        /// </summary>
        IPropertiesViewModel CreatePropertiesViewModel(int selectedtab, ISpectralDisplayDomainModel model, ReadOnlyObservableCollection<IDisplayLinkSource> displayCollection, ISpectralDisplayVisualizationViewModel visualizationViewModel);
        ISpectralDisplayVisualizationViewModel CreateViewModel(ISpectralDisplayDomainModel displayModel);
        ISpectralDisplayDomainModel DeserializeDataModel(SerializationInfo info, StreamingContext context, ILicenseProvider licenseProvider, ITimeReference timeReference);
        void DisposeDomainModel();
        void DisposePropertiesViewModel();
        void DisposeViewModel();
        void RestoreProperties();
        ISpectralDisplayDomainModel RestoreState(ILicenseProvider licenseProvider, ITimeReference timeReference);
        void SerializeDataModel(SerializationInfo info, StreamingContext context);
        void StoreProperties();
        void StoreState();
    }
}
