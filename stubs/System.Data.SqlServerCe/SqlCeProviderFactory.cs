// Stand-in for SQL Server Compact 4.0 (System.Data.SqlServerCe): the provider factory registered under the
// invariant name "System.Data.SqlServerCe.4.0".
using System.Data.Common;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeProviderFactory : DbProviderFactory
    {
        public static readonly SqlCeProviderFactory Instance = new SqlCeProviderFactory();

        public override DbConnection CreateConnection()
        {
            return new SqlCeConnection();
        }

        public override DbCommand CreateCommand()
        {
            return new SqlCeCommand();
        }

        public override DbParameter CreateParameter()
        {
            // Gives a SqliteParameter, unlike SQL Server Compact's factory, which gives a
            // SqlCeParameter.
            return new Microsoft.Data.Sqlite.SqliteParameter();
        }

        public override DbDataAdapter CreateDataAdapter()
        {
            return new SqlCeDataAdapter();
        }
    }
}
