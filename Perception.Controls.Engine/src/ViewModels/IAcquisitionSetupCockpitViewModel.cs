using System.Windows;

namespace Perception.Controls.Engine.ViewModels
{
    /// <summary>What a cockpit view reads from its model beyond the sub-view models.</summary>
    public interface IAcquisitionSetupCockpitViewModel
    {
        /// <summary>Visibility of the manual settings grid.</summary>
        Visibility VisibilitySettingsGrid { get; }
    }
}
