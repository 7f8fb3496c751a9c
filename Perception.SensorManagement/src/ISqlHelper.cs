using System.Data.Common;

namespace Perception.SensorManagement
{
    /// <summary>
    /// Provides a generic provider interface for database connections
    /// </summary>
    internal interface ISqlHelper {

        /// <summary>
        /// Builds the provider connection string for the given database file.
        /// </summary>
        string GetProviderConnectionString(string file);

        /// <summary>
        /// Creates a provider connection from a database file.
        /// </summary>
        /// <param name="file">The database file</param>
        /// <param name="access">The access scheme</param>
        /// <returns>The provider connection</returns>
        DbConnection CreateConnection(string file, SqlConnectionAccess access);
        
        /// <summary>
        /// Gets the provider invariant name
        /// </summary>
        string ProviderString { get; }
    }
}
