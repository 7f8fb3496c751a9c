using Perception.Interfaces;
using Perception.PhasorData.ViewModel;

namespace Perception.Components
{
    /// <summary>The phasor display component: phasor diagrams of the data of the display it is linked to.</summary>
    public class PhasorDisplay : LinkedSheetComponent, IPhasorDisplay
    {
        public PhasorDisplay()
        {
        }

        public PhasorDisplay(string userName)
        {
            UserName = userName;
        }

        public PhasorDataViewModel PhasorDataViewModel { get; } = new PhasorDataViewModel();
    }
}
