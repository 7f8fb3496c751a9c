/*
 * Extends the spectral display domain model with a read-only spectrogram setup.
 */
namespace Perception.Interfaces.Components
{
    public interface ISpectrogramDisplayDomainModel : ISpectralDisplayDomainModel
    {
            ISpectrogramSetup SpectrogramSetup { get; }
    }
}
