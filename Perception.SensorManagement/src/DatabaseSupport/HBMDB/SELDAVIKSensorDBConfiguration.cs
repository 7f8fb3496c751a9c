using System.Data.Entity;
using System.Data.SqlServerCe;

namespace Perception.SensorManagement.DatabaseSupport.HBMDB
{
    /// <summary>
    /// Registers the sensor database's provider ("System.Data.SqlServerCe.4.0") with Entity Framework: its
    /// ADO.NET factory and its provider services.
    /// </summary>
    public class SELDAVIKSensorDBConfiguration : DbConfiguration
    {
        public SELDAVIKSensorDBConfiguration()
        {
            SetProviderFactory("System.Data.SqlServerCe.4.0", SqlCeProviderFactory.Instance);
            SetProviderServices("System.Data.SqlServerCe.4.0", SqlCeProviderServices.Instance);
        }
    }
}
