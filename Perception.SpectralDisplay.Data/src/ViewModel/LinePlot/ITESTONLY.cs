using Perception.Interfaces.Components;

namespace Perception.SpectralDisplay.Data.ViewModel.LinePlot
{
    /// <summary>
    /// interface to allow test code to access spectral setup
    /// </summary>
    public interface ITESTONLY
    {
        /// <summary>
        /// Gives tests access to the spectral setup behind a view model.
        /// </summary>
        ISpectralDisplaySpectralSetup SpectralSetup { get; }
    }
}
