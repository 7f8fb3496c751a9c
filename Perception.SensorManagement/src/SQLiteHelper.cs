/*
 * Supplies SQLite connections through the ISqlHelper interface: a database file path is placed
 * into a quoted Data Source connection string, and CreateConnection wraps that string in a new
 * SQLiteConnection without opening it. Disposal only records that it happened, since the helper
 * holds no connection itself.
 */
using System;
using System.Data.Common;
using System.Data.Entity.Infrastructure;
using System.Data.SQLite;

namespace Perception.SensorManagement
{
    internal class SQLiteHelper : ISqlHelper, IDisposable
    {
        /// <summary>
        /// For example, C:\data\s.db becomes Data Source='C:\data\s.db'; the quotes keep a path
        /// with spaces or semicolons as one value.
        /// </summary>
        const string CONNECTIONSTRINGFORMAT_SQLITE = "Data Source='{0}'";

        internal static void UpdateSchema(string databaseLocation)
        {
        }
        private string GetProviderConnectionString(string file)
        {
            return string.Format(CONNECTIONSTRINGFORMAT_SQLITE, file);
        }

        #region ISqlHelper implementations

        string ISqlHelper.ProviderString
        {
            // Invariant provider name under which System.Data.SQLite registers its ADO.NET
            // factory.
            get { return "System.Data.SQLite"; }
        }

        DbConnection ISqlHelper.CreateConnection(string file, SqlConnectionAccess access)
        {
            var provider_connection_string = GetProviderConnectionString(file);
            return new SQLiteConnection(provider_connection_string);
        }

        string ISqlHelper.GetProviderConnectionString(string file)
        {
            // Delegates to the private method so both paths share one format.
            return GetProviderConnectionString(file);
        }

        #endregion

        #region IDisposable Support
        private bool disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls no-ops.
            if (!disposedValue)
            {
                disposedValue = true;
            }
        }

        // This code added to correctly implement the disposable pattern.
        void IDisposable.Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
