// Stand-in for the engine's COM type library RecordingInterface: IRecording, a loaded recording.
using System.Runtime.InteropServices;

namespace RecordingInterface
{
    [ComVisible(true)]
    public interface IRecording
    {
        string Filename { get; }

        string Title { get; }

        string Comment { get; set; }

        /// <summary>
        /// Recording start as UTC year, day of year (1 = 1 January) and seconds of the day.
        /// </summary>
        void GetUTCTime(out int Year, out int YearDay, out double TimeOfDay);
    }
}
