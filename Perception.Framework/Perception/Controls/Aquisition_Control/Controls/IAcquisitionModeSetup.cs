using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Perception.Controls.Aquisition_Control.Controls
{
    /// <summary>
    /// One recording mode of the acquisition task panel (continuous, dual rate, single trigger): its length and
    /// trigger times, its cycle settings, and whether the engine's acquisition setup already matches it.
    /// </summary>
    public interface IAcquisitionModeSetup : INotifyPropertyChanged, IDisposable
    {
        bool LengthVisible { get; }
        double Length { get; set; }
        bool PreTriggerVisible { get; }
        double PreTrigger { get; set; }
        bool PostTriggerVisible { get; }
        double PostTrigger { get; set; }
        bool CycleSettingsVisible { get; }
        bool CycleSettingsAllowed { get; }
        bool UseCycleSetup { get; set; }
        int CycleCount { get; set; }
        string CycleProvider { get; set; }
        IReadOnlyCollection<string> AvailableCycleProviders { get; }

        /// <summary>Writes the mode into the engine's acquisition setup.</summary>
        void Apply();

        bool MatchesCurrentSetup();
    }
}
