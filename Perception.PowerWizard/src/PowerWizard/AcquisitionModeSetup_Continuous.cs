/*
 * Continuous recording mode: it hides every trigger, length and cycle field. When applied, it
 * switches the shared setup to continuous storage with time-based stopping and turns acquisition
 * cycles off, and it is recognised as current by the storage mode alone.
 */
using System.Collections.Generic;
using Perception.Controls.Engine.Properties;
using Perception.ILO.Engine;
using Perception.ILO.Engine.Interfaces;

namespace Perception.PowerWizard
{
    internal class AcquisitionModeSetup_Continuous : AcquisitionModeSetup
    {
        public AcquisitionModeSetup_Continuous(IAcquisitionSetup acquisitionSetup)
            : base(acquisitionSetup, Resources.IDS_STARTDATARECORDING_CONTINUOUS)
        {
        }

        protected override bool LengthVisible
        {
            get { return false; }
        }

        protected override bool PreTriggerVisible
        {
            get { return false; }
        }

        protected override bool PostTriggerVisible
        {
            get { return false; }
        }

        protected override bool CycleSettingsVisible
        {
            get { return false; }
        }

        protected override bool CycleSettingsAllowed
        {
            get { return false; }
        }

        protected override IReadOnlyCollection<string> AvailableCycleProviders
        {
            get { return CycleProviders; }
        }

        protected override void Apply()
        {
            AcquisitionSetup.DataStorageMode = CtrlDataStorageMode.Continuous;
            // Sets the time-based stop bit and clears the revolution-based bit, leaving other bits
            // as they were: revolution-based plus some other flag becomes time-based plus that
            // flag.
            AcquisitionSetup.StopFlags |= CtrlRecordingStopMode.TimeBased;
            AcquisitionSetup.StopFlags &= ~CtrlRecordingStopMode.RevolutionBased;
            if (CycleModeSetup != null)
            {
                CycleModeSetup.UseAcquisitionCycleSetup = false;
            }
        }

        protected override bool MatchesCurrentSetup(IAcquisitionSetup acquisitionSetup)
        {
            return acquisitionSetup.DataStorageMode == CtrlDataStorageMode.Continuous;
        }
    }
}
