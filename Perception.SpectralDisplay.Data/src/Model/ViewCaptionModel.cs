/*
 * Holds the fixed view type of one caption and raises ViewChangeRequest with the view the user
 * picks from its menu. Each of the four command methods raises the event with its own view type
 * and leaves the actual switch to whoever subscribes. ShowViewMenu notifies only on a real change,
 * so a view can bind the menu's open state to it.
 */
using System;
using System.Collections.Generic;
using Perception.Core.Property;
using Perception.Components;
using Perception.Interfaces;

namespace Perception.SpectralDisplay.Data.Model
{
    /// <summary>
    /// The caption of one view of a spectral display: which view it is, and the menu that asks
    /// for another view.
    /// </summary>
    public class ViewCaptionModel : PropertyChanged, IViewCaptionModel
    {
        private bool _showViewMenu;

        public ViewCaptionModel(ViewType viewType)
        {
            ViewType = viewType;
        }

        /// <summary>
        /// Carries the requested view. If nothing subscribes, nothing happens, because the command
        /// methods invoke it through the null-conditional operator.
        /// </summary>
        public event EventHandler<ViewType> ViewChangeRequest;

        public ViewType ViewType { get; }

        public bool ViewCaptionVisible => true;

        public bool ShowViewMenu
        {
            get => _showViewMenu;
            set
            {
                if (_showViewMenu == value) return;
                _showViewMenu = value;
                NotifyPropertyChanged(nameof(ShowViewMenu));
            }
        }

        /// <summary>
        /// The four views offered in the menu, in this order. The backing array has a fixed length,
        /// so Add, Remove or Clear on this collection throw NotSupportedException.
        /// </summary>
        public ICollection<ViewType> ViewTypes { get; } = new[] { ViewType.Live, ViewType.Review, ViewType.Zoom, ViewType.AltZoom };

        public void ChangeViewToLiveCommand() => ViewChangeRequest?.Invoke(this, ViewType.Live);

        public void ChangeViewToReviewCommand() => ViewChangeRequest?.Invoke(this, ViewType.Review);

        public void ChangeViewToZoomCommand() => ViewChangeRequest?.Invoke(this, ViewType.Zoom);

        public void ChangeViewToAltZoomCommand() => ViewChangeRequest?.Invoke(this, ViewType.AltZoom);
    }
}
