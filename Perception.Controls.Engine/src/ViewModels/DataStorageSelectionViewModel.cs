using Perception.ILO.Engine.Interfaces;

namespace Perception.Controls.Engine.ViewModels
{
    /// <summary>
    /// The cockpit's view model of the data storage selection: it follows the acquisition state for the setup it is given.
    /// </summary>
    public class DataStorageSelectionViewModel : AcquisitionStateViewModel
    {
        private readonly IAcquisitionSetup _setup;

        public DataStorageSelectionViewModel(IAcquisitionSetup setup, IAcquisitionSystem acquisitionSystem)
            : base(acquisitionSystem)
        {
            _setup = setup;
        }
    }
}
