// Stand-in for the engine's channel (COM type library Perception.ILO.Engine): an input channel of a recorder,
// reading the electrical value at its input.
namespace Perception.ILO.Engine
{
    public class CtrlChannel
    {
        public CtrlChannel(CtrlRecorder recorder, string name)
        {
            Recorder = recorder;
            Name = name;
            PhysicalName = name;
        }

        public string Name { get; set; }
        public string PhysicalName { get; private set; }
        public CtrlRecorder Recorder { get; private set; }
        public string DataSourceName { get; set; }

        /// <summary>The value at the channel's input, in the base unit of its electrical unit; NaN when none.</summary>
        public double ElectricalValue { get; set; } = double.NaN;

        public double GetElectricalValue()
        {
            return ElectricalValue;
        }
    }
}
