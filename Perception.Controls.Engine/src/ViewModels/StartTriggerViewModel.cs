using Perception.ILO.Engine.Interfaces;

namespace Perception.Controls.Engine.ViewModels
{
    /// <summary>
    /// The cockpit's view model of the start trigger: it follows the acquisition state for the setup
    /// it is given, and knows the cockpit that owns it.
    /// </summary>
    public class StartTriggerViewModel : AcquisitionStateViewModel
    {
        private readonly IAcquisitionSetup _setup;
        private readonly IAcquisitionSetupCockpitViewModel _parent;

        public StartTriggerViewModel(IAcquisitionSetup setup, IAcquisitionSystem acquisitionSystem, IAcquisitionSetupCockpitViewModel parent)
            : base(acquisitionSystem)
        {
            _setup = setup;
            _parent = parent;
        }
    }
}
