// Stand-in for the time controller of the ActiveX time display (AxTimeDisplay.TimeController): the start and
// length of the time span the display shows, as set last.
namespace AxTimeDisplayLib
{
    public class TimeController
    {
        private double _start;
        private double _length = 1.0;

        public void GetTime(out double start, out double length)
        {
            start = _start;
            length = _length;
        }

        public void SetTime(double start, double length)
        {
            _start = start;
            _length = length;
        }
    }
}
