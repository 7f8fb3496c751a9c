/*
 * Per-channel header: name, unit, start time, and value range set by ASCIIReader.
 */
namespace Perception.Recording.Loader.ASCII
{
    public struct YHeader
    {
        public string Name;
        public string YUnits;
        public double StartTime;
        public double Maximum;
        public double Minimum;
    }
}
