/*
 * Builds, wires and tears down the object graph behind a spectral display, and saves and restores
 * its domain state. CreatePropertiesDataModel, RestoreState or GetModel first fill the shared
 * fields: layout, spectral setup, display setup, two cursor collections and a cursor interactor.
 * CreateViewModel and CreatePropertiesViewModel then read those fields. The domain model must
 * therefore exist before either view model is built, and each Dispose method releases its group
 * and nulls the fields. State travels as a string-keyed dictionary of ISerializable, either into
 * SerializationInfo or into a private in-memory XML snapshot.
 */
using Perception.Common;
using Perception.Interfaces;
using Perception.Interfaces.Components;
using Perception.Interfaces.DisplayLink;
using Perception.Serialization;
using Perception.SpectralDisplay.Data.Model;
using System.IO;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Perception.SpectralDisplay.Data.ViewModel;
using Perception.SpectralDisplay.Data.Properties;
using Perception.Components;
using Perception.Core.Extensions;

namespace Perception.SpectralDisplay.Data
{
	/// <summary>
	/// Members are implemented explicitly, so callers reach them only through
	/// IDependencyInjectionContainer, except the obsolete public GetModel.
	/// </summary>
	public class SpectralDisplayDependencyInjectionContainer : IDependencyInjectionContainer
    {
        #region Privates 

        /// <summary>
        /// Cursor collections owned here: filled when the domain model is built or restored,
        /// wrapped by CreateViewModel, and disposed by DisposeDomainModel.
        /// </summary>
        private ObservableCollection<ISpectralDisplayCursor> _verticalCursors;
        private ObservableCollection<ISpectralDisplayCursor> _horizontalCursors;
        private ISpectralDisplaySetup _displaySetup;
        private ISpectralDisplaySpectralSetup _spectralSetup;
        private ISpectralDisplayLayout _displayLayout;
        /// <summary>
        /// Later cast to ISplitCursorsInteractor in CreateViewModel and to CursorsInteractor in
        /// RestoreState and GetModel, so a non-null object of another type makes those casts throw
        /// InvalidCastException.
        /// </summary>
        private ICursorsInteractor _cursors;

        private DisplaySetupViewModel     _displaySetupViewModel;
        private SpectralSetupViewModel    _spectralSetupViewModel;
        private FrequencyScalePropertiesViewModel _frequencyScalePropertiesViewModel;
        private LevelScaleViewModel _levelScalePropertiesViewModel;

        private SpectralToolbarViewModel _spectralToolbarViewModel;
        private List<ICursorViewModel> _verticalCursorsViewModels;
        private List<ICursorViewModel> _horizontalCursorsViewModels;
        private CursorsViewModelContainer _cursorsViewModel;

        /// <summary>
        /// Dictionary keys shared by StoreState and RestoreState; cursor keys get the index
        /// appended, so "VerticalCursors" + 0 becomes "VerticalCursors0".
        /// </summary>
        private const string c_DisplayLayout="DisplayLayout";
        private const string c_SpectralSetup="SpectralSetup";
        private const string c_DisplaySetup="DisplaySetup";
        private const string c_DisplayDataModel="DisplayDataModel";
        private const string c_VerticalCursors = "VerticalCursors";
        private const string c_HorizontalCursors = "HorizontalCursors";
        private const string c_Cursors = "Cursors";
        private const string c_StoredState = "StoredState";
        /// <summary>
        /// Holds a single XML snapshot; taking a new one disposes the previous one, and restoring
        /// disposes it after reading.
        /// </summary>
        private MemoryStream _storedState;

        #endregion Privates 

        #region Injections 

        private ISpectralFactory Factory { get;  } = new SpectralDisplayFactory();

        #endregion Injections 

        #region Methods 
        
        ISpectralDisplayDomainModel IDependencyInjectionContainer.CreatePropertiesDataModel(IAveragingDisplayTimeReference timeReference, ILicenseProvider licenseProvider)
        {
            // The models reference each other, so all three are created before InjectDependencies
            // links them, and only then are cursors and the interactor built on top.
            _displayLayout = new LayoutDataModel(timeReference,licenseProvider,Factory, true);
            _spectralSetup = new SpectralSetupDataModel();
            _displaySetup = new DisplaySetupDataModel();

            _spectralSetup.InjectDependencies(_displayLayout);
            _displayLayout.InjectDependencies(_spectralSetup,_displaySetup, licenseProvider);

            _horizontalCursors  = SpectralDisplayFactory.CreateHorizontalCursors(Resources.EventIcons16x16_std,0, 0);
            _verticalCursors    = SpectralDisplayFactory.CreateVerticalCursors(Resources.EventIcons16x16_std, 100, 1000);

            // The horizontal cursors are paired with the Y scale and the vertical ones with the X
            // scale; the layout is passed through "as", so it arrives as null if it does not
            // implement IActiveTraceProvider.
            _cursors            = new CursorsInteractor(_horizontalCursors, _verticalCursors, _displaySetup.YScale, _displaySetup.XScale, _displayLayout as IActiveTraceProvider);

            return new SpectralDisplayDomainModel(_cursors, _spectralSetup, _displaySetup, _displayLayout);
        }

