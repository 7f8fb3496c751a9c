// Stand-in for SQL Server Compact 4.0 (System.Data.SqlServerCe): reads the rows of a SqlCeCommand. SQLite keeps
// integers, reals, text and blobs; each value is handed out as the type the caller expects (Entity Framework's
// result types) or, failing that, as the column's declared SQL Server type says (bit, int, datetime, ...).
using System.Collections;
using System.Data.Common;
using System.Globalization;
using Microsoft.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeDataReader : DbDataReader
    {
        private readonly SqliteDataReader _inner;
        private readonly Type[] _resultTypes;

        internal SqlCeDataReader(SqliteDataReader inner, Type[] resultTypes)
        {
            _inner = inner;
            _resultTypes = resultTypes;
        }

        public override int Depth => _inner.Depth;
        public override int FieldCount => _inner.FieldCount;
        public override bool HasRows => _inner.HasRows;
        public override bool IsClosed => _inner.IsClosed;
        public override int RecordsAffected => _inner.RecordsAffected;
        public override object this[int ordinal] => GetValue(ordinal);
        public override object this[string name] => GetValue(GetOrdinal(name));

        public override bool Read() => _inner.Read();
        public override bool NextResult() => _inner.NextResult();
        public override void Close() => _inner.Close();
        public override string GetName(int ordinal) => _inner.GetName(ordinal);
        public override int GetOrdinal(string name) => _inner.GetOrdinal(name);
        public override string GetDataTypeName(int ordinal) => _inner.GetDataTypeName(ordinal);
        public override bool IsDBNull(int ordinal) => _inner.IsDBNull(ordinal);
        public override IEnumerator GetEnumerator() => new DbEnumerator(this);

        public override DataTable GetSchemaTable()
        {
            DataTable table = _inner.GetSchemaTable();
            if (table != null && table.Columns.Contains("DataType"))
            {
                foreach (DataRow row in table.Rows)
                {
                    int ordinal = Convert.ToInt32(row["ColumnOrdinal"], CultureInfo.InvariantCulture);
                    row["DataType"] = GetFieldType(ordinal);
                }
            }
            return table;
        }

        public override Type GetFieldType(int ordinal)
        {
            // Types supplied with the command win over the column's own type, so a value can come
            // back as another type than the one stored. SQL Server Compact's reader reports the
            // column's own type.
            if (_resultTypes != null && ordinal < _resultTypes.Length && _resultTypes[ordinal] != null)
                return _resultTypes[ordinal];
            // When ResultTypes gives nothing and the name is not in DeclaredType's list, SQLite's
            // storage type is reported. A COUNT(*) column has no declared type, so it comes back
            // as Int64 here, while SQL Server Compact gives Int32.
            return DeclaredType(_inner.GetDataTypeName(ordinal)) ?? _inner.GetFieldType(ordinal);
        }

        /// <summary>The CLR type of a column declared with a SQL Server Compact type name; null when unknown.</summary>
        private static Type DeclaredType(string declared)
        {
            string name = (declared ?? string.Empty).ToLowerInvariant();
            int paren = name.IndexOf('(');
            if (paren >= 0)
                name = name.Substring(0, paren);
            switch (name.Trim())
            {
                case "bit": return typeof(bool);
                case "tinyint": return typeof(byte);
                case "smallint": return typeof(short);
                case "int": return typeof(int);
                case "bigint": return typeof(long);
                case "real": return typeof(float);
                case "float": return typeof(double);
                case "numeric": case "decimal": case "money": return typeof(decimal);
                case "datetime": return typeof(DateTime);
                case "uniqueidentifier": return typeof(Guid);
                case "nvarchar": case "nchar": case "ntext": return typeof(string);
                case "image": case "varbinary": case "binary": case "rowversion": return typeof(byte[]);
                default: return null;
            }
        }

        public override object GetValue(int ordinal)
        {
            object value = _inner.GetValue(ordinal);
            if (value == null || value is DBNull)
                return DBNull.Value;
            return ConvertTo(value, GetFieldType(ordinal));
        }

        private static object ConvertTo(object value, Type type)
        {
            if (type == null || type.IsInstanceOfType(value))
                return value;
            if (type == typeof(DateTime))
                return value is string ? DateTime.Parse((string)value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind) : new DateTime(Convert.ToInt64(value, CultureInfo.InvariantCulture));
            if (type == typeof(Guid))
                return value is byte[] ? new Guid((byte[])value) : new Guid(Convert.ToString(value, CultureInfo.InvariantCulture));
            if (type == typeof(byte[]))
                return value is string ? Text.Encoding.UTF8.GetBytes((string)value) : value;
            if (type == typeof(string))
                return Convert.ToString(value, CultureInfo.InvariantCulture);
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        public override int GetValues(object[] values)
        {
            int count = Math.Min(values.Length, FieldCount);
            for (int i = 0; i < count; i++)
                values[i] = GetValue(i);
            return count;
        }

        /// <summary>
        /// The typed getters convert whatever SQLite stored to the type asked for, so GetString on
        /// an integer column gives its digits. SQL Server Compact's getters do no conversion and
        /// throw InvalidCastException when the column holds another type.
        /// </summary>
        private T Get<T>(int ordinal) => (T)ConvertTo(_inner.GetValue(ordinal), typeof(T));

        public override bool GetBoolean(int ordinal) => Get<bool>(ordinal);
        public override byte GetByte(int ordinal) => Get<byte>(ordinal);
        public override char GetChar(int ordinal) => Get<char>(ordinal);
        public override DateTime GetDateTime(int ordinal) => Get<DateTime>(ordinal);
        public override decimal GetDecimal(int ordinal) => Get<decimal>(ordinal);
        public override double GetDouble(int ordinal) => Get<double>(ordinal);
        public override float GetFloat(int ordinal) => Get<float>(ordinal);
        public override Guid GetGuid(int ordinal) => Get<Guid>(ordinal);
        public override short GetInt16(int ordinal) => Get<short>(ordinal);
        public override int GetInt32(int ordinal) => Get<int>(ordinal);
        public override long GetInt64(int ordinal) => Get<long>(ordinal);
        public override string GetString(int ordinal) => Get<string>(ordinal);
        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) => _inner.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length);
        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) => _inner.GetChars(ordinal, dataOffset, buffer, bufferOffset, length);

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _inner.Dispose();
            base.Dispose(disposing);
        }
    }
}
