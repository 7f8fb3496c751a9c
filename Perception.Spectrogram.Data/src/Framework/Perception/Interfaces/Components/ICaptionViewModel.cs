/*
 * Declares a disposable, change-notifying caption source with a data source path, a trace name and
 * a foreground brush.
 */
using System;
using System.ComponentModel;
using System.Windows.Media;

namespace Perception.Interfaces.Components
{
    public interface ICaptionViewModel : INotifyPropertyChanged, IDisposable
    {
        string DataSourcePath { get; }
        SolidColorBrush ForegroundBrush { get; }
        string TraceName { get; }
    }
}
