/*
 * Declares a setup view model contract with only notification and disposal.
 */
using System;
using System.ComponentModel;

namespace Perception.Interfaces.Components
{
    public interface ISpectrogramSetupViewModel : INotifyPropertyChanged, IDisposable
    {
    }
}
