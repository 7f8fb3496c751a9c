using Perception.ILO.Engine.Interfaces;

namespace Perception.Controls.Engine.ViewModels
{
    /// <summary>
    /// The cockpit's view model of the graphical overview: it follows the acquisition state for the setup it is given.
    /// </summary>
    public class GraphicalAcquisitionSetupViewModel : AcquisitionStateViewModel
    {
        private readonly IAcquisitionSetup _setup;

        public GraphicalAcquisitionSetupViewModel(IAcquisitionSetup setup, IAcquisitionSystem acquisitionSystem)
            : base(acquisitionSystem)
        {
            _setup = setup;
        }
    }
}
