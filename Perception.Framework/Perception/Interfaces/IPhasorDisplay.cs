using Perception.PhasorData.ViewModel;

namespace Perception.Interfaces
{
    /// <summary>A sheet component drawing phasor diagrams of the linked display's data.</summary>
    public interface IPhasorDisplay
    {
        PhasorDataViewModel PhasorDataViewModel { get; }

        /// <summary>The user name of the linked display, empty for none.</summary>
        string LinkedDisplayName { get; set; }
    }
}
