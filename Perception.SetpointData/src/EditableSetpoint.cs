using Perception.SetpointData.Interfaces;

namespace Perception.SetpointData
{
   /// <summary>
   /// Class representing an editable setpoint with time, value, and status properties.
   /// Provides additional editing capabilities beyond a standard setpoint.
   /// </summary>
   public class EditableSetpoint : Setpoint, IEditableSetpoint
   {
      /// <summary>
      /// Initializes a new instance of the <see cref="EditableSetpoint"/> class with the specified time.
      /// </summary>
      /// <param name="time">The time value for the setpoint.</param>
      public EditableSetpoint(double time) : base(time)
      {
      }

      /// <summary>
      /// Initializes a new instance of the <see cref="EditableSetpoint"/> class from an existing setpoint.
      /// </summary>
      /// <param name="setpoint">The setpoint to copy from.</param>
      public EditableSetpoint(ISetpoint setpoint) : base(setpoint)
      {
      }

      /// <summary>
      /// Gets or sets the status of the setpoint, indicating how it is managed.
      /// </summary>
      SetpointStatus IEditableSetpoint.Status
      {
         // Reads the Status inherited from Setpoint, so this explicit interface property and the
         // base class always report the same value.
         get { return Status; }
         // Writes straight into the inherited Status; a change made through IEditableSetpoint is
         // seen by every ISetpoint reader of this object.
         set { Status = value; }
      }
   }
}
