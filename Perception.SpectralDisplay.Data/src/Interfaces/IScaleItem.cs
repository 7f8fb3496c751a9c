/*
 * Describes a scale label with a read-only text value plus a settable numeric value, percentage,
 * WPF visibility and units, all raising change notifications.
 */
using System.ComponentModel;
using System.Windows;

namespace Perception.SpectralDisplay.Data.Interfaces
{
    public interface IScaleItem : INotifyPropertyChanged
    {
        string            Value       { get; }
        double            DoubleValue { get; set; }
        double            Percentage  { get; set; }
        Visibility        Visible     { get; set; }
        string            Units       { get; set; }
    }
}
