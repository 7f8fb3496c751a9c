/*
 * Holds one static, settable long counter shared by every caller in the process.
 */
namespace Perception.SpectralDisplay.Data.ViewModel
{
    public class RWTStatistics
    {
        public static long NrLiveDataPointsWrittenToGDI { get; set; }

        public RWTStatistics()
        {
        }
    }
}
