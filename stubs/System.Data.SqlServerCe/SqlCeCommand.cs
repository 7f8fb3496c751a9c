// Stand-in for SQL Server Compact 4.0 (System.Data.SqlServerCe): a command on a SqlCeConnection. Its text, in
// the SQL Server dialect, is turned into SQLite's (SqlCeDialect) when it runs.
using System.Data.Common;
using Microsoft.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeCommand : DbCommand
    {
        private readonly SqliteCommand _inner = new SqliteCommand();
        private SqlCeConnection _connection;
        private SqlCeTransaction _transaction;

        public SqlCeCommand()
        {
        }

        public SqlCeCommand(string commandText)
        {
            CommandText = commandText;
        }

        public SqlCeCommand(string commandText, SqlCeConnection connection)
        {
            CommandText = commandText;
            Connection = connection;
        }

        /// <summary>The types Entity Framework expects in each column of the result, when the command comes from it.</summary>
        internal Type[] ResultTypes { get; set; }

        public override string CommandText { get; set; }

        public override int CommandTimeout
        {
            get { return _inner.CommandTimeout; }
            set { _inner.CommandTimeout = value; }
        }

        public override CommandType CommandType { get; set; } = CommandType.Text;

        public override bool DesignTimeVisible { get; set; }

        public override UpdateRowSource UpdatedRowSource { get; set; }

        protected override DbConnection DbConnection
        {
            get { return _connection; }
            set
            {
                _connection = (SqlCeConnection)value;
                _inner.Connection = _connection?.Inner;
            }
        }

        protected override DbTransaction DbTransaction
        {
            get { return _transaction; }
            set
            {
                _transaction = (SqlCeTransaction)value;
                _inner.Transaction = _transaction?.Inner;
            }
        }

        protected override DbParameterCollection DbParameterCollection
        {
            get { return _inner.Parameters; }
        }

        public override void Cancel()
        {
            _inner.Cancel();
        }

        /// <summary>
        /// Prepare does nothing in this stub, whereas SQL Server Compact's Prepare creates a
        /// prepared version of the command on the open connection.
        /// </summary>
        public override void Prepare()
        {
        }

        protected override DbParameter CreateDbParameter()
        {
            return _inner.CreateParameter();
        }

        private void PrepareInner()
        {
            // Only CommandType.Text runs here. TableDirect, which SQL Server Compact supports for
            // reading a whole table by name, throws NotSupportedException in this stub.
            if (CommandType != CommandType.Text)
                throw new NotSupportedException("Only text commands are supported.");
            _inner.CommandText = SqlCeDialect.ToSQLite(CommandText);
            foreach (SqliteParameter parameter in _inner.Parameters)
            {
                if (parameter.Value == null)
                    parameter.Value = DBNull.Value;
            }
        }

        public override int ExecuteNonQuery()
        {
            PrepareInner();
            return _inner.ExecuteNonQuery();
        }

        public override object ExecuteScalar()
        {
            using (DbDataReader reader = ExecuteDbDataReader(CommandBehavior.Default))
            {
                if (reader.Read() && reader.FieldCount > 0)
                    return reader.GetValue(0);
                return null;
            }
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            PrepareInner();
            return new SqlCeDataReader(_inner.ExecuteReader(behavior & ~CommandBehavior.SequentialAccess), ResultTypes);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _inner.Dispose();
            base.Dispose(disposing);
        }
    }
}
