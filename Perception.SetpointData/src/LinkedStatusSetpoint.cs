/*
 * Setpoint that takes its time from another setpoint when built and reads and writes status
 * through it. It raises that setpoint's property-change events as its own until disposed.
 */
using System.ComponentModel;
using Perception.Core.Property;
using Perception.SetpointData.Interfaces;

namespace Perception.SetpointData
{
   public class LinkedStatusSetpoint : Setpoint, IEditableSetpoint
   {
      private ISetpoint _linkedSetpoint;

      public LinkedStatusSetpoint(ISetpoint linkedSetpoint) : base(linkedSetpoint.Time)
      {
         _linkedSetpoint = linkedSetpoint;

         (_linkedSetpoint as INotifyPropertyChanged).HookPropertyChanged(LinkedSetpointPropertyChanged);
      }

      private void LinkedSetpointPropertyChanged(object sender, PropertyChangedEventArgs e)
      {
         NotifyPropertyChanged(e.PropertyName);
      }

      /// <summary>
      /// Unhooks the handler before dropping the reference, so the linked setpoint's event no
      /// longer holds this instance.
      /// </summary>
      protected override void DisposeInternal(bool disposing)
      {
         (_linkedSetpoint as INotifyPropertyChanged).UnhookPropertyChanged(LinkedSetpointPropertyChanged);
         _linkedSetpoint = null;

         base.DisposeInternal(disposing);
      }

      SetpointStatus IEditableSetpoint.Status
      {
         get 
         { 
            return _linkedSetpoint.Status;
         }
         set
         {
            // If the linked setpoint is not editable, the write is silently dropped and reads keep
            // returning its status.
            if (_linkedSetpoint is IEditableSetpoint editableSetpoint)
            {
               editableSetpoint.Status = value;
            }
         }
      }

      SetpointStatus ISetpoint.Status
      {
         get { return _linkedSetpoint.Status; }
      }

   }
}
