/*
 * Keys for GetBooleanCapabilities; it has no members to pass.
 */
namespace Perception.Driver.Base
{
    public enum AnalogChannel_BooleanCaps
    {
    }
}
