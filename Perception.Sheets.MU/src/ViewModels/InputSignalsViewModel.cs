/*
 * Turns the model's RMS values, frequency and phase shift into two point lists for a chart and
 * keeps them current. The constructor subscribes to the model's change notifications and computes
 * once. After that, any property change of the model rebuilds both lists and notifies
 * VoltageSignal, CurrentSignal and Visible together. Disposal unsubscribes from the model again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using Perception.Core.Property;
using Perception.Sheets.MU.Models;

namespace Perception.Sheets.MU.ViewModels
{
    /// <summary>
    /// The AC page's input-signal chart: two periods of the voltage and current curves
    /// (u = √2·U·sin(2πft), i = √2·I·sin(2πft − φ), φ in degrees) of the model's RMS values,
    /// frequency and phase shift, recomputed whenever the model changes.
    /// </summary>
    public class InputSignalsViewModel : PropertyChanged
    {
        /// <summary>
        /// Number of intervals per curve; each list holds POINTS + 1 samples, so both ends of the
        /// two periods are included.
        /// </summary>
        private const int POINTS = 200;
        private readonly IInputSignalsModel _model;

        public InputSignalsViewModel(IInputSignalsModel model)
        {
            _model = model;
            HookPropertyChanged(_model, Model_PropertyChanged);
            Update();
        }

        protected override bool IsDataBindingUsed => true;

        public bool Visible
        {
            get { return _model.Visible; }
        }

        public IList<Point> VoltageSignal { get; private set; }

        public IList<Point> CurrentSignal { get; private set; }

        private void Model_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Update();
        }

        private void Update()
        {
            var voltage = new List<Point>(POINTS + 1);
            var current = new List<Point>(POINTS + 1);
            double f = _model.Frequency;
            // Degrees to radians, e.g. 90 gives π/2, so the current curve trails the voltage curve
            // by a quarter period.
            double phi = _model.PhaseShift * Math.PI / 180;
            // Two periods last 2/f, e.g. 50 Hz gives 0.04 s and sample i lies at i · 0.0002 s; a
            // frequency of zero or below avoids the division and puts every sample at t = 0.
            double duration = f > 0 ? 2 / f : 0;
            for (int i = 0; i <= POINTS; i++)
            {
                double t = duration * i / POINTS;
                voltage.Add(new Point(t, Math.Sqrt(2) * _model.VoltageRMS * Math.Sin(2 * Math.PI * f * t)));
                current.Add(new Point(t, Math.Sqrt(2) * _model.CurrentRMS * Math.Sin(2 * Math.PI * f * t - phi)));
            }
            VoltageSignal = voltage;
            CurrentSignal = current;
            NotifyPropertyChanged(nameof(VoltageSignal));
            NotifyPropertyChanged(nameof(CurrentSignal));
            NotifyPropertyChanged(nameof(Visible));
        }

        protected override void DisposeInternal(bool disposing)
        {
            UnhookPropertyChanged(_model, Model_PropertyChanged);
            base.DisposeInternal(disposing);
        }
    }
}
