/*
 * Keeps the cursor view models of a spectrogram in two observable collections and exposes the
 * cursor range and visibility values held by a cursors interactor. Interactor property changes are
 * relayed under the same names so a bound view re-reads them. Setup changes to IsTransposed swap
 * the value converters on every cursor. The view pushes the mouse position and grid size in
 * through MousePos, Height and Width, and the MoveCursorToMousePosition command uses them to move
 * the active cursors.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Input;
using Perception.Core.Binding;
using Perception.Core.Property;
using Perception.Interfaces;
using Perception.Interfaces.Components;
using Perception.SpectralDisplay.Data.Model;
using Perception.SpectralDisplay.Data.ViewModel;

namespace Perception.Spectrogram.Data.ViewModel
{
    [SuppressMessage("Microsoft.Naming", "CA1711:IdentifiersShouldNotHaveIncorrectSuffix")]
    public class SpectrogramCursorContainerViewModel : PropertyChanged, ICursorsViewModelContainer
    {
        /// <summary>
        /// Built as a copy of the list passed in, so later changes to that list do not reach this
        /// collection. It is indexed by the same active index as the vertical collection when
        /// crosshair mode is on.
        /// </summary>
        private readonly ObservableCollection<ICursorViewModel> _horizontalCursors;

        private readonly ObservableCollection<ICursorViewModel> _verticalCursors;

        private readonly ICursorsInteractor _cursorsInteractor;

        private readonly ISpectrogramSetup _spectrogramSetup;

        /// <summary>
        /// Created lazily on first read of MoveCursorToMousePosition and reused after that.
        /// </summary>
        private ICommand _moveCursor1ToMousePosition;

        /// <summary>
        /// Written only through the interface setters. Both stay 0 until the view sets them, and
        /// they are passed as the grid size to SetAtPosition.
        /// </summary>
        private double _height;
        private double _width;

        public SpectrogramCursorContainerViewModel(
            ISpectrogramSetup spectrogramSetup,
            List<ICursorViewModel> horizontalCursors,
            List<ICursorViewModel> verticalCursors,
            ICursorsInteractor cursorsInteractor)
        {
            _spectrogramSetup = spectrogramSetup;
            _horizontalCursors = new ObservableCollection<ICursorViewModel>(horizontalCursors);
            _verticalCursors = new ObservableCollection<ICursorViewModel>(verticalCursors);
            _cursorsInteractor = cursorsInteractor;
            
            HookPropertyChanged(_cursorsInteractor, OnCursorsInteractorChanged);
            HookPropertyChanged(spectrogramSetup, OnSpectrogramSetupChanged);
            // Assigns converters now so the cursors match the current IsTransposed value before
            // any change event arrives.
            SetCursorConverter();
        }

        /// <summary>
        /// Removes both subscriptions whatever the value of disposing, so neither handler runs
        /// after dispose.
        /// </summary>
        protected override void DisposeInternal(bool disposing)
        {
            UnhookPropertyChanged(_cursorsInteractor, OnCursorsInteractorChanged);
            UnhookPropertyChanged(_spectrogramSetup, OnSpectrogramSetupChanged);
            
            base.DisposeInternal(disposing);
        }


        private void OnCursorsInteractorChanged(object sender,
            PropertyChangedEventArgs e)
        {
            // Relays each interactor property under the same name, which makes the view re-read
            // the explicit interface properties below. Any other property name is ignored.
            switch (e.PropertyName)
            {
                case "MinimumX":
                    NotifyPropertyChanged("MinimumX");
                    break;
                case "MaximumX":
                    NotifyPropertyChanged("MaximumX");
                    break;
                case "MinimumY":
                    NotifyPropertyChanged("MinimumY");
                    break;
                case "MaximumY":
                    NotifyPropertyChanged("MaximumY");
                    break;
                case "HorizontalCursorsVisible":
                    NotifyPropertyChanged("HorizontalCursorsVisible");
                    break;
                case "VerticalCursorsVisible":
                    NotifyPropertyChanged("VerticalCursorsVisible");
                    break;
            }
        }

        private void OnSpectrogramSetupChanged(object sender,
            PropertyChangedEventArgs e)
        {
            // Only IsTransposed matters here, because it decides which converter each cursor gets.
            switch (e.PropertyName)
            {
                case "IsTransposed":
                    SetCursorConverter();
                    break;
            }
        }


        public ObservableCollection<ICursorViewModel> HorizontalCursors
        {
            get { return _horizontalCursors; }
        }

        public ObservableCollection<ICursorViewModel> VerticalCursors
        {
            get { return _verticalCursors; }
        }

        double ICursorsViewModelContainer.MinimumX
        {
            get { return _cursorsInteractor.MinimumX; }
        }

        double ICursorsViewModelContainer.MaximumX
        {
            get { return _cursorsInteractor.MaximumX; }
        }

        double ICursorsViewModelContainer.MinimumY
        {
            get { return _cursorsInteractor.MinimumY; }
        }

        double ICursorsViewModelContainer.MaximumY
        {
            get { return _cursorsInteractor.MaximumY; }
        }

        Visibility ICursorsViewModelContainer.HorizontalCursorsVisible
        {
            get
            {
                // For example, HorizontalCursorsVisible false on the interactor gives
                // Visibility.Collapsed.
                return _cursorsInteractor.HorizontalCursorsVisible ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        Visibility ICursorsViewModelContainer.VerticalCursorsVisible
        {
            get { return _cursorsInteractor.VerticalCursorsVisible ? Visibility.Visible : Visibility.Collapsed; }
        }

        ICommand ICursorsViewModelContainer.MoveCursorToMousePosition
        {
            get
            {
                // The lambda reads CrosshairMode each time the command runs, not when the command
                // is created. Interactors other than SinglePointCursorsInteractor give false.
                this._moveCursor1ToMousePosition ??=
                    new BasicCommand(
                        () =>
                        {
                            var scursorinteractor = _cursorsInteractor as SinglePointCursorsInteractor;
                            bool isLock = scursorinteractor?.CrosshairMode ?? false;
                            CursorsToMousePosition(isLock);
                    });

                return this._moveCursor1ToMousePosition;
            }
        }

        public Point MousePos { get; set; }

        double ICursorsViewModelContainer.Height { set { this._height = value; } }

        double ICursorsViewModelContainer.Width { set { this._width = value; } }


        /// <summary>
        /// Convert mouse position to cursor position.
        /// </summary>
        /// <param name="isLock">boolean value for cross cursor lock</param>
        private void CursorsToMousePosition(bool isLock)
        {
            var MousePosition = this.MousePos;
            double grid_width = _width;
            double grid_height = _height;

            // Cursor indices come from I3DimensionsCursorsInteractor, so the command does nothing
            // for any other interactor.
            if (this._cursorsInteractor is not I3DimensionsCursorsInteractor sinteractor)
            {
                return;
            }
            SinglePointCursorsInteractor cInteractor = this._cursorsInteractor as SinglePointCursorsInteractor;
            // cInteractor is null for interactors that are not SinglePointCursorsInteractor, and
            // lastCursor is then null.
            IWPFBaseCursor lastCursor = cInteractor?.LastActiveCursor;

            // If the last active cursor was a horizontal one, the active horizontal index is used
            // and that cursor follows the mouse Y across the height and the Y range. Any other
            // case, including a null lastCursor, takes the vertical branch.
            if (lastCursor is HorizontalCursorsDataModel)
            {
                int index = sinteractor.ActiveHorizontalCursorIndex;
                // With crosshair lock on, the cursor on the other axis at the same index is moved
                // as well. The index must lie within both collections, or the indexer throws
                // ArgumentOutOfRangeException.
                if (isLock) _verticalCursors[index]?.SetAtPosition(MousePosition.X, grid_width,
                    _cursorsInteractor.MinimumX, _cursorsInteractor.MaximumX);
                _horizontalCursors[index]?.SetAtPosition(MousePosition.Y, grid_height, _cursorsInteractor.MinimumY,
                    _cursorsInteractor.MaximumY);
            }
            else
            {
                // Here the vertical cursor at the active vertical index follows the mouse X across
                // the width and the X range. With lock on, the horizontal cursor at that same
                // index follows the mouse Y.
                int index = sinteractor.ActiveVerticalCursorIndex;
                if (isLock) _horizontalCursors[index]?.SetAtPosition(MousePosition.Y, grid_height, _cursorsInteractor.MinimumY,
                    _cursorsInteractor.MaximumY);
                _verticalCursors[index]?.SetAtPosition(MousePosition.X, grid_width, _cursorsInteractor.MinimumX,
                    _cursorsInteractor.MaximumX);
            }

        }


        /// <summary>
        /// Transposing swaps the axis that shows time with the one that shows frequency.
        /// Transposed, horizontal cursors get VerticalTimeCursorConverter and vertical ones
        /// FrequencyCursorConverter. Otherwise they get HorizontalFrequencyCursorConverter and
        /// TimeCursorConverter. Each call gives every cursor a new converter instance.
        /// </summary>
        private void SetCursorConverter()
        {
            foreach (ICursorViewModel cvm in _horizontalCursors)
            {
                if (_spectrogramSetup.IsTransposed)
                {
                    cvm.Converter = new VerticalTimeCursorConverter();
                }
                else
                {
                    cvm.Converter = new HorizontalFrequencyCursorConverter();
                }
            }

            foreach (ICursorViewModel cvm in _verticalCursors)
            {
                if (_spectrogramSetup.IsTransposed)
                {
                    cvm.Converter = new FrequencyCursorConverter();
                }
                else
                {
                    cvm.Converter = new TimeCursorConverter();
                }
            }
        }
    }
}
