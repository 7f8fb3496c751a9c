// Stand-in for SQL Server Compact 4.0 (System.Data.SqlServerCe): the engine that creates an empty database file
// (here an empty SQLite file) at the connection string's Data Source.
using System.Data.Common;
using Microsoft.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeEngine
    {
        private readonly string _connectionString;

        public SqlCeEngine(string connectionString)
        {
            _connectionString = connectionString;
        }

        public void CreateDatabase()
        {
            var source = new DbConnectionStringBuilder();
            source.ConnectionString = _connectionString;
            string file = Convert.ToString(source["Data Source"]);
            if (IO.File.Exists(file))
                throw new InvalidOperationException("The database file already exists. [ Data Source = " + file + " ]");
            SQLitePCL.Batteries_V2.Init();
            var builder = new SqliteConnectionStringBuilder { DataSource = file, Mode = SqliteOpenMode.ReadWriteCreate, Pooling = false };
            using (var connection = new SqliteConnection(builder.ToString()))
                connection.Open();
        }
    }
}
