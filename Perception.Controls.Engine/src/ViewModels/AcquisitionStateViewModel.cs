using System.ComponentModel;
using Perception.Core.Property;
using Perception.ILO.Engine;
using Perception.ILO.Engine.Interfaces;

namespace Perception.Controls.Engine.ViewModels
{
    /// <summary>
    /// Base of the setup view models: follows the acquisition state, since the settings may only be
    /// changed while the acquisition is idle, and tells derived models when that changes.
    /// </summary>
    public class AcquisitionStateViewModel : PropertyChangedErrorInfo
    {
        private readonly IAcquisitionSystem _system;

        public AcquisitionStateViewModel(IAcquisitionSystem acquisitionSystem)
        {
            _system = acquisitionSystem;
            _system.HookPropertyChanged(OnSystemChanged);
        }

        /// <summary>True while no acquisition runs (and when there is no system to ask).</summary>
        public bool IsAcquisitionIdle => _system == null || _system.AcquisitionState == CtrlAcquisitionState.Idle;

        private void OnSystemChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IAcquisitionSystem.AcquisitionState))
                AcquisitionIdleChanged();
        }

        /// <summary>Derived models refresh what depends on the idle state, then call this base.</summary>
        protected virtual void AcquisitionIdleChanged()
        {
            NotifyPropertyChanged(nameof(IsAcquisitionIdle));
        }

        /// <summary>
        /// A setting may be changed while idle, unless its capability says the engine does not allow
        /// it; a setting without a capability is not restricted.
        /// </summary>
        protected bool IsCapabilityEnabled(ICapabilitiesCollection capabilities, string name)
        {
            return IsAcquisitionIdle && capabilities?[name]?.IsEnabled != false;
        }

        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
                _system.UnhookPropertyChanged(OnSystemChanged);
            base.DisposeInternal(disposing);
        }
    }
}
