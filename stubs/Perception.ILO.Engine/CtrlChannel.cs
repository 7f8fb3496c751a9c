// Stand-in for the engine's channel (COM type library Perception.ILO.Engine): an input channel of a recorder,
// reading the electrical value at its input.
namespace Perception.ILO.Engine
{
    public class CtrlChannel
    {
        /// <summary>The value at the channel's input, in the base unit of its electrical unit; NaN when none.</summary>
        public double ElectricalValue { get; set; } = double.NaN;

        public double GetElectricalValue()
        {
            return ElectricalValue;
        }
    }
}
