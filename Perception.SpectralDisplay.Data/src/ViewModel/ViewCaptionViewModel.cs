/*
 * Backs a view-switching caption for a spectral display: it reads visibility, the current view
 * type and the list of offered views from the view caption model and turns them into bound
 * properties, commands and menu items. Property changes on the model, and ActiveView changes on
 * the layout, are relayed as notifications of the matching properties, while view-change requests
 * are forwarded straight to the model's event. Each menu item runs one of four lazily created
 * commands, and the menu leaves out view types according to the layout's live state and whether
 * the layout is a spectrogram.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


using Perception.Components;
using Perception.Controls.Generic;
using Perception.Core.Binding;
using Perception.Core.Property;
using Perception.Interfaces.Components;
using Perception.SpectralDisplay.Data.Properties;
using Perception.Interfaces;

using SpectralDisplayLiveState = Perception.Interfaces.LiveState;
namespace Perception.SpectralDisplay.Data.ViewModel
{
    public class ViewCaptionViewModel : PropertyChanged, IViewCaptionViewModel
    {
        #region Data

        /// <summary>
        /// Not readonly because InjectDependencies assigns both fields again.
        /// </summary>
        private ISpectralDisplayLayout _displayLayout;
        private IViewCaptionModel _viewChangeModel;

        /// <summary>
        /// Each command is created on first access by the command properties below and then reused.
        /// </summary>
        private BasicCommand m_changeViewToReview;
        private BasicCommand m_changeViewToLive;
        private BasicCommand m_changeViewToZoom;
        private BasicCommand m_changeViewToAltZoom;

        /// <summary>
        /// Supplies the menu header for each of the four view types; MenuItems looks up every
        /// offered view type here by indexer, so each offered type needs an entry.
        /// </summary>
        private static Dictionary<ViewType, string> viewTypeToString = new Dictionary<ViewType, string>()
        {
            {ViewType.Review,     Resources.IDS_REVIEW},
            {ViewType.Live,       Resources.IDS_LIVE},
            {ViewType.Zoom,       Resources.IDS_ZOOM},
            {ViewType.AltZoom,    Resources.IDS_ALTZOOM},
        };

        #endregion

        #region Constructor
        public ViewCaptionViewModel(ISpectralDisplayLayout displayLayout, IViewCaptionModel viewChangeModel)
        {
            _displayLayout = displayLayout;
            // Both sources are subscribed here and unsubscribed in DisposeInternal.
            _displayLayout.HookPropertyChanged(OnLayoutChanged);
            _viewChangeModel = viewChangeModel;
            _viewChangeModel.HookPropertyChanged(OnViewChangeModelChanged);
        }

        protected override void DisposeInternal(bool disposing)
        {
            base.DisposeInternal(disposing);
            _displayLayout.UnhookPropertyChanged(OnLayoutChanged);
            _viewChangeModel.UnhookPropertyChanged(OnViewChangeModelChanged);
        }

        internal void InjectDependencies(ISpectralDisplayLayout displayLayout, IViewCaptionModel viewChangeModel)
        {
            _displayLayout = displayLayout;
            _displayLayout.HookPropertyChanged(OnLayoutChanged);

            _viewChangeModel = viewChangeModel;
            _viewChangeModel.HookPropertyChanged(OnViewChangeModelChanged);
        }

        /// <summary>
        /// ShowViewMenu maps to ViewBlocked and ViewTypes maps to MenuItems, so the view rebuilds
        /// the menu whenever the set of offered view types changes.
        /// </summary>
        private void OnViewChangeModelChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IViewCaptionModel.ViewCaptionVisible):
                    NotifyPropertyChanged(nameof(ViewCaptionVisible));
                    break;
                case nameof(IViewCaptionModel.ViewType):
                    NotifyPropertyChanged(nameof(ViewType));
                    break;
                case nameof(IViewCaptionModel.ShowViewMenu):
                    NotifyPropertyChanged(nameof(ViewBlocked));
                    break;
                case nameof(IViewCaptionModel.ViewTypes):
                    NotifyPropertyChanged(nameof(MenuItems));
                    break;
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Handlers are added to and removed from the model's event directly, so subscribers are
        /// attached to the model rather than to this object.
        /// </summary>
        event EventHandler<ViewType> IViewCaptionViewModel.ViewChangeRequest
        {
            add { _viewChangeModel.ViewChangeRequest += value; }
            remove { _viewChangeModel.ViewChangeRequest -= value; }
        }

        private void OnLayoutChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Only ActiveView is handled; it refreshes ViewType even though that property
                // reads its value from the model.
                case nameof(ISpectralDisplayLayout.ActiveView):
                    NotifyPropertyChanged(nameof(ViewType));
                    break;
            }
        }

        #endregion

        #region Properties

        public Visibility ViewCaptionVisible => _viewChangeModel.ViewCaptionVisible ? Visibility.Visible : Visibility.Collapsed;

        public ViewType ViewType => _viewChangeModel.ViewType;

        /// <summary>
        /// Visible only when live behaviour is not Off and the model asks to show the view menu;
        /// otherwise Hidden, which keeps its layout space, unlike the Collapsed used by
        /// ViewCaptionVisible.
        /// </summary>
        public Visibility ViewBlocked => _displayLayout.LiveBehaviour != SpectralDisplayLiveBehaviour.Off && _viewChangeModel.ShowViewMenu ? Visibility.Visible : Visibility.Hidden;
        #endregion

        #region Commands

        /// <summary>
        /// Each command is built once, wrapping the model's matching command together with the
        /// layout's IsReadWrite value.
        /// </summary>
        public ICommand ChangeViewToReview => m_changeViewToReview ?? (m_changeViewToReview = new BasicCommand(_viewChangeModel.ChangeViewToReviewCommand, _displayLayout.IsReadWrite));
        public ICommand ChangeViewToLive => m_changeViewToLive ?? (m_changeViewToLive = new BasicCommand(_viewChangeModel.ChangeViewToLiveCommand, _displayLayout.IsReadWrite));
        public ICommand ChangeViewToZoom => m_changeViewToZoom ?? (m_changeViewToZoom = new BasicCommand(_viewChangeModel.ChangeViewToZoomCommand, _displayLayout.IsReadWrite));
        public ICommand ChangeViewToAltZoom => m_changeViewToAltZoom ?? (m_changeViewToAltZoom = new BasicCommand(_viewChangeModel.ChangeViewToAltZoomCommand, _displayLayout.IsReadWrite));

        public Collection<MenuItem> MenuItems
        {
            get
            {
                // The menu is rebuilt on every read, with a new command map and a new bullet image
                // each time.
                var commands = new Dictionary<ViewType, ICommand>() {{ViewType.Review, ChangeViewToReview }, {ViewType.Live, ChangeViewToLive }, { ViewType.Zoom, ChangeViewToZoom },  { ViewType.AltZoom, ChangeViewToAltZoom },};
                // Create image for "active" window
                var bitmap = new System.Drawing.Bitmap(Resources.BulletSmall_16x16, Resources.BulletSmall_16x16.Size);
                // The bullet bitmap is converted to a WPF bitmap through a PNG stream; one Image
                // element is created, and only the item for the current ViewType receives it as
                // its icon.
                var bitmapWithAlpha = BitmapConversion.ToWpfBitmapWithPngStream(bitmap);
                var image = new System.Windows.Controls.Image { Source = bitmapWithAlpha };

                var menuItems = new Collection<MenuItem>();
                // Items follow the order of the model's ViewTypes, and each offered type must have
                // an entry both in viewTypeToString and in commands.
                foreach (var viewType in _viewChangeModel.ViewTypes)
                {
                    //Live is only offered when in Live state
                    if(viewType == ViewType.Live && (_displayLayout.LiveState & SpectralDisplayLiveState.Live) != SpectralDisplayLiveState.Live)
                        continue;

                    //Zoom & AltZoom are not offered for a live spectrogram
                    if(viewType == ViewType.Zoom || viewType == ViewType.AltZoom)
                    {
                        // Zoom and AltZoom are skipped only when the live flag is set and the
                        // layout is a spectrogram layout; a live layout of another kind still
                        // offers them.
                        if((_displayLayout.LiveState & SpectralDisplayLiveState.Live) == SpectralDisplayLiveState.Live && _displayLayout is ISpectrogramLayout)
                            continue;
                    }
                    menuItems.Add(new MenuItem()
                    {
                        Header = viewTypeToString[viewType],
                        Command = commands[viewType],
                        Icon = ViewType == viewType ? image : null
                    });
                }
                return menuItems;
            }
        }
        #endregion

    }
}
