/*
 * Declares a disposable, change-notifying spectrogram setup holding a Time or RPM mode and a
 * transposed flag.
 */
using System;
using System.ComponentModel;

namespace Perception.Interfaces.Components
{
    public interface ISpectrogramSetup : INotifyPropertyChanged, IDisposable
    {
            SpectrogramSetupMode SpectrogramSetupMode { get; set; }
        bool IsTransposed { get; set; }
    }
}
