/*
 * Declares a band contract with only change notification and disposal.
 */
using System;
using System.ComponentModel;

namespace Perception.Interfaces.Components
{
    public interface IHoveringBand : INotifyPropertyChanged, IDisposable
    {
    }
}
