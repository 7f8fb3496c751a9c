/*
 * Dual-rate recording mode with editable trigger times and cycle settings, stored as dual
 * post-processed data. Unlike the other modes it also subscribes to the current cycle setup, so
 * changes there to count, provider, use flag, provider list or availability reach this object's
 * listeners. SetCycleModeSetup moves that subscription whenever the shared setup swaps its cycle
 * setup. Dispose removes it before the base removes its own, and Apply writes the draft back into
 * both setups.
 */
using System;
using System.Collections.Generic;
using Perception.Controls.Aquisition_Control.Controls;
using Perception.Controls.Engine.Properties;
using Perception.Core.Property;
using Perception.ILO.Engine;
using Perception.ILO.Engine.Interfaces;

namespace Perception.PowerWizard
{
    internal class AcquisitionModeSetup_Dual_Rate : AcquisitionModeSetup
    {
        /// <summary>
        /// Separate from the base class's private flag, so each level runs its own cleanup once.
        /// </summary>
        private bool disposedValue;

        public AcquisitionModeSetup_Dual_Rate(IAcquisitionSetup acquisitionSetup)
            : base(acquisitionSetup, Resources.IDS_STARTDATARECORDING_DUAL)
        {
            // Replaces the base defaults of 1.0 and 0.0 with the shared setup's current trigger
            // times.
            if (acquisitionSetup != null)
            {
                ((IAcquisitionModeSetup)this).PreTrigger = acquisitionSetup.PreTriggerInSeconds;
                ((IAcquisitionModeSetup)this).PostTrigger = acquisitionSetup.PostTriggerInSeconds;
            }
        }

        /// <summary>
        /// The old cycle setup is unhooked before the field changes, otherwise it would keep
        /// feeding this object. The new values are then copied through the interface setters so
        /// views are told, and the hook goes onto the new one last.
        /// </summary>
        protected override void SetCycleModeSetup(ICycleModeSetup cycleModeSetup)
        {
            PropertyChanged.UnhookPropertyChanged(CycleModeSetup, OnCycleSetupPropertyChanged);
            base.SetCycleModeSetup(cycleModeSetup);
            if (CycleModeSetup != null)
            {
                ((IAcquisitionModeSetup)this).CycleCount = CycleModeSetup.AcquisitionNrOfCycles;
                ((IAcquisitionModeSetup)this).CycleProvider = CycleModeSetup.CycleProvider;
                ((IAcquisitionModeSetup)this).UseCycleSetup = CycleModeSetup.UseAcquisitionCycleSetup;
            }
            PropertyChanged.HookPropertyChanged(CycleModeSetup, OnCycleSetupPropertyChanged);
        }

        #region IDisposable Support

        protected override void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    PropertyChanged.UnhookPropertyChanged(CycleModeSetup, OnCycleSetupPropertyChanged);
                }

                disposedValue = true;
            }

            base.Dispose(disposing);
        }

        #endregion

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
            // Hidden while post-triggering is inactive; the base handler re-announces this when
            // PostTriggerMode changes.
            get { return AcquisitionSetup.PostTriggerMode != CtrlPostTriggerMode.InactivePostTrigger; }
        }

        protected override bool CycleSettingsVisible
        {
            get { return CycleModeSetup == null ? false : CycleModeSetup.CycleSetupAvailable; }
        }

        protected override bool CycleSettingsAllowed
        {
            get { return true; }
        }

        protected override IReadOnlyCollection<string> AvailableCycleProviders
        {
            get { return CycleProviders; }
        }

        protected override void Apply()
        {
            AcquisitionSetup.DataStorageMode = CtrlDataStorageMode.DualPostProcessed;
            if (PreTriggerVisible)
            {
                AcquisitionSetup.PreTriggerInSeconds = PreTrigger;
            }

            // The post-trigger time is only written back while visible, so an edit made while
            // post-triggering is inactive is not applied.
            if (PostTriggerVisible)
            {
                AcquisitionSetup.PostTriggerInSeconds = PostTrigger;
            }

            if (CycleModeSetup != null)
            {
                // Targets the cached cycle setup, which SetCycleModeSetup keeps pointing at the
                // shared setup's current one.
                CycleModeSetup.AcquisitionNrOfCycles = CycleCount;
                CycleModeSetup.CycleProvider = CycleProvider;
                CycleModeSetup.UseAcquisitionCycleSetup = UseCycleSetup;
            }
        }

        protected override bool MatchesCurrentSetup(IAcquisitionSetup acquisitionSetup)
        {
            return acquisitionSetup.DataStorageMode == CtrlDataStorageMode.DualPostProcessed;
        }

        private void OnCycleSetupPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(ICycleModeSetup.AvailableCycleProviders):
                    // Announced under this class's AvailableCycleProviders name, whose getter
                    // rebuilds the list from CycleProviders.
                    NotifyPropertyChanged(nameof(AvailableCycleProviders));
                    break;

                case nameof(ICycleModeSetup.UseAcquisitionCycleSetup):
                    if (sender is ICycleModeSetup cycleModeSetup)
                    {
                        ((IAcquisitionModeSetup)this).UseCycleSetup = cycleModeSetup.UseAcquisitionCycleSetup;
                    }
                    break;

                case nameof(ICycleModeSetup.CycleProvider):
                    if (sender is ICycleModeSetup cycleModeSetup1)
                    {
                        ((IAcquisitionModeSetup)this).CycleProvider = cycleModeSetup1.CycleProvider;
                    }
                    break;

                case nameof(ICycleModeSetup.AcquisitionNrOfCycles):
                    if (sender is ICycleModeSetup cycleModeSetup2)
                    {
                        ((IAcquisitionModeSetup)this).CycleCount = cycleModeSetup2.AcquisitionNrOfCycles;
                    }
                    break;

                case nameof(ICycleModeSetup.CycleSetupAvailable):
                    // Availability feeds CycleSettingsVisible, so that is re-announced.
                    NotifyPropertyChanged(nameof(CycleSettingsVisible));
                    break;
            }
        }
    }
}
