using System.Runtime.Serialization;
using Perception.Interfaces;

namespace Perception.PowerWizard.Interfaces
{
    /// <summary>The efficiency setpoint table component of a sheet, created through IUserSheet.AddComponent and bound to the eDrive setup sheet.</summary>
    public interface ISetpointTable
    {
        void SetupControl(IeDriveSetupSheet eDriveSetupSheet);
        void Serialize(SerializationInfo info, StreamingContext context);
        void Deserialize(SerializationInfo info, StreamingContext context);
    }
}
