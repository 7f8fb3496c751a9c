using System.Runtime.Serialization;
using Perception.Interfaces;

namespace Perception.PowerWizard.Interfaces
{
    /// <summary>The power meter component of a sheet, created through IUserSheet.AddComponent and bound to the eDrive setup sheet.</summary>
    public interface IPWMeter
    {
        void SetupControl(IeDriveSetupSheet eDriveSetupSheet, IPWMeterSetup meterSetup);
        void Serialize(SerializationInfo info, StreamingContext context);
        void Deserialize(SerializationInfo info, StreamingContext context);
    }
}
