/*
 * Extends the cursors interactor with active horizontal and vertical cursor indices and a call
 * giving two frame values at two frequencies plus two differences.
 */
using Perception.FFT;

namespace Perception.Interfaces.Components
{
    public interface I3DimensionsCursorsInteractor : ICursorsInteractor
    {
            int ActiveHorizontalCursorIndex { get; }
        int ActiveVerticalCursorIndex { get; }
        void GetZValues(IFFTFrame actualFrame, IFFTFrame otherFrame, double actualFrequency, double otherFrequency, out double actual, out double other, out double difference1, out double difference2);
    }
}
