/*
 * Offers a Show(id, message) call whose empty body discards both arguments.
 */
namespace Perception.Sheets.MU
{
   internal class MUDebugOut
   {
      internal static void Show(string id, string msg)
      {
      }
   }
}
