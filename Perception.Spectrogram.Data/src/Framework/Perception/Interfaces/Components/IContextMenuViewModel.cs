/*
 * Declares a contract adding nothing beyond change notification and disposal.
 */
using System;
using System.ComponentModel;

namespace Perception.Interfaces.Components
{
    public interface IContextMenuViewModel : INotifyPropertyChanged, IDisposable
    {
    }
}
