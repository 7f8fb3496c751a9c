// Stand-in for SQL Server Compact 4.0 (System.Data.SqlServerCe): a connection to a database file. The file is
// an SQLite database; "Data Source" names it, "File Mode = 'read only'" opens it read-only, and like SQL Server
// Compact it is never created by opening.
using System.Data.Common;
using Microsoft.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeConnection : DbConnection
    {
        private string _connectionString = string.Empty;
        private readonly SqliteConnection _inner = new SqliteConnection();

        static SqlCeConnection()
        {
            SQLitePCL.Batteries_V2.Init();
        }

        public SqlCeConnection()
        {
        }

        public SqlCeConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        internal SqliteConnection Inner
        {
            get { return _inner; }
        }

        public override string ConnectionString
        {
            get { return _connectionString; }
            set
            {
                _connectionString = value ?? string.Empty;
                var source = new DbConnectionStringBuilder();
                source.ConnectionString = _connectionString;
                var target = new SqliteConnectionStringBuilder();
                object value2;
                // Only Data Source and File Mode are read from the connection string. Other
                // keywords such as Password are dropped here, where SQL Server Compact uses the
                // password to open an encrypted database.
                if (source.TryGetValue("Data Source", out value2))
                    target.DataSource = Convert.ToString(value2);
                target.Mode = SqliteOpenMode.ReadWrite;
                if (source.TryGetValue("File Mode", out value2) && string.Equals(Convert.ToString(value2).Trim(), "read only", StringComparison.OrdinalIgnoreCase))
                    target.Mode = SqliteOpenMode.ReadOnly;
                target.Pooling = false;
                _inner.ConnectionString = target.ToString();
            }
        }

        public override string Database
        {
            get { return string.Empty; }
        }

        public override string DataSource
        {
            get { return _inner.DataSource; }
        }

        public override string ServerVersion
        {
            get { return "4.0.8876.1"; }
        }

        public override ConnectionState State
        {
            get { return _inner.State; }
        }

        protected override DbProviderFactory DbProviderFactory
        {
            get { return SqlCeProviderFactory.Instance; }
        }

        public override void ChangeDatabase(string databaseName)
        {
            throw new NotSupportedException();
        }

        public override void Open()
        {
            if (_inner.State == ConnectionState.Open)
                return;
            string file = new SqliteConnectionStringBuilder(_inner.ConnectionString).DataSource;
            if (!IO.File.Exists(file))
                throw new InvalidOperationException("The database file cannot be found. Check the path to the database. [ Data Source = " + file + " ]");
            _inner.Open();
            OnStateChange(new StateChangeEventArgs(ConnectionState.Closed, ConnectionState.Open));
        }

        public override void Close()
        {
            if (_inner.State == ConnectionState.Closed)
                return;
            _inner.Close();
            OnStateChange(new StateChangeEventArgs(ConnectionState.Open, ConnectionState.Closed));
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            // An unspecified isolation level becomes Serializable here, whereas SQL Server
            // Compact's default level is ReadCommitted.
            return new SqlCeTransaction(this, _inner.BeginTransaction(isolationLevel == IsolationLevel.Unspecified ? IsolationLevel.Serializable : isolationLevel));
        }

        protected override DbCommand CreateDbCommand()
        {
            return new SqlCeCommand(null, this);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Close();
                _inner.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
