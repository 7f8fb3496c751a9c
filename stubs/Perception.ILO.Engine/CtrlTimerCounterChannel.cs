// Stands in for the engine type library's CtrlTimerCounterChannel: a timer/counter channel of a recorder,
// reading the electrical value at its input.
namespace Perception.ILO.Engine
{
    public interface CtrlTimerCounterChannel
    {
        string Name { get; }
        bool Enabled { get; }
        CtrlTimerCounterMode TimerCounterMode { get; }
        double GetElectricalValue();
    }
}
