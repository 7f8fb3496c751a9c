/*
 * Setpoint management states: Automatic is 0, Manual 1, Hidden 2, and Editted is pinned to 4.
 */
namespace Perception.SetpointData.Interfaces
{
   public enum SetpointStatus
   {
      Automatic,
      Manual,
      Hidden,
      Editted = 4
   }
}
