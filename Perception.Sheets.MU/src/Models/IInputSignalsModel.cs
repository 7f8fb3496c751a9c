/*
 * Contract for a model of settable RMS voltage and current, frequency, phase shift and visibility
 * that raises property-change notifications and can be disposed.
 */
using System.ComponentModel;

namespace Perception.Sheets.MU.Models
{
    public interface IInputSignalsModel : INotifyPropertyChanged, System.IDisposable
    {
        double VoltageRMS { get; set; }
        double CurrentRMS { get; set; }
        double Frequency { get; set; }
        double PhaseShift { get; set; }
        bool Visible { get; set; }
    }
}
