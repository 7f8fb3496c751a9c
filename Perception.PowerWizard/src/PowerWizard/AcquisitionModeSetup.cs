/*
 * Base for the wizard's acquisition modes. Each instance holds draft values for length,
 * pre-/post-trigger, cycle count, cycle provider and cycle use, which a view reads and writes
 * through the explicitly implemented IAcquisitionModeSetup members. Subclasses decide what is
 * visible, what Apply writes into the shared IAcquisitionSetup, and how MatchesCurrentSetup
 * recognises the mode already in effect. The protected properties are plain storage, and only the
 * interface setters raise PropertyChanged, only on a real change. A subscription on the shared
 * setup copies outside trigger and cycle setup changes in until Dispose removes it.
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
    internal abstract class AcquisitionModeSetup : IAcquisitionModeSetup
    {
        private string _userFriendlyName = string.Empty;
        private ICycleModeSetup _cycleModeSetup;

        public AcquisitionModeSetup(IAcquisitionSetup acquisitionSetup, string userFriendlyName)
        {
            // Defaults are assigned before SetCycleModeSetup because that virtual call already
            // reaches subclass overrides. The dual-rate override copies the cycle count from the
            // cycle setup, so with this order a cycle setup reporting 5 cycles replaces the
            // default 3 instead of being overwritten by it. No handler can be attached yet, so
            // these assignments raise no events.
            Length = 1.0;
            PreTrigger = 1.0;
            PostTrigger = 0.0;
            CycleCount = 3;
            UseCycleSetup = false;

            AcquisitionSetup = acquisitionSetup;
            SetCycleModeSetup(acquisitionSetup.CycleModeSetup);
            _userFriendlyName = userFriendlyName;

            // Copies later cycle setup and trigger time changes from the shared setup into this
            // object; Dispose removes the same handler, so the two calls must stay matched.
            PropertyChanged.HookPropertyChanged(AcquisitionSetup, OnAcquisitionSetupPopertyChanged);
        }

        #region INotifyPropertyChanged implementation

        private event System.ComponentModel.PropertyChangedEventHandler _propertyChanged;
        /// <summary>
        /// Backed by a private delegate, so only NotifyPropertyChanged raises the event, always
        /// with this object as sender.
        /// </summary>
        event System.ComponentModel.PropertyChangedEventHandler System.ComponentModel.INotifyPropertyChanged.PropertyChanged
        {
            add { _propertyChanged += value; }
            remove { _propertyChanged -= value; }
        }

        internal void NotifyPropertyChanged(string name)
        {
            _propertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(name));
        }

        #endregion

        internal IAcquisitionSetup AcquisitionSetup { get; private set; }

        protected abstract bool LengthVisible { get; }
        protected abstract bool PreTriggerVisible { get; }
        protected abstract bool PostTriggerVisible { get; }
        protected abstract bool CycleSettingsVisible { get; }
        protected abstract bool CycleSettingsAllowed { get; }
        protected abstract IReadOnlyCollection<string> AvailableCycleProviders { get; }

        internal ICycleModeSetup CycleModeSetup
        {
            get { return _cycleModeSetup; }
        }

        /// <summary>
        /// Called from the constructor and whenever the shared setup reports a new CycleModeSetup.
        /// Overrides run before the subclass constructor body, so they must not depend on anything
        /// that body sets.
        /// </summary>
        protected virtual void SetCycleModeSetup(ICycleModeSetup cycleModeSetup)
        {
            _cycleModeSetup = cycleModeSetup;
        }

        protected double Length { get; set; }
        protected double PreTrigger { get; set; }
        protected double PostTrigger { get; set; }
        protected bool UseCycleSetup { get; set; }
        protected int CycleCount { get; set; }
        protected virtual string CycleProvider { get; set; }

        /// <summary>
        /// Builds a new list on each read with the None entry first, then whatever the cycle setup
        /// offers. Providers A and B give None, A, B; no cycle setup or a null provider list gives
        /// just None.
        /// </summary>
        internal List<string> CycleProviders
        {
            get
            {
                var res = new List<string>() { Resources.IDS_NONE };
                if (CycleModeSetup != null && CycleModeSetup.AvailableCycleProviders != null)
                {
                    res.AddRange(CycleModeSetup.AvailableCycleProviders);
                }
                return res;
            }
        }

        protected abstract void Apply();
        protected abstract bool MatchesCurrentSetup(IAcquisitionSetup acquisitionSetup);

        public override string ToString()
        {
            return _userFriendlyName;
        }

        protected void OnAcquisitionSetupPopertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var acquisitionSetup = sender as IAcquisitionSetup;

            // Only these four names are handled, and other changes are ignored. Trigger values go
            // through the interface setters so views bound to this object are told.
            switch (e.PropertyName)
            {
                case nameof(IAcquisitionSetup.CycleModeSetup):
                    {
                        if (acquisitionSetup != null)
                        {
                            SetCycleModeSetup(acquisitionSetup.CycleModeSetup);
                        }
                        break;
                    }

                case nameof(IAcquisitionSetup.PreTriggerInSeconds):
                    {
                        if (acquisitionSetup != null)
                        {
                            ((IAcquisitionModeSetup)this).PreTrigger = acquisitionSetup.PreTriggerInSeconds;
                        }
                        break;
                    }

                case nameof(IAcquisitionSetup.PostTriggerInSeconds):
                    {
                        if (acquisitionSetup != null)
                        {
                            ((IAcquisitionModeSetup)this).PostTrigger = acquisitionSetup.PostTriggerInSeconds;
                        }
                        break;
                    }

                // PostTriggerMode drives the subclasses' PostTriggerVisible, so that visibility is
                // re-announced; nameof on the protected member yields the same name as the
                // interface property.
                case nameof(IAcquisitionSetup.PostTriggerMode):
                    {
                        NotifyPropertyChanged(nameof(PostTriggerVisible));
                        break;
                    }
            }
        }

        #region IAcquisitionModeSetup implementation

        bool IAcquisitionModeSetup.LengthVisible
        {
            get { return LengthVisible; }
        }

        double IAcquisitionModeSetup.Length
        {
            get { return Length; }
            // Every interface setter follows this pattern: store and notify only when the value
            // differs by exact comparison, so writing 1.0 over 1.0 raises nothing. Subclasses
            // write through the interface cast when views should be told.
            set
            {
                if (Length != value)
                {
                    Length = value;
                    NotifyPropertyChanged(nameof(IAcquisitionModeSetup.Length));
                }
            }
        }

        bool IAcquisitionModeSetup.PreTriggerVisible
        {
            get { return PreTriggerVisible; }
        }

        double IAcquisitionModeSetup.PreTrigger
        {
            get { return PreTrigger; }
            set
            {
                if (PreTrigger != value)
                {
                    PreTrigger = value;
                    NotifyPropertyChanged(nameof(IAcquisitionModeSetup.PreTrigger));
                }
            }
        }

        bool IAcquisitionModeSetup.PostTriggerVisible
        {
            get { return PostTriggerVisible; }
        }

        double IAcquisitionModeSetup.PostTrigger
        {
            get { return PostTrigger; }
            set
            {
                if (PostTrigger != value)
                {
                    PostTrigger = value;
                    NotifyPropertyChanged(nameof(IAcquisitionModeSetup.PostTrigger));
                }
            }
        }

        bool IAcquisitionModeSetup.CycleSettingsVisible
        {
            get { return CycleSettingsVisible; }
        }

        bool IAcquisitionModeSetup.CycleSettingsAllowed
        {
            get { return CycleSettingsAllowed; }
        }

        bool IAcquisitionModeSetup.UseCycleSetup
        {
            get { return UseCycleSetup; }
            set
            {
                if (UseCycleSetup != value)
                {
                    UseCycleSetup = value;
                    NotifyPropertyChanged(nameof(IAcquisitionModeSetup.UseCycleSetup));
                }
            }
        }

        int IAcquisitionModeSetup.CycleCount
        {
            get { return CycleCount; }
            set
            {
                if (CycleCount != value)
                {
                    CycleCount = value;
                    NotifyPropertyChanged(nameof(IAcquisitionModeSetup.CycleCount));
                }
            }
        }

        string IAcquisitionModeSetup.CycleProvider
        {
            // An unset provider reads as the None entry, the first item CycleProviders returns.
            get { return string.IsNullOrEmpty(CycleProvider) ? Resources.IDS_NONE : CycleProvider; }
            set
            {
                // The comparison uses the raw stored value, so assigning the None text stores that
                // text rather than leaving the field empty.
                if (CycleProvider != value)
                {
                    CycleProvider = value;
                    NotifyPropertyChanged(nameof(IAcquisitionModeSetup.CycleProvider));
                }
            }
        }

        IReadOnlyCollection<string> IAcquisitionModeSetup.AvailableCycleProviders
        {
            get { return AvailableCycleProviders; }
        }

        void IAcquisitionModeSetup.Apply()
        {
            Apply();
        }

        bool IAcquisitionModeSetup.MatchesCurrentSetup()
        {
            return MatchesCurrentSetup(AcquisitionSetup);
        }

        #endregion

        #region IDisposable Support
        private bool disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated calls do nothing; after disposal AcquisitionSetup is null.
            if (!disposedValue)
            {
                if (disposing)
                {
                    PropertyChanged.UnhookPropertyChanged(AcquisitionSetup, OnAcquisitionSetupPopertyChanged);
                    AcquisitionSetup = null;
                }

                disposedValue = true;
            }
        }

        void IDisposable.Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