        ISpectralDisplayVisualizationViewModel IDependencyInjectionContainer.CreateViewModel(Perception.Interfaces.Components.ISpectralDisplayDomainModel displayModel)
        {
            // The cursor view models wrap the cursors stored in the fields; if no domain model has
            // been built, both lists stay empty.
            _spectralToolbarViewModel   = new SpectralToolbarViewModel(displayModel.SpectralSetup, Resources.SpectralDisplayIcon16x16Property);
            
            _verticalCursorsViewModels  = new List<ICursorViewModel>();
            if (_verticalCursors != null)
                foreach (ISpectralDisplayCursor verticalCursor in _verticalCursors)
                    _verticalCursorsViewModels.Add(new CursorViewModel(verticalCursor, new FrequencyCursorConverter()));
            
            _horizontalCursorsViewModels = new List<ICursorViewModel>();
            if (_horizontalCursors!=null)
                foreach (ISpectralDisplayCursor horizontalCursor in _horizontalCursors)
                    _horizontalCursorsViewModels.Add(new LinkableCursorViewModel(horizontalCursor, new SpectralMagnitudeCursorConverter()));
            
            _cursorsViewModel           = new CursorsViewModelContainer(_horizontalCursorsViewModels, _verticalCursorsViewModels);

            return new VisualizationViewModel(displayModel, displayModel.DisplayLayout, _spectralToolbarViewModel, (ISplitCursorsInteractor)_cursors, _cursorsViewModel, true);
        }

        void IDependencyInjectionContainer.DisposeDomainModel()
        {
            // Each field is disposed and then nulled, so a repeated call does nothing and a later
            // Create call can rebuild from scratch.
            _displayLayout?.Dispose();
            _displayLayout = null;
            _spectralSetup?.Dispose();
            _spectralSetup = null;
            _displaySetup?.Dispose();
            _displaySetup = null;

            // Each cursor is disposed before the collection is cleared, because clearing drops the
            // only references held here.
            if (_verticalCursors != null)
                foreach (var verticalCursor in _verticalCursors)
                    verticalCursor.Dispose();
            _verticalCursors?.Clear();
            _verticalCursors?.Dispose();
            _verticalCursors = null;

            if (_horizontalCursors != null)
                foreach (var horizontalCursor in _horizontalCursors)
                    horizontalCursor.Dispose();
            _horizontalCursors?.Clear();
            _horizontalCursors?.Dispose();
            _horizontalCursors = null;
             
            _cursors?.Dispose();
            _cursors = null;
        }

        void IDependencyInjectionContainer.DisposeViewModel()
        {
            // Mirrors CreateViewModel: each cursor view model is disposed before its list is
            // dropped, and the container view model goes last.
            _spectralToolbarViewModel?.Dispose();
            _spectralToolbarViewModel = null;
            if (_verticalCursorsViewModels!=null)
            {
                foreach (var verticalCursor in _verticalCursorsViewModels)
                    verticalCursor.Dispose();
                _verticalCursorsViewModels?.Clear();
                _verticalCursorsViewModels?.Dispose();
                _verticalCursorsViewModels = null;
            }
            
            if (_horizontalCursorsViewModels != null)
            {
                foreach (var horizontalCursor in _horizontalCursorsViewModels)
                    horizontalCursor.Dispose();
                _horizontalCursorsViewModels?.Clear();
                _horizontalCursorsViewModels?.Dispose();
                _horizontalCursorsViewModels = null;
            }
            
            _cursorsViewModel?.Dispose();
            _cursorsViewModel = null;
        }

