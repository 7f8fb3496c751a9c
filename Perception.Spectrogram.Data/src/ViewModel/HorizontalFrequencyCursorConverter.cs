using Perception.SpectralDisplay.Data.ViewModel;

namespace Perception.Spectrogram.Data.ViewModel
{
    /// <summary>
    /// Shows a horizontal cursor as frequency, for a spectrogram whose frequency axis is vertical.
    /// </summary>
    public class HorizontalFrequencyCursorConverter : FrequencyCursorConverter
    {
    }
}
