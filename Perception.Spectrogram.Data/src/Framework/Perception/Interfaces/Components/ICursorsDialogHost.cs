/*
 * Declares a change-notifying host that returns the spectrogram frame at a time.
 */
using System.ComponentModel;

namespace Perception.Interfaces.Components
{
    public interface ICursorsDialogHost : INotifyPropertyChanged
    {
            ISpectrogramFrame GetFrameAtTime(float time);
    }
}
