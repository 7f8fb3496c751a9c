/*
 * Holds an input signal's RMS voltage, RMS current, frequency, phase shift and visibility, exposed
 * only through explicit IInputSignalsModel members, so callers must go through the interface. Each
 * setter stores a changed value and then calls the PropertyChanged base's NotifyPropertyChanged
 * with the property's name. Assigning an equal value raises nothing, and the four numeric setters
 * quietly ignore NaN and keep the previous value.
 */
using Perception.Core.Property;

namespace Perception.Sheets.MU.Models
{
    class InputSignalsModel : PropertyChanged, IInputSignalsModel
    {
        /// <summary>
        /// Starting values used until a caller assigns others; phase shift starts at 0 and the
        /// signal starts visible.
        /// </summary>
        private double _voltageRMS = 100;
        private double _currentRMS = 40;
        private double _frequency = 60;
        private double _phaseShift;
        private bool _visible = true;

        double IInputSignalsModel.VoltageRMS
        {
            get
            {
                return _voltageRMS;
            }
            set
            {
                // NaN is rejected first because NaN compares unequal even to itself, so without
                // this check every NaN assignment would be stored and raise a notification.
                if (double.IsNaN(value))
                {
                    return;
                }

                // Exact comparison: setting 100 again while the stored value is 100 raises no
                // notification.
                if (_voltageRMS != value)
                {
                    _voltageRMS = value;
                    // Listeners pick out the changed property by this string, so it has to stay in
                    // step with the property's name.
                    NotifyPropertyChanged("VoltageRMS");
                }
            }
        }
        double IInputSignalsModel.CurrentRMS
        {
            get
            {
                return _currentRMS;
            }
            set
            {
                if (double.IsNaN(value))
                {
                    return;
                }

                if (_currentRMS != value)
                {
                    _currentRMS = value;
                    NotifyPropertyChanged("CurrentRMS");
                }
            }
        }
        double IInputSignalsModel.Frequency
        {
            get
            {
                return _frequency;
            }
            set
            {
                if (double.IsNaN(value))
                {
                    return;
                }

                if (_frequency != value)
                {
                    _frequency = value;
                    NotifyPropertyChanged("Frequency");
                }
            }
        }
        double IInputSignalsModel.PhaseShift
        {
            get
            {
                return _phaseShift;
            }
            set
            {
                if (double.IsNaN(value))
                {
                    return;
                }

                if (_phaseShift != value)
                {
                    _phaseShift = value;
                    NotifyPropertyChanged("PhaseShift");
                }
            }
        }
        bool IInputSignalsModel.Visible
        {
            get
            {
                return _visible;
            }
            set
            {
                if (_visible != value)
                {
                    _visible = value;
                    NotifyPropertyChanged("Visible");
                }
            }
        }
    }
}
