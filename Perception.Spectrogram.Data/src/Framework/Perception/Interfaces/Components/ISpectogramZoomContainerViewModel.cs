/*
 * Declares a disposable, change-notifying zoom container with an IsZoomed flag, and unzoom and
 * zoom-back offered both as methods and as commands.
 */
using System;
using System.ComponentModel;
using ICommand = System.Windows.Input.ICommand;

namespace Perception.Interfaces.Components
{
    public interface ISpectogramZoomContainerViewModel : INotifyPropertyChanged, IDisposable
    {
        bool IsZoomed { get; }
        void Unzoom();
        ICommand UnzoomCommand { get; }
        void Zoomback();
        ICommand ZoombackCommand { get; }
    }
}
