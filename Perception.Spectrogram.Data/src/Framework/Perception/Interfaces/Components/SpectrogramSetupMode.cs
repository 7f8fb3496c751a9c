/*
 * Lists the two spectrogram setup modes, Time and RPM.
 */
namespace Perception.Interfaces.Components
{
    public enum SpectrogramSetupMode
    {
        Time,
        RPM
    }
}
