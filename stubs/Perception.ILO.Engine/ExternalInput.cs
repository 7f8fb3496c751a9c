// Stand-in for the engine's COM type library (Perception.ILO.Engine): ExternalInput, the setting of one external digital
// line of the mainframe (start or trigger input): its direction, debounce time and active edge.
namespace Perception.ILO.Engine
{
    public class ExternalInput
    {
        public ExternalInput(CtrlDirection direction, double debounceTime, CtrlExternalInputBehavior behavior)
        {
            Direction = direction;
            DebounceTime = debounceTime;
            Behavior = behavior;
        }

        public CtrlDirection Direction { get; private set; }
        public double DebounceTime { get; private set; }
        public CtrlExternalInputBehavior Behavior { get; private set; }

        public override bool Equals(object obj)
        {
            var other = obj as ExternalInput;
            return other != null && other.Direction == Direction && other.DebounceTime == DebounceTime && other.Behavior == Behavior;
        }

        public override int GetHashCode()
        {
            return Direction.GetHashCode() ^ DebounceTime.GetHashCode() ^ Behavior.GetHashCode();
        }
    }
}