        IPropertiesViewModel IDependencyInjectionContainer.CreatePropertiesViewModel(int selectedtab, ISpectralDisplayDomainModel model, System.Collections.ObjectModel.ReadOnlyObservableCollection<IDisplayLinkSource> displayCollection, ISpectralDisplayVisualizationViewModel visualizationViewModel)
        {
            // These view models use the container's own fields, not the model argument, so the
            // domain model must already be built or restored.
            _displaySetupViewModel = new DisplaySetupViewModel(_displaySetup, _displayLayout, displayCollection);
            _spectralSetupViewModel = new SpectralSetupViewModel(_spectralSetup, _displayLayout);

            _frequencyScalePropertiesViewModel = new FrequencyScalePropertiesViewModel(_displaySetup, _displayLayout, false);
            _levelScalePropertiesViewModel = new LevelScaleViewModel(_displayLayout, _displaySetup);

            // The layout passed here comes from the visualization view model, not from the
            // container field.
            return new PropertiesViewModel(selectedtab, visualizationViewModel.DisplayLayout, displayCollection,_displaySetupViewModel,_spectralSetupViewModel, _frequencyScalePropertiesViewModel, _levelScalePropertiesViewModel);
        }

        void IDependencyInjectionContainer.DisposePropertiesViewModel()
        {
            _displaySetupViewModel?.Dispose();
            _displaySetupViewModel = null;
            _spectralSetupViewModel?.Dispose();
            _spectralSetupViewModel = null;
            _frequencyScalePropertiesViewModel?.Dispose();
            _frequencyScalePropertiesViewModel = null;
            _levelScalePropertiesViewModel?.Dispose();
            _levelScalePropertiesViewModel = null;
        }

        /// <summary>
        /// Each lookup uses the dictionary indexer, so a missing key throws KeyNotFoundException,
        /// while an entry of the wrong type becomes null through "as".
        /// </summary>
        private ISpectralDisplayDomainModel RestoreState(Dictionary<string, ISerializable> storedState, ILicenseProvider licenseProvider,ITimeReference timeReference)
		{
			_displayLayout    = storedState[c_DisplayLayout] as ISpectralDisplayLayout;
            _spectralSetup    = storedState[c_SpectralSetup] as ISpectralDisplaySpectralSetup;
			_displaySetup     = storedState[c_DisplaySetup] as ISpectralDisplaySetup;

            // The restored models are linked again, just as in CreatePropertiesDataModel.
            _spectralSetup.InjectDependencies(_displayLayout);
            _displayLayout.InjectDependencies(_spectralSetup,_displaySetup,licenseProvider);

			_horizontalCursors = new ObservableCollection<ISpectralDisplayCursor>();
			_verticalCursors   = new ObservableCollection<ISpectralDisplayCursor>();
			// Exactly two cursors per direction are read, with keys suffixed 0 and 1.
			for (var i = 0; i < 2; i++)
			{
				_horizontalCursors.Add(storedState[c_HorizontalCursors + i] as ISpectralDisplayCursor);
				_verticalCursors.Add(storedState[c_VerticalCursors + i] as ISpectralDisplayCursor);
			}

			// The interactor comes back from the stored state and is then given the rebuilt
			// collections, the scales and the layout again.
			_cursors = storedState[c_Cursors] as ICursorsInteractor;
            ((CursorsInteractor) _cursors).InjectDependencies(_horizontalCursors, _verticalCursors, _displaySetup.YScale, _displaySetup.XScale, _displayLayout as IActiveTraceProvider);
            
			return new SpectralDisplayDomainModel(_cursors, _spectralSetup, _displaySetup, _displayLayout);
		}

		private void StoreState(Dictionary<string, ISerializable> storedState)
		{
			// Entries are stored through "as", so an object that is not ISerializable is stored as
			// a null value under its key.
			storedState[c_DisplayLayout] = _displayLayout as ISerializable;
			storedState[c_DisplaySetup]  = _displaySetup as ISerializable;
            storedState[c_SpectralSetup] = _spectralSetup as ISerializable;
			
			// Both collections are indexed by the vertical count, so the horizontal collection
			// needs at least as many cursors.
			for (var i = 0; i < _verticalCursors.Count; i++)
			{
				storedState[c_VerticalCursors + i]   = _verticalCursors[i] as ISerializable;
				storedState[c_HorizontalCursors + i] = _horizontalCursors[i] as ISerializable;
			}
			
			storedState[c_Cursors] = _cursors as ISerializable;
		}
		
		void IDependencyInjectionContainer.SerializeDataModel(SerializationInfo info, StreamingContext context)
		{
			var storedState = new Dictionary<string, ISerializable>();
			StoreState(storedState);
			// The dictionary is flattened into a list of wrapper items and stored under the single
			// key "StoredState".
			info.AddValue(c_StoredState, DictionaryListConverter<ISerializable>.ConvertDictionaryToList(storedState));
            storedState?.Dispose();
		}

