/*
 * Contract for a sink that takes setpoints in or out one at a time, in batches, or all at once.
 */
namespace Perception.SetpointData.Interfaces
{
    public interface ISetpointProcessor
    {
        void AddSetpoint(ISetpoint setpoint);
        void AddSetpoints(System.Collections.Generic.IReadOnlyList<ISetpoint> setpoints);
        void RemoveSetpoint(ISetpoint setpoint);
        void RemoveSetpoints(System.Collections.Generic.IReadOnlyList<ISetpoint> setpoints);
        void RemoveAllSetpoints();
    }
}
