using Perception.ILO.Engine.Interfaces;

namespace Perception.Controls.Engine.ViewModels
{
    /// <summary>
    /// The cockpit's view model of the trigger-arm input (event in): it follows the acquisition state for the setup it is given.
    /// </summary>
    public class EventInViewModel : AcquisitionStateViewModel
    {
        private readonly IAcquisitionSetup _setup;

        public EventInViewModel(IAcquisitionSetup setup, IAcquisitionSystem acquisitionSystem)
            : base(acquisitionSystem)
        {
            _setup = setup;
        }
    }
}
