// Stand-in for SQL Server Compact 4.0 (System.Data.SqlServerCe): the data adapter that fills DataTables from a
// SELECT on a SqlCeConnection.
using System.Data.Common;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeDataAdapter : DbDataAdapter
    {
        public SqlCeDataAdapter()
        {
        }

        public SqlCeDataAdapter(string selectCommandText, SqlCeConnection selectConnection)
        {
            SelectCommand = new SqlCeCommand(selectCommandText, selectConnection);
        }
    }
}
