/*
 * Read-only contracts for one timestamped setpoint and its named values, which can be looked up
 * either by name or by axis type.
 */
namespace Perception.SetpointData.Interfaces
{
    /// <summary>
    /// XValue, YValue and ZValue share the numeric values of X, Y and Z, so each pair compares
    /// equal and either name can be used in the type indexer.
    /// </summary>
    public enum SetpointValueType { Unknown, X, Y, Z, XValue = X, YValue = Y, ZValue = Z }

    public interface ISetpointSingleValue
    {
        string Name { get; }
        double Value { get; }
        string Unit { get; }
    }

    public interface ISetpoint
    {
        double Time { get; }
        System.Collections.Generic.IReadOnlyList<ISetpointSingleValue> Values { get; }
        ISetpointSingleValue this[string name] { get; }
        ISetpointSingleValue this[SetpointValueType setpointValueType] { get; }
        bool IsValid { get; set; }
        bool IsChecked { get; set; }
        SetpointStatus Status { get; }
    }
}
