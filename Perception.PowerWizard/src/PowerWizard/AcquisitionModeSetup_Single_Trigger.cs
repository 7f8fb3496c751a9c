/*
 * Single-trigger mode, applied as dual RPM storage: trigger times are editable, and cycle settings
 * may be shown but are not allowed. It copies trigger times, cycle count and provider once at
 * construction and does not follow later cycle setup changes.
 */
using System.Collections.Generic;
using Perception.Controls.Engine.Properties;
using Perception.Controls.Aquisition_Control.Controls;
using Perception.ILO.Engine;
using Perception.ILO.Engine.Interfaces;

namespace Perception.PowerWizard
{
    internal class AcquisitionModeSetup_Single_Trigger : AcquisitionModeSetup
    {
        public AcquisitionModeSetup_Single_Trigger(IAcquisitionSetup acquisitionSetup)
            : base(acquisitionSetup, Resources.IDS_STARTDATARECORDING_SLOW_SWEEPS)
        {
            if (acquisitionSetup != null)
            {
                ((IAcquisitionModeSetup)this).PreTrigger = acquisitionSetup.PreTriggerInSeconds;
                ((IAcquisitionModeSetup)this).PostTrigger = acquisitionSetup.PostTriggerInSeconds;
                // The use flag is not copied, so UseCycleSetup keeps its default of false.
                if (acquisitionSetup.CycleModeSetup != null)
                {
                    ((IAcquisitionModeSetup)this).CycleCount = acquisitionSetup.CycleModeSetup.AcquisitionNrOfCycles;
                    ((IAcquisitionModeSetup)this).CycleProvider = acquisitionSetup.CycleModeSetup.CycleProvider;
                }
            }
        }

        protected override bool LengthVisible
        {
            get { return false; }
        }

        protected override bool PreTriggerVisible
        {
            get { return true; }
        }

        protected override bool PostTriggerVisible
        {
            get { return AcquisitionSetup.PostTriggerMode != CtrlPostTriggerMode.InactivePostTrigger; }
        }

        protected override bool CycleSettingsVisible
        {
            get { return CycleModeSetup == null ? false : CycleModeSetup.CycleSetupAvailable; }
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
            AcquisitionSetup.DataStorageMode = CtrlDataStorageMode.DualRPM;
            // Both trigger times are written even while post-trigger is hidden.
            AcquisitionSetup.PreTriggerInSeconds = PreTrigger;
            AcquisitionSetup.PostTriggerInSeconds = PostTrigger;
            // Reads the shared setup's cycle setup at apply time rather than the cached one, and
            // turns acquisition cycles off.
            if (AcquisitionSetup.CycleModeSetup != null)
            {
                AcquisitionSetup.CycleModeSetup.UseAcquisitionCycleSetup = false;
            }
        }

        protected override bool MatchesCurrentSetup(IAcquisitionSetup acquisitionSetup)
        {
            return acquisitionSetup.DataStorageMode == CtrlDataStorageMode.DualRPM;
        }
    }
}
