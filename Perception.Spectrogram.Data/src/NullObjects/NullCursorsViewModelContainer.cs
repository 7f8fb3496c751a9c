using System.ComponentModel;
using System.Windows;
using ICommand = System.Windows.Input.ICommand;
using Perception.Interfaces.Components;

namespace Perception.Spectrogram.Data.ViewModel
{
    /// <summary>
    /// Stands for the cursors of a spectrogram that has none: nothing is shown, the command does nothing.
    /// </summary>
    internal class NullCursorsViewModelContainer : ICursorsViewModelContainer
    {
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged { add { } remove { } }

        public double Height { set { } }

        public Visibility HorizontalCursorsVisible => Visibility.Collapsed;

        public double MaximumX => 0d;

        public double MaximumY => 0d;

        public double MinimumX => 0d;

        public double MinimumY => 0d;

        public ICommand MoveCursorToMousePosition => null;

        public Visibility VerticalCursorsVisible => Visibility.Collapsed;

        public double Width { set { } }

        public void Dispose()
        {
        }
    }
}
