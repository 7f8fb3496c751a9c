/*
 * Declares a disposable, change-notifying toolbar model exposing one untyped
 * SpectrogramSetupMoreNotification value.
 */
using System;
using System.ComponentModel;

namespace Perception.Interfaces.Components
{
    public interface ISpectrogramToolbarPropertiesViewModel : INotifyPropertyChanged, IDisposable
    {
        object SpectrogramSetupMoreNotification { get; }
    }
}
