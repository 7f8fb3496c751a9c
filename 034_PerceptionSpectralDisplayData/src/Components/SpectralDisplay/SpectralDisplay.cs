using Perception.Interfaces.Components;

namespace Perception.Components.SpectralDisplay
{
    /// <summary>
    /// The spectral display component: a sheet component showing a spectral visualization (its active view
    /// model, linked to a time display), live while an acquisition runs.
    /// </summary>
    public class SpectralDisplay : SheetComponent, IComponentAcquisitionState
    {
        /// <summary>The visualization shown (layout, live and review plots).</summary>
        public ISpectralDisplayVisualizationViewModel ActiveViewModel { get; set; }

        /// <summary>Whether an acquisition is running (shown live) as last told.</summary>
        public bool Acquiring { get; private set; }

        /// <summary>Whether the frame cursor of the linked time display is shown on the spectrum.</summary>
        public bool FrameCursorVisible { get; private set; } = true;

        public void SetAcquisitionState(int Running, int OneShot, int Stopping, int Paused, int Idle)
        {
            Acquiring = Running != 0 || OneShot != 0;
        }

        public void SetFrameCursorVisibility(bool visible)
        {
            FrameCursorVisible = visible;
        }
    }
}
