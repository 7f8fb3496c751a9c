using Perception.ILO.Engine.Interfaces;

namespace Perception.Controls.Engine.ViewModels
{
    /// <summary>
    /// The cockpit's view model of the event output: it follows the acquisition state for the setup it is given.
    /// </summary>
    public class EventOutViewModel : AcquisitionStateViewModel
    {
        private readonly IAcquisitionSetup _setup;

        public EventOutViewModel(IAcquisitionSetup setup, IAcquisitionSystem acquisitionSystem)
            : base(acquisitionSystem)
        {
            _setup = setup;
        }
    }
}
