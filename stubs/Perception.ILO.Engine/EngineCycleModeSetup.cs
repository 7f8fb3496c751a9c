// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine): the acquisition cycle
// setup of the stand-in: the cycle providers it is given and the choices made on it.
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Perception.ILO.Engine.Interfaces;

namespace Perception.ILO.Engine
{
    public class EngineCycleModeSetup : ICycleModeSetup
    {
        private IEnumerable<string> _availableCycleProviders;
        private string _cycleProvider;
        private bool _useAcquisitionCycleSetup;
        private int _acquisitionNrOfCycles = 1;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Cycle mode is available as soon as there is a cycle provider.</summary>
        public bool CycleSetupAvailable
        {
            get
            {
                if (_availableCycleProviders == null)
                    return false;
                foreach (string provider in _availableCycleProviders)
                    return true;
                return false;
            }
        }

        public IEnumerable<string> AvailableCycleProviders
        {
            get { return _availableCycleProviders; }
            set
            {
                bool available = CycleSetupAvailable;
                _availableCycleProviders = value;
                Raise();
                if (available != CycleSetupAvailable)
                    Raise(nameof(CycleSetupAvailable));
            }
        }

        public string CycleProvider
        {
            get { return _cycleProvider; }
            set { if (_cycleProvider != value) { _cycleProvider = value; Raise(); } }
        }

        public bool UseAcquisitionCycleSetup
        {
            get { return _useAcquisitionCycleSetup; }
            set { if (_useAcquisitionCycleSetup != value) { _useAcquisitionCycleSetup = value; Raise(); } }
        }

        public int AcquisitionNrOfCycles
        {
            get { return _acquisitionNrOfCycles; }
            set { if (_acquisitionNrOfCycles != value) { _acquisitionNrOfCycles = value; Raise(); } }
        }

        private void Raise([CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
