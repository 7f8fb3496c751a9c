/*
 * Setpoint collection contract adding a writable name, change notification and syncing from a
 * setpoint list.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace Perception.SetpointData.Interfaces
{
   public interface IEditableSetpoints : ISetpoints, INotifyPropertyChanged
   {
      new string Name { get; set; }

      void SyncValues(IReadOnlyList<ISetpoint> setpoints);
   }
}
