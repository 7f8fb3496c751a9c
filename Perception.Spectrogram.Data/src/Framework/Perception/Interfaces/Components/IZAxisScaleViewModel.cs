/*
 * Declares a Z axis scale view model with only notification and disposal.
 */
using System;
using System.ComponentModel;

namespace Perception.Interfaces.Components
{
    public interface IZAxisScaleViewModel : INotifyPropertyChanged, IDisposable
    {
    }
}
