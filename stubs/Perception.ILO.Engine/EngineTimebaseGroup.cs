// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine): a timebase group of the
// stand-in: the rates it is given to offer, and the chosen rates and stored-rate flags.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Perception.ILO.Engine.Interfaces;

namespace Perception.ILO.Engine
{
    public class EngineTimebaseGroup : ITimebaseGroup
    {
        private readonly ObservableCollection<double> _sampleRates;
        private readonly ObservableCollection<double> _reducedSampleRates;
        private double _sampleRate;
        private double _reducedSampleRate;
        private CtrlRateStorageSelection _rateStorageSelection = CtrlRateStorageSelection.useSampleRate;

        public EngineTimebaseGroup(string name, IEnumerable<double> sampleRates, IEnumerable<double> reducedSampleRates)
        {
            Name = name;
            _sampleRates = new ObservableCollection<double>(sampleRates);
            _reducedSampleRates = new ObservableCollection<double>(reducedSampleRates);
            SampleRates = new ReadOnlyObservableCollection<double>(_sampleRates);
            ReducedSampleRates = new ReadOnlyObservableCollection<double>(_reducedSampleRates);
            if (_sampleRates.Count > 0)
                _sampleRate = _sampleRates[0];
            if (_reducedSampleRates.Count > 0)
                _reducedSampleRate = _reducedSampleRates[0];
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Name { get; private set; }
        public ReadOnlyObservableCollection<double> SampleRates { get; private set; }
        public ReadOnlyObservableCollection<double> ReducedSampleRates { get; private set; }

        /// <summary>The rates offered change as the group's channels change.</summary>
        public void SetSampleRates(IEnumerable<double> rates)
        {
            _sampleRates.Clear();
            foreach (double rate in rates)
                _sampleRates.Add(rate);
        }

        public double SampleRate
        {
            get { return _sampleRate; }
            set { if (_sampleRate != value) { _sampleRate = value; Raise(); } }
        }

        public double ReducedSampleRate
        {
            get { return _reducedSampleRate; }
            set { if (_reducedSampleRate != value) { _reducedSampleRate = value; Raise(); } }
        }

        public CtrlRateStorageSelection RateStorageSelection
        {
            get { return _rateStorageSelection; }
            set { if (_rateStorageSelection != value) { _rateStorageSelection = value; Raise(); } }
        }

        private void Raise([CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
