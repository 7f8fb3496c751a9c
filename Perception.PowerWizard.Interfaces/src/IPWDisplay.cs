using System.Runtime.Serialization;
using Perception.Interfaces;

namespace Perception.PowerWizard.Interfaces
{
    /// <summary>The power display component of a sheet, created through IUserSheet.AddComponent and bound to the eDrive setup sheet.</summary>
    public interface IPWDisplay
    {
        void SetupControl(IeDriveSetupSheet eDriveSetupSheet, IPWDisplaySetup displaySetup);
        void Serialize(SerializationInfo info, StreamingContext context);
        void Deserialize(SerializationInfo info, StreamingContext context);
    }
}
