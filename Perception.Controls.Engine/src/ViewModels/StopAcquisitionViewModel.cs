using Perception.ILO.Engine.Interfaces;

namespace Perception.Controls.Engine.ViewModels
{
    /// <summary>
    /// The cockpit's view model of the stop-acquisition options: it follows the acquisition state for the setup it is given.
    /// </summary>
    public class StopAcquisitionViewModel : AcquisitionStateViewModel
    {
        private readonly IAcquisitionSetup _setup;

        public StopAcquisitionViewModel(IAcquisitionSetup setup, IAcquisitionSystem acquisitionSystem)
            : base(acquisitionSystem)
        {
            _setup = setup;
        }
    }
}