		ISpectralDisplayDomainModel IDependencyInjectionContainer.DeserializeDataModel(SerializationInfo info, StreamingContext context, ILicenseProvider licenseProvider, ITimeReference timeReference)
		{
            var storedList = Tools.GetValue(info, c_StoredState, (List<DictionaryListConverter<ISerializable>.StringItemWrapper>)null);
            
            // With no stored list, null is returned and none of the container's fields change.
            if (storedList == null)
                return null;

			var storedState = DictionaryListConverter<ISerializable>.ConvertListToDictionary(storedList);
			return RestoreState(storedState, licenseProvider, timeReference);
		}

        void IDependencyInjectionContainer.StoreState()
		{
			var formatter   = new XmlFormatter();
			// The new snapshot is fully written before the old one is disposed and replaced.
			var storedState = new MemoryStream();
            var dict = new Dictionary<string, ISerializable>();
            StoreState(dict);
            formatter.Serialize(storedState, DictionaryListConverter<ISerializable>.ConvertDictionaryToList(dict));
            _storedState?.Dispose();
			_storedState = storedState;
		}

        ISpectralDisplayDomainModel IDependencyInjectionContainer.RestoreState(ILicenseProvider licenseProvider, ITimeReference timeReference)
		{
			var formatter = new XmlFormatter();
			// Serialize leaves the position at the end, so the stream is rewound before reading.
			_storedState.Position = 0;
			var list = formatter.Deserialize(_storedState) as List<DictionaryListConverter<ISerializable>.StringItemWrapper>;
            var storedState = DictionaryListConverter<ISerializable>.ConvertListToDictionary(list);
			// The snapshot is disposed once it has been read, so each stored snapshot can be
			// restored only once.
			_storedState.Dispose();
			_storedState = null;

			return RestoreState(storedState, licenseProvider, timeReference);
		}

		void IDependencyInjectionContainer.StoreProperties()
		{}
		
		void IDependencyInjectionContainer.RestoreProperties()
		{}

        /// <summary>
        /// Builds the domain model from models supplied by the caller, reusing the layout's cursor
        /// collections and visibility flags where they exist.
        /// </summary>
        [System.Obsolete]
        public ISpectralDisplayDomainModel GetModel(ISpectralDisplayLayout layout,
               ISpectralDisplaySpectralSetup spectralSetup, ISpectralDisplaySetup displaySetup, ILicenseProvider licenseProvider)
        {
            _displayLayout = layout;
            _spectralSetup = spectralSetup;
            _displaySetup  = displaySetup;
            _spectralSetup.InjectDependencies(_displayLayout);
            _displayLayout.InjectDependencies(_spectralSetup, _displaySetup, licenseProvider);

            // This direct cast throws InvalidCastException for any other non-null layout type; the
            // "?." below only covers a null layout.
            LayoutDataModel layoutDataModel = (LayoutDataModel)_displayLayout;
            _horizontalCursors = layoutDataModel?.HorizontalCursors;
            _verticalCursors   = layoutDataModel?.VerticalCursors;

            // A collection that is missing or holds fewer than two cursors is replaced with
            // defaults, because restore logic elsewhere expects two per direction.
            if (_horizontalCursors == null || _horizontalCursors.Count < 2)
                _horizontalCursors = SpectralDisplayFactory.CreateHorizontalCursors(Resources.EventIcons16x16_std, 0, 0);

            if (_verticalCursors == null || _verticalCursors.Count < 2)
                _verticalCursors = SpectralDisplayFactory.CreateVerticalCursors(Resources.EventIcons16x16_std, 100, 1000);

            // Without layout flags, horizontal cursors start hidden, vertical ones visible, and
            // tracking is off.
            _cursors = new CursorsInteractor(_horizontalCursors, _verticalCursors, _displaySetup?.YScale, _displaySetup?.XScale, _displayLayout as IActiveTraceProvider)
            {
                HorizontalCursorsVisible = layoutDataModel?.HorizontalCursorsVisible ?? false,
                VerticalCursorsVisible   = layoutDataModel?.VerticalCursorsVisible ?? true,
                TrackingCursor           = layoutDataModel?.LinkedCursors ?? false
            };

            ((CursorsInteractor) _cursors).InjectDependencies(_horizontalCursors, _verticalCursors, _displaySetup.YScale, _displaySetup.XScale, _displayLayout as IActiveTraceProvider);
            return new SpectralDisplayDomainModel(_cursors, _spectralSetup, _displaySetup, _displayLayout);
        }

        #endregion
	}
}
