// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine): ICycleModeSetup, the
// acquisition cycle setup (cycles counted by a cycle provider).
using System.Collections.Generic;
using System.ComponentModel;

namespace Perception.ILO.Engine.Interfaces
{
    public interface ICycleModeSetup : INotifyPropertyChanged
    {
        bool CycleSetupAvailable { get; }
        IEnumerable<string> AvailableCycleProviders { get; }
        string CycleProvider { get; set; }
        bool UseAcquisitionCycleSetup { get; set; }
        int AcquisitionNrOfCycles { get; set; }
    }
}
