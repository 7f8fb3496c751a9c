using System.ComponentModel;
using ICommand = System.Windows.Input.ICommand;
using Bitmap = System.Drawing.Bitmap;
using Perception.Interfaces.Components;

namespace Perception.Spectrogram.Data.ViewModel
{
    /// <summary>
    /// Stands for the cursor read-out of a spectrogram that has none.
    /// </summary>
    internal class NullCursorDialogViewModel : ICursorDialogViewModel
    {
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged { add { } remove { } }

        public ICommand Minimize => null;

        public Bitmap MinimizeImage => null;

        public string MinimizeTooltip => string.Empty;

        public void Dispose()
        {
        }
    }
}
