/*
 * Declares a disposable, change-notifying dialog model exposing a minimize command together with
 * its image and tooltip text.
 */
using System;
using System.ComponentModel;
using ICommand = System.Windows.Input.ICommand;
using Bitmap = System.Drawing.Bitmap;

namespace Perception.Interfaces.Components
{
    public interface ICursorDialogViewModel : INotifyPropertyChanged, IDisposable
    {
        ICommand Minimize { get; }
        Bitmap MinimizeImage { get; }
        string MinimizeTooltip { get; }
    }
}
