namespace Perception.Spectrogram.Data.ViewModel
{
    /// <summary>
    /// Shows a horizontal cursor as time, for a transposed spectrogram whose time axis is vertical.
    /// </summary>
    public class VerticalTimeCursorConverter : TimeCursorConverter
    {
    }
}
