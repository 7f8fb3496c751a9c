namespace Perception.SetpointData.Interfaces
{
   /// <summary>
   /// Interface representing an editable setpoint with time, value, and status properties.
   /// Extends ISetpoint to allow modification of the status property.
   /// </summary>
   public interface IEditableSetpoint : ISetpoint
   {
      /// <summary>
      /// Gets or sets the status of the setpoint, indicating how it is managed.
      /// </summary>
      new SetpointStatus Status { get; set; }
   }
}
