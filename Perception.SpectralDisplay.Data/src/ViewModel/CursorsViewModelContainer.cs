/*
 * Holds the horizontal and vertical cursor view models as read-only lists, together with the plot
 * size and axis range, and visibility flags derived from whether each list has any cursors. It
 * owns the cursors it is given: disposing the container disposes every one of them.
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
using Perception.Core.Property;
using Perception.FFT;
using Perception.FFT.Averaging_Classes;
using Perception.Interfaces;
using Perception.Interfaces.Components;
using Perception.Interfaces.Data;
using Perception.Interfaces.DisplayLink;
using Perception.SpectralDisplay.Data.Model;
using TimeView;

namespace Perception.SpectralDisplay.Data.ViewModel
{
    /// <summary>
    /// The cursors drawn over a line plot: the horizontal (level) and vertical (frequency)
    /// cursor view models, the plot area they move in, and the command that moves the nearest
    /// cursor to the mouse.
    /// </summary>
    public class CursorsViewModelContainer : PropertyChanged, ICursorsViewModelContainer
    {
        public CursorsViewModelContainer(IList<ICursorViewModel> horizontalCursors, IList<ICursorViewModel> verticalCursors)
        {
            // A null list becomes an empty one, so the counts and the dispose loops never meet
            // null. ReadOnlyCollection wraps the given list rather than copying it, so later
            // changes the caller makes to that list show through.
            HorizontalCursors = new ReadOnlyCollection<ICursorViewModel>(horizontalCursors ?? new List<ICursorViewModel>());
            VerticalCursors = new ReadOnlyCollection<ICursorViewModel>(verticalCursors ?? new List<ICursorViewModel>());
            MoveCursorToMousePosition = new BasicCommand(() => { }, true);
        }

        public ReadOnlyCollection<ICursorViewModel> HorizontalCursors { get; }

        public ReadOnlyCollection<ICursorViewModel> VerticalCursors { get; }

        /// <summary>
        /// Plain auto-properties that raise no change notice, so setting one updates no binding.
        /// </summary>
        public double Width { get; set; }

        public double Height { get; set; }

        public double MinimumX { get; set; }

        public double MaximumX { get; set; }

        public double MinimumY { get; set; }

        public double MaximumY { get; set; }

        /// <summary>
        /// Collapsed when the list is empty. It is computed on each read and never announced, so a
        /// binding keeps the value it first read.
        /// </summary>
        public Visibility HorizontalCursorsVisible => HorizontalCursors.Count > 0 ? Visibility.Visible : Visibility.Collapsed;

        public Visibility VerticalCursorsVisible => VerticalCursors.Count > 0 ? Visibility.Visible : Visibility.Collapsed;

        public ICommand MoveCursorToMousePosition { get; }

        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                // Every cursor is disposed here; for a CursorViewModel this unhooks its handler
                // from the underlying cursor.
                foreach (var cursor in HorizontalCursors) cursor.Dispose();
                foreach (var cursor in VerticalCursors) cursor.Dispose();
            }
            base.DisposeInternal(disposing);
        }
    }
}
